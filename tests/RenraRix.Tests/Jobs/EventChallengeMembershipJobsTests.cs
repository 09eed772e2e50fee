/*
 * Drives Riverside Tennis Club's events, challenges and memberships end to end on the headless
 * host. Each test starts a host with a saved login and a fixed position, waits for the feed, opens
 * the club's home through the menu and taps a feature tile. OpenEvent, OpenChallenge and
 * OpenMembership then go on to one seeded item. Tests tap and type on the screen and check both
 * what it shows and the rows in the backend's store. Many first change a store record so the
 * screen reads a case the seed lacks. The seed's dates move by the store's shift, so expected date
 * text is built with AppHost.SeedDay.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Events, challenges and memberships of Riverside Tennis Club, reached from its community home.
    /// </summary>
    [Collection("Host")]
    public class EventChallengeMembershipJobsTests
    {
        /// <summary>
        /// The user name doubles as the saved first name, and a fixed position is passed so
        /// location is on from the start.
        /// </summary>
        static Host SignedIn(string userName, string password)
        {
            return AppHost.Start(() => AppHost.SavedLogin(userName, password, userName), "51.46,-0.21");
        }

        /// <summary>
        /// Signs in and opens the feature tile of Riverside Tennis Club's home.
        /// </summary>
        static Host OpenTile(string tile, string userName = "alex@example.com", string password = "Alex!2024")
        {
            // The feed must be up before the footer's menu image can be tapped.
            var host = SignedIn(userName, password);
            host.WaitFor("== FeedPostListPage");
            AppHost.OpenRiversideTile(host, tile);
            return host;
        }

        /// <summary>
        /// OpenEvent leaves the host on the event showing its competitions. My Entries narrows the
        /// list to the user's entries: Open 1 with an unpaid fee, and not the Mixed doubles cup.
        /// </summary>
        [Fact]
        public void BrowseEvents_ShowsTheCompetitionsAndMyEntries()
        {
            using (var host = OpenEvent())
            {
                var screen = host.Screen;
                Assert.Contains("label: Singles plate", screen);
                host.Do("tap My Entries");
                screen = host.WaitFor("label: Open 1");
                Assert.Contains("button: Unpaid", screen);
                Assert.DoesNotContain("label: Mixed doubles cup", screen);
                host.Do("tap Open 1");
                host.WaitFor("label: Welcome To Open 1 Team Hub");
                // In the team hub the name is followed by the Captain label; Assert.Single checks
                // the name appears only once in the roster.
                screen = host.WaitFor("label: Alex Smith\nlabel: Captain");
                Assert.Single(screen.Split('\n'), l => l == "label: Alex Smith");
            }
        }

        /// <summary>
        /// The first Enter opens a choice; after picking Open, the second Enter hands over to the
        /// auto-login web view. The pattern escapes '?' so the booking path with its ids must be
        /// followed by a query string.
        /// </summary>
        [Fact]
        public void EnterACompetition_OpensTheBackendsBookingPage()
        {
            using (var host = OpenEvent())
            {
                host.Do("tap Enter");
                host.WaitFor("label: Recommended");
                host.Do("tap Open");
                var screen = host.Do("tap Enter");
                Assert.Contains("== SynorexFinderAutoLoginWebViewPage", screen);
                Assert.Matches("web: " + host.ServerUrl + "BookCompetitionTeam/1/1/1/1\\?", screen);
            }
        }

        /// <summary>
        /// The credit is added after My Entries has loaded but before the payment page opens, so
        /// the page reads a balance. The test expects this card number to be declined and the entry
        /// to stay Unpaid; paying from the balance then marks it Paid and returns to the event
        /// page.
        /// </summary>
        [Fact]
        public void PayTheEntryFee_CardDeclined_ThenPaidFromTheBalance()
        {
            using (var host = OpenEvent())
            {
                host.Do("tap My Entries");
                host.WaitFor("button: Unpaid");
                AppHost.Credit(host, "members/1", "merchants/1", 20);
                host.Do("tap Unpaid");
                host.WaitFor("label: Mixed doubles cup entry fee");
                host.Do("type Card Number = 4000000000000002");
                host.Do("type MM = 12");
                host.Do("type YY = 30");
                host.Do("type CVC = 123");
                host.Do("tap Confirm Payment");
                host.WaitFor("alert: Your card was declined.");
                host.Do("answer Close");
                Assert.Equal("Unpaid", host.Server.Store.Find("CompetitionPayments", "Id", "competitionpayments/1").Str("PaymentStatus"));
                host.Do("tap Pay from your balance (£14)");
                var screen = host.WaitFor("button: Paid");
                Assert.Contains("== EventsDisplayPage", screen);
                Assert.Equal("Paid", host.Server.Store.Find("CompetitionPayments", "Id", "competitionpayments/1").Str("PaymentStatus"));
            }
        }

        /// <summary>
        /// SeedDay moves 17 April 2027 by the store's whole weeks, so the weekday and date match
        /// the seed as the backend has it. '13:00' checks a 24-hour time rather than an afternoon
        /// hour with a suffix.
        /// </summary>
        [Fact]
        public void AnAfternoonCompetition_ShowsItsStartOnA24HourClock()
        {
            using (var host = OpenEvent())
            {
                Assert.Contains("label: " + AppHost.SeedDay(host, 2027, 4, 17, "ddd dd MMM yyyy") + " at 13:00", host.WaitFor("label: Singles plate"));
            }
        }

        /// <summary>
        /// '1.' is not a valid month. After the error alert is closed, no busy marker or loading
        /// label remains, so the page is still usable.
        /// </summary>
        [Fact]
        public void PayTheEntryFee_AMistypedExpiry_LeavesThePageUsable()
        {
            using (var host = OpenEvent())
            {
                host.Do("tap My Entries");
                host.WaitFor("button: Unpaid");
                host.Do("tap Unpaid");
                host.WaitFor("label: Mixed doubles cup entry fee");
                host.Do("type Card Number = 4000000000000002");
                host.Do("type MM = 1.");
                host.Do("type YY = 30");
                host.Do("type CVC = 123");
                host.Do("tap Confirm Payment");
                host.WaitFor("alert: Something went wrong");
                var screen = host.Do("answer Close");
                Assert.DoesNotContain("busy", screen);
                Assert.DoesNotContain("label: Loading", screen);
            }
        }

        /// <summary>
        /// The current list shows Club 5k and Winter step count but not the completed Summer serve
        /// speed. My challenges keeps Club 5k and drops Winter step count.
        /// </summary>
        [Fact]
        public void BrowseChallenges_CurrentCompletedAndMine()
        {
            using (var host = OpenTile("Challenges"))
            {
                var screen = host.WaitFor("label: Club 5k");
                Assert.Contains("label: Winter step count", screen);
                Assert.DoesNotContain("Summer serve speed", screen);
                Assert.Contains("Summer serve speed", host.Do("tap Completed challenges"));
                screen = host.Do("tap My challenges");
                Assert.Contains("label: Club 5k", screen);
                Assert.DoesNotContain("Winter step count", screen);
            }
        }

        /// <summary>
        /// The seed leaves the user unpaid, and opening Winter step count answers with the upgrade
        /// alert; dismissing it stays on the challenge list.
        /// </summary>
        [Fact]
        public void ALockedChallenge_ShowsTheUpgradeNotice()
        {
            using (var host = OpenTile("Challenges"))
            {
                host.WaitFor("label: Winter step count");
                var screen = host.Do("tap Winter step count");
                Assert.Contains("alert: Upgrade required: This feature needs a subscription for this community.", screen);
                host.Do("answer Ok");
                Assert.Contains("== ChallengeListPage", host.Screen);
            }
        }

        /// <summary>
        /// Sam Jones must come before Alex Smith on the leaderboard, which is checked by position
        /// in the screen text. Info and Milestones switch tabs to the description and to a
        /// milestone's time and points.
        /// </summary>
        [Fact]
        public void ViewAChallenge_LeaderboardInfoAndMilestones()
        {
            using (var host = OpenChallenge())
            {
                var screen = host.Screen;
                Assert.True(screen.IndexOf("label: Sam Jones") < screen.IndexOf("label: Alex Smith"));
                Assert.Contains("Run 5k on any course and enter your best time.", host.Do("tap Info"));
                screen = host.Do("tap Milestones");
                Assert.Contains("label: 00:30:00", screen);
                Assert.Contains("label: 20 pts", screen);
            }
        }

        /// <summary>
        /// The seed holds two entries, so the new attempt is the third. The video is uploaded to
        /// the backend: its AttemptMedia row's Url lies under the server address, and its Data is
        /// the four bytes written above, in base64. The entry's VideoUrl and VideoAttachment both
        /// point at that row.
        /// </summary>
        [Fact]
        public void EnterAResultWithAVideo_IsSentForApproval()
        {
            var media = Path.Combine(Path.GetTempPath(), "renrarix-tests", "media");
            Directory.CreateDirectory(media);
            File.WriteAllBytes(Path.Combine(media, "run.mp4"), new byte[] { 0, 1, 2, 255 });
            Environment.SetEnvironmentVariable("RENRARIX_MEDIA_DIR", media);
            using (var host = OpenChallenge())
            {
                host.Do("tap Enter result");
                host.Do("type HH = 00");
                host.Do("type MM = 24");
                host.Do("type SS = 30");
                host.Do("tap Add video");
                host.Do("tap Submit");
                host.WaitFor("alert: Your result has been sent for approval");
                var entries = host.Server.Store.Find("ChallengeParticipants", "Id", "challengeparticipants/1")["ChallengeEntries"].AsArray();
                Assert.Equal(3, entries.Count);
                Assert.Equal("00:24:30", entries[2].Str("TimeResult"));
                Assert.Equal("AwaitingApproval", entries[2].Str("ChallengeEntryState"));
                var video = host.Server.Store.Find("AttemptMedia", "Url", entries[2].Str("VideoUrl"));
                Assert.StartsWith(host.ServerUrl, video.Str("Url"));
                Assert.Equal("AAEC/w==", video.Str("Data"));
                Assert.Equal(video.Str("Url"), entries[2]["VideoAttachment"].Str("Url"));
            }
        }

        /// <summary>
        /// MS = 30 ends up as 0.3 seconds in the stored TimeResult, whose time-span text carries
        /// seven fractional digits.
        /// </summary>
        [Fact]
        public void EnterAResultWithHundredths_StoresThemAsTenthsOfASecond()
        {
            using (var host = OpenChallenge())
            {
                host.Do("tap Enter result");
                host.Do("type HH = 00");
                host.Do("type MM = 24");
                host.Do("type SS = 30");
                host.Do("type MS = 30");
                host.Do("tap Submit");
                host.WaitFor("alert: Your result has been sent for approval");
                var entries = host.Server.Store.Find("ChallengeParticipants", "Id", "challengeparticipants/1")["ChallengeEntries"].AsArray();
                Assert.Equal("00:24:30.3000000", entries[2].Str("TimeResult"));
            }
        }

        /// <summary>
        /// The entries array is the store's own node, so adding to it changes what the backend
        /// returns without a request. Two seeded entries plus this one make three; after one delete
        /// the same array must hold two.
        /// </summary>
        [Fact]
        public void ViewMyAttempts_HeadedByTheBest_AndDeleteOne()
        {
            using (var host = OpenChallenge())
            {
                var entries = host.Server.Store.Find("ChallengeParticipants", "Id", "challengeparticipants/1")["ChallengeEntries"].AsArray();
                // The new attempt has a photo, stored at its upload address (a JPEG's first bytes).
                var url = host.ServerUrl + "api/Community/1/Challenge/1/AttemptMedia/attemptmedia-1";
                host.Server.Store.Insert("AttemptMedia", new JsonObject { ["Id"] = "attemptmedia-1", ["ChallengeId"] = "challenges/1", ["Url"] = url, ["Data"] = "/9j/4AAQ" });
                entries.Add(new JsonObject { ["Id"] = "challengeentries/9", ["Date"] = "2024-04-20T09:00:00", ["TimeResult"] = "00:24:30", ["Result"] = "00:24:30", ["ChallengeEntryState"] = "EntryAccepted", ["PhotoAttachment"] = new JsonObject { ["Url"] = url } });
                // '#2' taps the second info image; Sam's row comes first on the leaderboard, so
                // this opens Alex's attempts.
                host.Do("tap i #2");
                var screen = host.WaitFor("label: 00:26:30 - pending approval");
                // The list loads the photo from that address: the backend reports no missing route or error.
                Assert.DoesNotContain(host.Output, l => l.StartsWith("[server]"));
                // The header shows the user's name followed directly by the best time, 00:24:30,
                // rather than the pending 00:26:30.
                Assert.Contains("label: Alex Smith\nlabel: 00:24:30\n", screen);
                host.Do("tap deleteAccount #3");
                host.WaitFor("alert: Attempt deleted");
                screen = host.Do("answer OK");
                Assert.DoesNotContain("00:26:30", screen);
                Assert.Equal(2, entries.Count);
            }
        }

        /// <summary>
        /// Deletes both seeded attempts one at a time, each confirmed by an alert. After the first,
        /// the header reads ' - pending approval' with no time; after the second, the name stays
        /// but no pending text remains.
        /// </summary>
        [Fact]
        public void DeleteEveryAttempt_ClearsTheHeader()
        {
            using (var host = OpenChallenge())
            {
                host.Do("tap i #2");
                host.WaitFor("label: 00:26:30 - pending approval");
                host.Do("tap deleteAccount");
                host.WaitFor("alert: Attempt deleted");
                host.Do("answer OK");
                host.WaitFor("label: - pending approval");
                host.Do("tap deleteAccount");
                host.WaitFor("alert: Attempt deleted");
                var screen = host.Do("answer OK");
                Assert.Contains("label: Alex Smith", screen);
                Assert.DoesNotContain("pending approval", screen);
            }
        }

        /// <summary>
        /// Removing the participant row after the challenge page has loaded makes the attempts
        /// request fail, and the app reports a general error alert.
        /// </summary>
        [Fact]
        public void AParticipantNoLongerInTheChallenge_ShowsTheError()
        {
            using (var host = OpenChallenge())
            {
                host.Server.Store.All("ChallengeParticipants").Remove(host.Server.Store.Find("ChallengeParticipants", "Id", "challengeparticipants/1"));
                host.Do("tap i #2");
                host.WaitFor("alert: Something went wrong");
            }
        }

        /// <summary>
        /// On Club relay teams, Net Ninjas must sort above Riverside Rockets and no info image
        /// label is shown. Invite shares the team name and its link under the server address, which
        /// the host logs.
        /// </summary>
        [Fact]
        public void ATeamLeaderTakesAnApplicantIntoTheTeam()
        {
            using (var host = OpenTile("Challenges"))
            {
                host.WaitFor("label: Club relay teams");
                host.Do("tap Club relay teams");
                var screen = host.WaitFor("label: Riverside Rockets");
                Assert.True(screen.IndexOf("label: Net Ninjas") < screen.IndexOf("label: Riverside Rockets"));
                Assert.DoesNotContain("label: i\n", screen);
                host.Do("tap Manage team");
                host.WaitFor("label: Jamie Smith");
                host.Do("tap Invite");
                Assert.Contains("[share] Riverside Rockets " + host.ServerUrl + "challenge/4/team/1", host.Output);
                // Approving the applicant empties the Applicants section, shows a Remove action
                // and stores exactly one participant row for members/3 in teamtrackergroups/1.
                screen = host.Do("tap Approve");
                Assert.DoesNotContain("label: Applicants", screen);
                Assert.Contains("label: Remove", screen);
                Assert.Single(host.Server.Store.Where("ChallengeParticipants", p => p.Str("ParticipantId") == "members/3" && p.Str("TeamTrackerGroupId") == "teamtrackergroups/1"));
            }
        }

        /// <summary>
        /// Sam manages this challenge. The first Approve opens the awaiting list, and '#2' taps the
        /// second Approve shown; the seed's second entry becomes EntryAccepted. On Results only the
        /// with-results group is listed.
        /// </summary>
        [Fact]
        public void AnAdminApprovesAnAttempt()
        {
            using (var host = OpenChallenge("sam@example.com", "Sam!2024"))
            {
                host.Do("tap Approve");
                host.WaitFor("label: Awaiting approval");
                host.Do("tap Approve #2");
                var entry = host.Server.Store.Find("ChallengeParticipants", "Id", "challengeparticipants/1")["ChallengeEntries"][1];
                Assert.Equal("EntryAccepted", entry.Str("ChallengeEntryState"));
                Assert.DoesNotContain("label: Awaiting approval", host.Screen);
                var screen = host.Do("tap Results");
                Assert.Contains("label: Participants with results", screen);
                Assert.DoesNotContain("Participants without results", screen);
            }
        }

        /// <summary>
        /// The challenge type is changed in the store before Club 5k is opened, so the app treats
        /// it as a group tee challenge. Enter result then leads to the tracker choice instead of
        /// the result form.
        /// </summary>
        [Fact]
        public void AGroupTeeChallenge_OpensTheTrackerChoice()
        {
            using (var host = OpenTile("Challenges"))
            {
                host.Server.Store.Find("Challenges", "Id", "challenges/1")["ChallengeType"] = "GroupTeeParticipant";
                host.WaitFor("label: Club 5k");
                host.Do("tap Club 5k");
                host.WaitFor("label: Alex Smith");
                host.Do("tap Enter result");
                var screen = host.WaitFor("== FitnessTrackersPage");
                Assert.Contains("label: Select your tracker", screen);
            }
        }

        /// <summary>
        /// Waits for Alex Smith on the leaderboard so the participants have loaded; an admin login
        /// sees Alex there too.
        /// </summary>
        static Host OpenChallenge(string userName = "alex@example.com", string password = "Alex!2024")
        {
            var host = OpenTile("Challenges", userName, password);
            host.WaitFor("label: Club 5k");
            host.Do("tap Club 5k");
            host.WaitFor("label: Alex Smith");
            return host;
        }

        [Fact]
        public void BuyAMembership_OpensTheBookingPage_AndTheSubscriptionLinkTheUnpaidPage()
        {
            // Sam subscribes to the annual product through the backend's booking page in the
            // auto-login web view.
            using (var host = OpenMembership("Adult annual membership", "sam@example.com", "Sam!2024"))
            {
                var screen = host.Do("tap Subscribe");
                Assert.Contains("== SynorexFinderAutoLoginWebViewPage", screen);
                Assert.Contains("web: " + host.ServerUrl + "membership/1/membershipproducts/1?", screen);
            }
            // Alex holds the monthly product. Manage Payments opens the subscription page with the
            // id URL-encoded, so 'usermemberships/3' becomes 'usermemberships%2F3'.
            using (var host = OpenMembership("Monthly flexi membership"))
            {
                Assert.Contains("label: Price: £8.00 per month", host.Screen);
                var screen = host.Do("tap Manage Payments");
                Assert.Contains("web: " + host.ServerUrl + "membership/subscription.html?id=usermemberships%2F3", screen);
            }
            // Sign up on this product shows an in-app card form. After the declined card,
            // usermemberships/1 is Incomplete and the store holds three memberships.
            using (var host = OpenTile("Memberships"))
            {
                host.WaitFor("label: Adult membership signup");
                host.Do("tap Adult membership signup");
                host.WaitFor("button: Sign up");
                host.Do("tap Sign up");
                Assert.Contains("== MembershipListPage", host.WaitFor("label: Stripe Payment"));
                host.Do("type Card Number = 4000000000000002");
                host.Do("type MM = 12");
                host.Do("type YY = 30");
                host.Do("type CVC = 123");
                host.Do("tap PAY NOW");
                host.WaitFor("alert: Your card was declined.");
                Assert.Equal("Incomplete", host.Server.Store.Find("UserMemberships", "Id", "usermemberships/1").Str("Status"));
                Assert.Equal(3, host.Server.Store.All("UserMemberships").Count);
            }
            // Harbour Tennis Club's Get membership lists a free Summer membership; the expected
            // text keeps the space before the colon.
            using (var host = SignedIn("alex@example.com", "Alex!2024"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.WaitFor("Harbour Tennis Club");
                host.Do("tap Harbour Tennis Club");
                host.WaitFor("button: Get membership");
                host.Do("tap Get membership");
                Assert.Contains("label: Price : Free", host.WaitFor("label: Summer membership"));
            }
        }

        /// <summary>
        /// Making the membership Active and logging its acquisition before the list loads reaches a
        /// case the seed lacks. For a one-off product the confirmation says it ends at once, and
        /// after Yes the page offers Subscribe again.
        /// </summary>
        [Fact]
        public void CancelMyMembership_EndsAOneOffMembershipAtOnce()
        {
            using (var host = OpenTile("Memberships"))
            {
                host.Server.Store.Find("UserMemberships", "Id", "usermemberships/1")["Status"] = "Active";
                host.Server.Store.Insert("MembershipActionLogs", new JsonObject { ["UserMembershipId"] = "usermemberships/1", ["MembershipActionType"] = "MembershipAcquired", ["LogDateTime"] = "2026-04-01T10:15:00", ["Amount"] = 60.0 });
                host.WaitFor("label: Adult annual membership");
                host.Do("tap Adult annual membership");
                host.WaitFor("== MembershipDetailPage");
                host.Do("tap Cancel");
                host.WaitFor("label: It will terminate immediately.");
                var screen = host.Do("tap Yes");
                Assert.Contains("label: Cancelled", screen);
                Assert.Contains("button: Subscribe", screen);
                Assert.Equal("Cancelled", host.Server.Store.Find("UserMemberships", "Id", "usermemberships/1").Str("Status"));
            }
        }

        /// <summary>
        /// MaxSpaces 1 together with a second Active membership of the same product fills the
        /// product's only space. After cancelling, the Cancel button is gone.
        /// </summary>
        [Fact]
        public void CancelMyMembership_OfAFullProduct_HidesCancel()
        {
            using (var host = OpenTile("Memberships"))
            {
                host.Server.Store.Find("MembershipProducts", "Id", "membershipproducts/1")["MaxSpaces"] = 1;
                host.Server.Store.Find("UserMemberships", "Id", "usermemberships/1")["Status"] = "Active";
                host.Server.Store.Insert("UserMemberships", new JsonObject { ["Id"] = "usermemberships/9", ["MembershipProductId"] = "membershipproducts/1", ["MemberId"] = "members/2", ["Status"] = "Active", ["StartDate"] = "2026-04-01T00:00:00", ["ValidUntil"] = "2027-04-01T00:00:00" });
                host.Server.Store.Insert("MembershipActionLogs", new JsonObject { ["UserMembershipId"] = "usermemberships/1", ["MembershipActionType"] = "MembershipAcquired", ["LogDateTime"] = "2026-04-01T10:15:00", ["Amount"] = 60.0 });
                host.WaitFor("label: Adult annual membership");
                host.Do("tap Adult annual membership");
                host.WaitFor("== MembershipDetailPage");
                host.Do("tap Cancel");
                host.WaitFor("label: It will terminate immediately.");
                var screen = host.Do("tap Yes");
                Assert.Contains("label: Cancelled", screen);
                Assert.DoesNotContain("button: Cancel", screen);
            }
        }

        /// <summary>
        /// Picks the pending applicant by its radio image. Accept makes usermemberships/2 Active;
        /// the row is then picked again and cancelled after the no-refund warning.
        /// </summary>
        [Fact]
        public void AnAdminAcceptsAMembershipApplication_AndCancelsIt()
        {
            using (var host = OpenMembership("Junior membership", "sam@example.com", "Sam!2024"))
            {
                host.Do("tap Manage Members");
                host.WaitFor("label: Pending approval");
                host.Do("tap radio_uncheck.png");
                var screen = host.Do("tap Accept");
                Assert.Contains("label: Active", screen);
                Assert.Equal("Active", host.Server.Store.Find("UserMemberships", "Id", "usermemberships/2").Str("Status"));
                host.Do("tap radio_uncheck.png");
                host.Do("tap Cancel Membership");
                host.WaitFor("label: It will terminate immediately and they will not be automatically refunded.");
                Assert.Contains("label: Cancelled", host.Do("tap Yes"));
                Assert.Equal("Cancelled", host.Server.Store.Find("UserMemberships", "Id", "usermemberships/2").Str("Status"));
            }
        }

        /// <summary>
        /// No reason is typed before Confirm Rejection, and the rejection still reaches the store.
        /// </summary>
        [Fact]
        public void AnAdminRejectsAnApplication_WithNoReasonTyped()
        {
            using (var host = OpenMembership("Junior membership", "sam@example.com", "Sam!2024"))
            {
                host.Do("tap Manage Members");
                host.WaitFor("label: Pending approval");
                host.Do("tap radio_uncheck.png");
                host.Do("tap Reject");
                Assert.Contains("label: Rejected", host.Do("tap Confirm Rejection"));
                Assert.Equal("Rejected", host.Server.Store.Find("UserMemberships", "Id", "usermemberships/2").Str("Status"));
            }
        }

        /// <summary>
        /// Filtering to Active hides Sam Jones's row, and Clear on the filter brings it back.
        /// </summary>
        [Fact]
        public void AnAdminClearsTheStatusFilter_AndSeesEveryMemberAgain()
        {
            using (var host = OpenMembership("Junior membership", "sam@example.com", "Sam!2024"))
            {
                host.Do("tap Manage Members");
                host.WaitFor("label: Pending approval");
                host.Do("tap Filter");
                host.Do("tap Active");
                Assert.DoesNotContain("label: Sam Jones", host.Do("tap Apply"));
                host.Do("tap Filter");
                Assert.Contains("label: Sam Jones", host.Do("tap Clear"));
            }
        }

        /// <summary>
        /// Waits for MembershipDetailPage, so callers start on the product's details.
        /// </summary>
        static Host OpenMembership(string name, string userName = "alex@example.com", string password = "Alex!2024")
        {
            var host = OpenTile("Memberships", userName, password);
            host.WaitFor("label: " + name);
            host.Do("tap " + name);
            host.WaitFor("== MembershipDetailPage");
            return host;
        }

        /// <summary>
        /// The event's title carries its shifted date as an ordinal; a shifted day of 17 April
        /// 2027, for example, would read 'Spring open tournament - 17th Apr 2027'. Waiting for
        /// Mixed doubles cup makes sure the competitions have loaded.
        /// </summary>
        static Host OpenEvent()
        {
            var host = OpenTile("Events");
            var title = "Spring open tournament - " + AppHost.SeedDay(host, 2027, 4, 17, "o MMM yyyy");
            host.WaitFor(title);
            host.Do("tap " + title);
            host.WaitFor("label: Mixed doubles cup");
            return host;
        }
    }
}
