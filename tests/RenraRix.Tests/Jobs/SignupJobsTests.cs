/*
 * Runs end-to-end UI tests of a tennis club's signups, courses, team entries, just-play games and
 * signup sheets. Each test starts a host, sends text commands with Do, and waits for screen text
 * with WaitFor. It then checks the returned screen dump and the records in the server's store. The
 * helpers build on each other: SignedIn waits for the feed, OpenTile opens a club tile, OpenSignup
 * opens one signup's detail page, and BookAskingFor goes on to the eligibility form. Several tests
 * edit store records between taps so that the app's next step meets the changed data.
 */
using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Signups, sessions, team entries, just-play games and signup sheets of Riverside Tennis Club,
    /// reached from its community home.
    /// </summary>
    [Collection("Host")]
    public class SignupJobsTests
    {
        /// <summary>
        /// The two test accounts. SignedIn picks the credentials and display name by comparing with
        /// Sam, so any other value, Alex included, signs in with the Alex pair.
        /// </summary>
        const string Alex = "alex@example.com";
        const string Sam = "sam@example.com";

        /// <summary>
        /// Starts a host already logged in and returns it only once the feed list page is showing,
        /// so later commands act on a loaded home screen.
        /// </summary>
        static Host SignedIn(string userName)
        {
            var host = AppHost.Start(() => AppHost.SavedLogin(userName, userName == Sam ? "Sam!2024" : "Alex!2024", userName == Sam ? "Sam" : "Alex"), "51.46,-0.21");
            // Page names appear in the screen dump after "==", so this blocks until the feed page
            // is current.
            host.WaitFor("== FeedPostListPage");
            return host;
        }

        /// <summary>
        /// Signs in and opens a feature tile of Riverside Tennis Club's home.
        /// </summary>
        static Host OpenTile(string tile, string userName = Alex)
        {
            var host = SignedIn(userName);
            AppHost.OpenRiversideTile(host, tile);
            return host;
        }

        /// <summary>
        /// Opens a signup of a tile's list, its signup open whatever the hour.
        /// </summary>
        static Host OpenSignup(string tile, string signup, string userName = Alex)
        {
            var host = OpenTile(tile, userName);
            // Waiting for the signup's label first makes sure the list has loaded. The store is
            // changed after that and before the tap, so the edit is in place when the detail page
            // opens.
            host.WaitFor("label: " + signup);
            // A weekly session's signup closes some hours before it starts (Thursday doubles' from
            // 15:30 on Thursdays); open it until the start so that these jobs run at any hour.
            foreach (var manager in host.Server.Store.All("GroupPlayManagers"))
            {
                // Every manager is changed, not only the one being opened, so the helper works for
                // any signup passed in.
                manager["ClosingHours"] = 0;
            }
            host.Do("tap " + signup);
            host.WaitFor("== SignupDetailPage");
            // The page name alone can show before its content. Waiting for the About label makes
            // sure the detail content is present before the caller continues.
            host.WaitFor("label: About");
            return host;
        }

        /// <summary>
        /// Books the Beginners course after adding a required eligibility field to it on the backend.
        /// </summary>
        static Host BookAskingFor(string fieldName, string label, string dataType)
        {
            var host = OpenSignup("Courses", "Beginners course");
            // The Beginners course is the manager with id groupplaymanagers/3. The new field is
            // appended to its live EligibilityFields array, so it is already there when Book
            // builds the form.
            var fields = host.Server.Store.Find("GroupPlayManagers", "Id", "groupplaymanagers/3")["EligibilityFields"].AsArray();
            fields.Add(new JsonObject { ["FieldName"] = fieldName, ["Label"] = label, ["DataType"] = dataType, ["IsRequired"] = true, ["CanEdit"] = true });
            host.Do("tap Book");
            // Required fields are labelled with a trailing " *", and this field has IsRequired
            // true, so the starred label shows that the form includes it.
            host.WaitFor("label: " + label + " *");
            return host;
        }

        /// <summary>
        /// Picks 14 March 1990 in the eligibility form's date of birth.
        /// </summary>
        static void EnterBirthDate(Host host)
        {
            // Each picker is opened by tapping its header and then closed by tapping a value, in
            // the order year, month, day.
            host.Do("tap Year");
            host.Do("tap 1990");
            host.Do("tap Month");
            host.Do("tap Mar");
            host.Do("tap Day");
            host.Do("tap 14");
        }

        /// <summary>
        /// Fills an arrangement's time, place and size, six steps past the default time.
        /// </summary>
        static void ArrangeAt(Host host, string location, int people)
        {
            // The date is opened and confirmed at its default value. The time is then raised by
            // six taps on the up arrow before it is confirmed.
            host.Do("tap Date");
            host.Do("tap Done");
            host.Do("tap Time");
            for (int i = 0; i < 6; i++)
            {
                host.Do("tap uparrow.png");
            }
            host.Do("tap Done");
            // "type X = value" fills the editor labelled X, and each Next moves the arrangement
            // form on to its next step.
            host.Do("type Location (e.g. court number) = " + location);
            host.Do("tap Next");
            host.Do("type Number of people = " + people);
            host.Do("tap Next");
        }

        /// <summary>
        /// Returns the first GroupPlays record whose GroupPlayManagerId matches. First throws if
        /// the manager has no session. If a manager has several sessions, whichever the store lists
        /// first is the one checked.
        /// </summary>
        static JsonObject Session(Host host, string managerId)
        {
            return host.Server.Store.Where("GroupPlays", s => s.Str("GroupPlayManagerId") == managerId).First();
        }

        [Fact]
        public void BrowseSignups_ListsTheSessionsByCategory()
        {
            using (var host = OpenTile("Signups"))
            {
                // WaitFor returns the screen dump once the label appears, and the assertions below
                // search that text.
                var screen = host.WaitFor("label: Thursday doubles");
                Assert.Contains("== SignupListPage", screen);
                Assert.Contains("label: Club sessions", screen);
                Assert.Contains("label: Tuesday club night", screen);
                Assert.Contains("label: 1 attending", screen);
                host.Do("tap Sort");
                host.Do("tap A-Z");
                // The second Sort tap closes the sort menu. The screen it returns is the list
                // after the A-Z choice.
                screen = host.Do("tap Sort");
                // Positions in the dump follow the on-screen order, so a smaller IndexOf means
                // that label is listed higher.
                Assert.True(screen.IndexOf("label: Saturday social tennis") < screen.IndexOf("label: Tuesday club night"));
            }
        }

        [Fact]
        public void SortedAToZ_StaysSortedWhenTheAppResumes()
        {
            using (var host = OpenTile("Signups"))
            {
                host.WaitFor("label: Thursday doubles");
                host.Do("tap Sort");
                host.Do("tap A-Z");
                host.Do("tap Sort");
                // "resume" replays the app resuming and returns the screen afterwards. The A-Z
                // order is then checked on that screen.
                var screen = host.Do("resume");
                Assert.True(screen.IndexOf("label: Saturday social tennis") < screen.IndexOf("label: Tuesday club night"));
            }
        }

        [Fact]
        public void ASignupOutsideTheCommunitysSubscription_IsLocked()
        {
            using (var host = OpenTile("Courses"))
            {
                host.WaitFor("label: Improvers course");
                // This course lies outside the community's subscription. Tapping it raises an
                // alert and does not navigate to the detail page.
                var screen = host.Do("tap Improvers course");
                Assert.Contains("alert: Upgrade required", screen);
                Assert.DoesNotContain("== SignupDetailPage", screen);
            }
        }

        /// <summary>
        /// A place is booked with a new partner, given by name and a good email address (a bad one
        /// is refused).
        /// </summary>
        [Fact]
        public void SignUpForASession_BooksAPlaceWithANewPartner()
        {
            using (var host = OpenSignup("Signups", "Thursday doubles"))
            {
                host.Do("tap Sign up with partner");
                host.Do("tap New");
                host.Do("type Name = Robin Hill");
                host.Do("type Email = robin@example");
                // A malformed email makes Book show a failure alert and book nothing. Cancel then
                // dismisses the alert and leaves the form open for the corrected address.
                Assert.Contains("alert: Failed: Please insert correct email", host.Do("tap Book"));
                host.Do("answer Cancel");
                host.Do("type Email = robin@example.com");
                host.Do("tap Book");
                host.WaitFor("label: You have Signed Up");
                // The booking creates a member record for the partner. Its MemberId is read back
                // so that it can be compared with the session.
                var partner = host.Server.Store.Find("Members", "Name", "Robin Hill");
                // Assert.Equal compares the sequences in order: the signed-in member (members/1)
                // comes first and the new partner second.
                Assert.Equal(new[] { "members/1", partner.Str("MemberId") }, Session(host, "groupplaymanagers/2").Strings("AvailablePlayers"));
            }
        }

        [Fact]
        public void ASessionAskingForDetails_TakesThemBeforePayment()
        {
            using (var host = OpenSignup("Courses", "Beginners course"))
            {
                // Turning offline payments on before Book makes the payment page offer the Pay
                // offline choice used below.
                host.Server.Store.Find("GroupPlayManagers", "Id", "groupplaymanagers/3")["EnableOfflinePayments"] = true;
                host.Do("tap Book");
                var screen = host.WaitFor("label: Date of birth *");
                // Join stays disabled until the required date of birth passes the eligibility
                // check.
                Assert.Contains("button: Join (disabled)", screen);
                EnterBirthDate(host);
                Assert.DoesNotContain("button: Join (disabled)", host.Do("tap Check Eligibility"));
                host.Do("tap Join");
                host.WaitFor("label: Charge = £30");
                // host.Output collects log lines, so the toast is checked there rather than on the
                // current screen.
                Assert.Contains(host.Output, line => line.StartsWith("[toast] Now eligible!"));
                host.Do("tap Pay offline");
                // "answer X" replies to the open dialog by choosing its button X, which confirms
                // the offline payment here.
                host.Do("answer Pay offline");
                host.WaitFor("Payment successful");
                Assert.Contains("members/1", Session(host, "groupplaymanagers/3").Strings("AvailablePlayers"));
            }
        }

        /// <summary>
        /// An address picked for a field that shows its "required" message is kept.
        /// </summary>
        [Fact]
        public void ASessionAskingForAnAddress_TakesThePickedPlace()
        {
            using (var host = BookAskingFor("HomeAddress", "Home address", "location"))
            {
                // Checking eligibility with the required field still empty shows the required
                // message, as the summary above describes.
                Assert.Contains("label: This field is required", host.Do("tap Check Eligibility"));
                host.Do("type Location = putney");
                host.Do("type #1 = putney");
                host.WaitFor("item: Putney, London, UK");
                // Tapping the suggestion writes its full text into the Location editor, and the
                // returned screen shows that text.
                Assert.Contains("editor: Location = Putney, London, UK", host.Do("tap Putney, London, UK"));
            }
        }

        [Fact]
        public void ASessionAskingForConsent_KeepsTheTickThroughTheCheck()
        {
            using (var host = BookAskingFor("PhotoConsent", "Photo consent", "bool"))
            {
                // Tapping the blank checkbox ticks the consent field. The tick must still be shown
                // on the screen returned after Check Eligibility.
                host.Do("tap uncheck_blank.png");
                Assert.Contains("image: checked_checkbox.png", host.Do("tap Check Eligibility"));
            }
        }

        [Fact]
        public void SignUpATeam_PaidOffline_EntersTheTeam()
        {
            using (var host = OpenSignup("Signups", "Summer team cup", Sam))
            {
                // For the team cup, tapping the attendance count opens the page that offers Enter
                // Team.
                host.Do("tap 0 attending");
                host.WaitFor("button: Enter Team");
                host.Do("tap Enter Team");
                host.WaitFor("button: Create A New Team");
                host.Do("tap Create A New Team");
                // Sign Up with no team name is refused with a warning alert. Cancel closes the
                // alert and keeps the form.
                Assert.Contains("alert: Warning: Please fill out the Name field", host.Do("tap Sign Up"));
                host.Do("answer Cancel");
                host.Do("type Team name = Riverside Aces");
                host.Do("tap Sign Up");
                host.WaitFor("label: Charge = £20");
                host.Do("tap Pay offline");
                host.Do("answer Pay offline");
                host.WaitFor("Payment successful");
                // Single requires exactly one team on the cup's session. SignedUpBy is members/2,
                // the Sam account that entered it.
                var team = Session(host, "groupplaymanagers/4")["Teams"].AsArray().Single();
                Assert.Equal("Riverside Aces", team.Str("Name"));
                Assert.Equal("members/2", team.Str("SignedUpBy"));
                // Continue closes the success dialog, and the participant count then reads 1
                // Signed Up.
                host.Do("answer Continue");
                host.WaitFor("label: 1 Signed Up");
            }
        }

        [Fact]
        public void BackFromThePaymentPage_SignsUpTheOneTeamWithItsShownCaptain()
        {
            using (var host = OpenSignup("Signups", "Summer team cup", Sam))
            {
                host.Do("tap 0 attending");
                host.WaitFor("button: Enter Team");
                host.Do("tap Enter Team");
                host.WaitFor("button: Create A New Team");
                host.Do("tap Create A New Team");
                host.Do("type Team name = Riverside Aces");
                host.Do("tap Sign Up");
                host.WaitFor("label: Charge = £20");
                // Going back from the payment page and pressing Sign Up again must not create a
                // second team: Single below fails if there are two.
                host.Do("back");
                host.WaitFor("== TeamSignupEnterTeamDetail");
                host.Do("tap Sign Up");
                host.WaitFor("label: Charge = £20");
                host.Do("tap Pay offline");
                host.Do("answer Pay offline");
                host.WaitFor("Payment successful");
                var team = Session(host, "groupplaymanagers/4")["Teams"].AsArray().Single();
                // The captain stored is members/1, the member shown on the entry form, and not
                // necessarily the member who submitted it.
                Assert.Equal("members/1", team.Str("CaptainId"));
            }
        }

        [Fact]
        public void OrganiserMarksAPlayerAttended()
        {
            using (var host = OpenSignup("Signups", "Club open evening", Sam))
            {
                host.Do("tap 0 attending");
                // The Interested tab lists members who showed interest. Notifying them creates a
                // Notifications record for members/3 tied to manager groupplaymanagers/8.
                host.Do("tap 1 Interested");
                host.WaitFor("label: Jamie Smith");
                host.Do("tap Notify interested participants");
                host.WaitFor("alert: Information: 1 member(s) notified");
                Assert.Contains(host.Server.Store.All("Notifications"), n => n.Str("MemberId") == "members/3" && n.Str("ActivityId") == "groupplaymanagers/8");
                host.Do("answer Ok");
                host.Do("back");
                // The Ok answer and two backs return to the signup list so that another session
                // can be opened.
                host.Do("back");
                host.Do("tap Tuesday club night");
                host.WaitFor("label: About");
                host.Do("tap 1 attending");
                host.WaitFor("label: 1 Signed Up");
                host.WaitFor("label: Alex Smith");
                host.Do("tap radio_uncheck.png");
                // Marking the selected attendee as Attended moves members/1 out of
                // AvailablePlayers and into AttendedPlayers, as asserted below.
                host.Do("tap Attended");
                host.WaitFor("label: 1 Attended");
                // The session is kept so its Id can match payment logs later. Membership is read
                // again with fresh Session calls after each change.
                var session = Session(host, "groupplaymanagers/1");
                Assert.Contains("members/1", session.Strings("AttendedPlayers"));
                Assert.DoesNotContain("members/1", session.Strings("AvailablePlayers"));
                host.Do("tap Add new attendee");
                host.Do("tap Select participants from your existing members");
                Assert.Contains("label: Alex Smith", host.WaitFor("== GroupMembers"));
                host.Do("tap Community Members");
                host.Do("tap Jamie Smith");
                host.Do("tap Add");
                // Adding with charge records a single Payment of 6 for this session's Id, which
                // Assert.Single checks below.
                host.Do("tap With Charge");
                host.WaitFor("== InviteGroupMembers");
                host.Do("back");
                host.WaitFor("label: Jamie Smith");
                Assert.Contains("members/3", Session(host, "groupplaymanagers/1").Strings("AvailablePlayers"));
                Assert.Single(host.Server.Store.All("PaymentLogs"), p => p.Str("MemberId") == "members/3" && p.Str("Type") == "Payment" && p.Num("Amount") == 6 && p.Str("GroupPlayId") == session.Str("Id"));
                // Removing Jamie's charged place with a refund gives back this session's charge, and
                // not a charge for next week's session.
                var nextWeek = "groupplays/1-" + AppHost.SeedDay(host, 2026, 12, 22, "yyyyMMdd") + "1900";
                // This extra Payment sits beside the real one. The refund below must match this
                // session's log and not this one.
                host.Server.Store.Insert("PaymentLogs", new JsonObject { ["MemberId"] = "members/3", ["MerchantId"] = "merchants/1", ["Type"] = "Payment", ["Amount"] = 6.0, ["ActivityName"] = "Tuesday club night", ["GroupPlayId"] = nextWeek });
                host.Do("tap 1 Signed Up");
                host.Do("tap radio_uncheck.png");
                host.Do("tap Remove");
                host.Do("answer Yes");
                // Removing with a refund, confirmed by Yes, empties the signup. Exactly one TopUp
                // of 6 must carry this session's GroupPlayId.
                host.WaitFor("label: 0 Signed Up");
                Assert.DoesNotContain("members/3", Session(host, "groupplaymanagers/1").Strings("AvailablePlayers"));
                Assert.Single(host.Server.Store.All("PaymentLogs"), p => p.Str("MemberId") == "members/3" && p.Str("Type") == "TopUp" && p.Num("Amount") == 6 && p.Str("GroupPlayId") == session.Str("Id"));
            }
        }

        [Fact]
        public void MyActivities_ListsTheSessionsIAmSignedUpFor()
        {
            using (var host = SignedIn(Alex))
            {
                // My activities is reached through the settings footer. The list shows only
                // sessions where this account is signed up, so Thursday doubles is absent.
                host.Do("tap footer_setting.png");
                host.Do("tap My activities");
                var screen = host.WaitFor("label: Tuesday club night");
                Assert.Contains("== MyActivityPage", screen);
                Assert.DoesNotContain("label: Thursday doubles", screen);
                // No Load more button means every activity fits on the first page.
                Assert.DoesNotContain("button: Load more", screen);
            }
        }

        [Fact]
        public void MyActivities_StayListedWhenTheAppResumes()
        {
            using (var host = SignedIn(Alex))
            {
                host.Do("tap footer_setting.png");
                host.Do("tap My activities");
                host.WaitFor("label: Tuesday club night");
                Assert.Contains("label: Tuesday club night", host.Do("resume"));
            }
        }

        [Fact]
        public void ArrangeAGame_InvitesTheChosenMember()
        {
            using (var host = SignedIn(Sam))
            {
                // Arranging a game needs a subscription, so the Sam account is upgraded before the
                // Just play tile is opened.
                AppHost.Upgrade(host, Sam);
                AppHost.OpenRiversideTile(host, "Just play");
                // Waiting for the seeded game's day label makes sure the just-play list has loaded
                // before Add new is tapped.
                host.WaitFor("label: " + AppHost.SeedDay(host, 2027, 1, 9, "dd MMM"));
                host.Do("tap Add new");
                host.Do("tap Next");
                ArrangeAt(host, "Court 2", 4);
                host.Do("tap Select Groups");
                host.Do("tap Saturday regulars");
                host.Do("tap Alex Smith");
                host.Do("tap down_greenarrow.png");
                host.Do("tap Send");
                host.WaitFor("== JustPlayList");
                // Single finds the one arrangement with this location text. The invitees and the
                // arranger id (members/2, the Sam account) are then checked on it.
                var game = host.Server.Store.All("JustPlayArrangements").Single(g => g.Str("LocationNonMap") == "Court 2");
                Assert.Equal(new[] { "members/1" }, game.Strings("Invited"));
                Assert.Equal("members/2", game.Str("ArrangerId"));
                host.Do("back");
                // The ladder route reaches the same arrangement form through the player's dots
                // menu. That menu offers Arrange A Match only to a subscriber.
                host.Do("tap Ladders");
                host.Do("tap Singles Ladder");
                host.Do("tap graydots.png");
                host.Do("tap Arrange A Match");
                host.WaitFor("== ArrangeGameView");
                ArrangeAt(host, "Court 4", 2);
                host.Do("tap Alex Smith");
                host.Do("tap down_greenarrow.png");
                host.Do("tap Send");
                host.WaitFor("== PlayerLadderDisplay");
                // The second arrangement is told apart from the first by its location text.
                var match = host.Server.Store.All("JustPlayArrangements").Single(g => g.Str("LocationNonMap") == "Court 4");
                Assert.Equal(new[] { "members/1" }, match.Strings("Invited"));
            }
        }

        /// <summary>
        /// A member sees who arranged a game; arranging one needs a subscription, so the league and
        /// ladder pages of this just-play community offer no Arrange A Match.
        /// </summary>
        [Fact]
        public void ArrangingAGameWithoutASubscription_ShowsTheUpgrade()
        {
            using (var host = OpenTile("Just play"))
            {
                host.WaitFor("label: " + AppHost.SeedDay(host, 2027, 1, 9, "dd MMM"));
                host.Do("tap Sam Jones");
                // Tapping the arranger's name opens the game's info page, which names who arranged
                // it.
                Assert.Contains("label: Arranged by Sam Jones", host.WaitFor("== JustPlayInfo"));
                host.Do("back");
                // Without a subscription, Add new shows the upgrade message instead of opening the
                // arrangement page.
                var screen = host.Do("tap Add new");
                Assert.Contains("label: Upgrade required", screen);
                Assert.DoesNotContain("== ManageJustPlay", screen);
                host.Do("back");
                host.Do("tap Leagues");
                host.Do("tap Summer League");
                host.WaitFor("label: Division 1");
                // The league's dots menu still offers Follow but has no Arrange A Match entry.
                screen = host.Do("tap graydots.png");
                Assert.Contains("label: Follow", screen);
                Assert.DoesNotContain("Arrange A Match", screen);
                host.Do("back");
                host.Do("back");
                host.Do("tap Ladders");
                host.Do("tap Singles Ladder");
                screen = host.WaitFor("label: Add result");
                // On the ladder page, the dots menu is not shown at all.
                Assert.DoesNotContain("graydots.png", screen);
            }
        }

        [Fact]
        public void PayForASignupOffline_SignsUpAndRecordsThePayment()
        {
            using (var host = OpenSignup("Signups", "Tuesday club night", Sam))
            {
                host.Do("tap Book");
                // The charge shown is £6 for this session.
                host.WaitFor("label: Charge = £6");
                host.Do("tap Pay offline");
                host.Do("answer Pay offline");
                host.WaitFor("Payment successful");
                Assert.Contains("members/2", Session(host, "groupplaymanagers/1").Strings("AvailablePlayers"));
                // An offline payment adds the member to the session and logs a 6 payment marked
                // IsOutstanding.
                Assert.Contains(host.Server.Store.All("PaymentLogs"), p => p.Str("MemberId") == "members/2" && p.Num("Amount") == 6 && p.Bool("IsOutstanding"));
            }
        }

        [Fact]
        public void PayForASignupByCard_TheDeclineIsShownAndNothingIsBooked()
        {
            using (var host = OpenSignup("Signups", "Tuesday club night", Sam))
            {
                host.Do("tap Book");
                host.WaitFor("label: Charge = £6");
                host.Do("type Card Number = 4242424242424242");
                host.Do("type Expiry Date(MM) = 12");
                host.Do("type Expiry Date(YY) = 30");
                host.Do("type CVC = 123");
                // The declined card shows the card's error text in an alert, and the member is not
                // added to the session.
                host.Do("tap Pay Now");
                host.WaitFor("alert: Your card was declined.");
                Assert.DoesNotContain("members/2", Session(host, "groupplaymanagers/1").Strings("AvailablePlayers"));
            }
        }

        [Fact]
        public void OrganiserAddsAMemberToTheSignupSheet()
        {
            using (var host = OpenTile("Ladders", Sam))
            {
                host.WaitFor("label: Singles Ladder");
                host.Do("tap Singles Ladder");
                host.WaitFor("button: Sign-up Sheet");
                host.Do("tap Sign-up Sheet");
                host.WaitFor("== DisplaySignupSheet");
                host.Do("tap Alex Smith");
                host.Do("tap Sam Jones");
                // Both members are picked and then added together with Add Member.
                host.Do("tap Add Member");
                // The arrow expands the list. Its returned screen offers Move to Overflow and
                // shows the added member.
                var screen = host.Do("tap downarrow.png");
                Assert.Contains("button: Move to Overflow", screen);
                Assert.Contains("label: Sam Jones", screen);
                // The sheet record is read once. The check after the move reads the same object
                // again, so it expects the store to update that record in place.
                var sheet = host.Server.Store.Find("SignupSheets", "Id", "signupsheets/1");
                Assert.Contains(sheet["SignedUp"].AsArray(), p => p.Str("Id") == "members/2");
                // "#2" picks the second image with this name, the checkbox of the member being
                // moved.
                host.Do("tap uncheck_blank.png #2");
                host.Do("tap Move to Overflow");
                Assert.Contains(sheet["Overflow"].AsArray(), p => p.Str("Id") == "members/2");
            }
        }

        /// <summary>
        /// A join the server can no longer complete (the signup was removed meanwhile) says so.
        /// </summary>
        [Fact]
        public void JoiningASignupThatIsGone_ShowsTheError()
        {
            using (var host = OpenSignup("Courses", "Beginners course"))
            {
                host.Do("tap Book");
                host.WaitFor("label: Date of birth *");
                EnterBirthDate(host);
                host.Do("tap Check Eligibility");
                var managers = host.Server.Store.All("GroupPlayManagers");
                // The manager is removed from the collection returned by All after the eligibility
                // check has passed. Only the Join request then meets the missing signup.
                managers.Remove(host.Server.Store.Find("GroupPlayManagers", "Id", "groupplaymanagers/3"));
                host.Do("tap Join");
                // The server cannot complete the join, and the app reports it with a generic error
                // alert.
                host.WaitFor("alert: Something went wrong");
            }
        }
    }
}
