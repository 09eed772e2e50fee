/*
 * Drives the app on a headless host through member browsing, session invites, favourites, the home
 * feed, news, messages and session chat. Each test checks both the screen text and what the host's
 * backend store holds afterwards. Each test signs in through SignedIn, which starts a host with a
 * saved login and waits for the feed. The tests then navigate with OpenFromMenu, or with
 * OpenRiversideNews and OpenSaturdaySession, which both start from OpenFromMenu. Screens are
 * matched as text lines such as "label: ..." or "== PageName". Several tests change the store
 * before the step that reads it, such as adding a merchant row or an upgrade. The Host collection
 * keeps these tests from running in parallel with other tests in that collection.
 */
using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Server;
using Xamarin.Forms;
using Xunit;

namespace RenraRix.Tests.Jobs
{
    /// <summary>
    /// Members, favourites, the home feed, news, messages and chat, run through the app on the
    /// headless phone as a signed-in user.
    /// </summary>
    [Collection("Host")]
    public class MembersNewsJobsTests
    {
        /// <summary>
        /// Fixed location passed to AppHost.Start by SignedIn, so every test here starts from the
        /// same place.
        /// </summary>
        const string Riverside = "51.46,-0.21";

        /// <summary>
        /// Starts a host whose setup action saves a login, then waits for the feed page; the caller
        /// owns the returned host and ends the run by disposing it in its using block.
        /// </summary>
        static Host SignedIn(string userName, string password, string firstName)
        {
            var host = AppHost.Start(() => AppHost.SavedLogin(userName, password, firstName), Riverside);
            host.WaitFor("== FeedPostListPage");
            // The Agree button shows only on some starts; tapping it when present and skipping it
            // otherwise leaves every test at the same feed.
            if (host.Screen.Contains("button: Agree"))
            {
                host.Do("tap Agree");
            }
            return host;
        }

        /// <summary>
        /// Opens the footer menu, taps an item and blocks until the given text appears; page can be
        /// a page marker or any label, so callers pass whatever text proves the target loaded.
        /// </summary>
        static void OpenFromMenu(Host host, string item, string page)
        {
            host.Do("tap footer_setting.png");
            host.WaitFor("== MenuListPage");
            host.Do("tap " + item);
            host.WaitFor(page);
        }

        static void OpenRiversideNews(Host host)
        {
            // The community name is both the wait text and the row to tap, so the list must have
            // loaded before the tap.
            OpenFromMenu(host, "My communities", "Riverside Tennis Club");
            host.Do("tap Riverside Tennis Club");
            host.WaitFor("label: News");
            host.Do("tap News");
            // Waiting for a headline, not just the page, confirms the news list has its items.
            host.WaitFor("label: Courts resurfaced");
        }

        static void OpenSaturdaySession(Host host)
        {
            OpenFromMenu(host, "My activities", "Saturday social tennis");
            host.Do("tap Saturday social tennis");
            // The wait uses a line of the session's content rather than its title, since the title
            // was already on the list that was just tapped and would match at once.
            host.WaitFor("label: Balls are in the club house.");
        }

        [Fact]
        public void Members_BrowseAndViewOne_MessagingNeedsASubscription()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                OpenFromMenu(host, "My communities", "Riverside Tennis Club");
                host.Do("tap Riverside Tennis Club");
                host.WaitFor("label: Members");
                host.Do("tap Members");
                host.WaitFor("== MemberListPage");
                // The list counts as loaded once one member name appears; the second name is then
                // checked on that same screen without waiting.
                host.WaitFor("label: Sam Jones");
                Assert.Contains("label: Jamie Smith", host.Screen);
                // A merchant row for the signed-in user in community 1 is added after the list
                // loads and before the detail opens; the payment action is asserted on that detail
                // next.
                host.Server.Store.Insert("Merchants", new JsonObject { ["MerchantId"] = "merchants/2", ["UserName"] = "alex@example.com", ["CommunityId"] = "CommunityDocuments/1" });
                host.Do("tap Sam Jones");
                var detail = host.WaitFor("label: sam@example.com");
                Assert.Contains("label: 02 Jul 1985", detail);
                Assert.Contains("label: Message Sam Jones", detail);
                Assert.Contains("label: Request/Send Payment", detail);
                host.Do("tap Message Sam Jones");
                // Without a subscription, messaging a member brings up the upgrade prompt, and the
                // message view must not open.
                var refused = host.WaitFor("label: Upgrade required");
                Assert.DoesNotContain("== MessageView", refused);
            }
        }

        [Fact]
        public void InviteExistingMembers_SignsThemUpForTheSession()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                OpenSaturdaySession(host);
                host.Do("tap Share");
                host.WaitFor("== InviteGroupMembers");
                host.Do("tap Share link");
                // The invitation code exists only after Share link is tapped, so it is read from
                // the store afterwards and used to build the signup URL that the share output line
                // must end with.
                var code = host.Server.Store.Find("Invitations", "ActivityId", "groupplaymanagers/7").Str("Code");
                Assert.Contains(host.Output, l => l.StartsWith("[share] ") && l.EndsWith("sign up (https://activityportal.example/signup/" + code + ")"));
                host.Do("tap Select participants from your existing members");
                host.WaitFor("== GroupMembers");
                host.Do("tap Community Members");
                host.WaitFor("label: Jamie Smith");
                host.Do("tap Add");
                // Add with nothing selected shows a prompt and stays on the page; the prompt is
                // closed before a member is picked.
                host.WaitFor("Please select the members");
                host.Do("answer Close");
                host.Do("tap Jamie Smith");
                host.Do("tap Add");
                host.WaitFor("== InviteGroupMembers");
                // Session ids join a prefix, the seed day as yyyyMMdd and a start time: if SeedDay
                // yields 20270116, the id is groupplays/7-202701161000.
                var session = host.Server.Store.Find("GroupPlays", "Id", "groupplays/7-" + AppHost.SeedDay(host, 2027, 1, 16, "yyyyMMdd") + "1000");
                // The added member's id must now be in the session's AvailablePlayers list in the
                // store.
                Assert.Contains("members/3", session.Strings("AvailablePlayers"));
                host.Do("tap Select participants from your existing members");
                // Reopening the picker after the add must still list the member.
                Assert.Contains("label: Jamie Smith", host.WaitFor("== GroupMembers"));
            }
        }

        [Fact]
        public void InviteExistingMembers_AMarkKeptAcrossTabsIsUnmarkedByASecondTap()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                OpenSaturdaySession(host);
                host.Do("tap Share");
                host.WaitFor("== InviteGroupMembers");
                host.Do("tap Select participants from your existing members");
                host.WaitFor("== GroupMembers");
                host.Do("tap Community Members");
                host.WaitFor("label: Jamie Smith");
                // The first tap marks the member; switching to Current Members and back must keep
                // that mark.
                host.Do("tap Jamie Smith");
                host.Do("tap Current Members");
                host.Do("tap Community Members");
                host.WaitFor("label: Jamie Smith");
                // The second tap unmarks the member, so Add finds no selection and shows the same
                // prompt as an empty pick.
                host.Do("tap Jamie Smith");
                host.Do("tap Add");
                host.WaitFor("Please select the members");
            }
        }

        [Fact]
        public void FavouriteAnActivity_StaysStarred()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                AppHost.OpenRiversideTile(host, "Signups");
                host.WaitFor("label: Saturday social tennis");
                // Tapping the star must turn it to starfill.png and write a Favourites row that
                // ties this user to activity groupplaymanagers/7.
                host.Do("tap star.png #3");
                host.WaitFor("image: starfill.png");
                Assert.Contains(host.Server.Store.All("Favourites"), f => f.Str("UserName") == "alex@example.com" && f.Str("ActivityId") == "groupplaymanagers/7");
                // Leaving and reopening Signups checks that the star is still filled on a fresh
                // visit.
                host.Do("back");
                host.Do("tap Signups");
                host.WaitFor("label: Saturday social tennis");
                Assert.Contains("image: starfill.png", host.Screen);
            }
        }

        [Fact]
        public void HomeFeed_ShowsThePostsOfMyCommunities()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // The feed counts as ready once the first post title shows; the other titles are
                // then checked on that same screen.
                var feed = host.WaitFor("label: Summer league fixtures are out");
                Assert.Contains("label: Saturday social tennis", feed);
                Assert.Contains("label: FenriVex app update", feed);
                // On the first feed, the footer home image is directly followed by a label line;
                // after Home is reopened from the menu, that pair must be gone.
                Assert.Contains("image: footer_home.png\nlabel: ", feed);
                OpenFromMenu(host, "Home", "label: Summer league fixtures are out");
                Assert.DoesNotContain("image: footer_home.png\nlabel: ", host.Screen);
            }
        }

        [Fact]
        public void News_ReadPlayVideoCommentAndDelete()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                OpenRiversideNews(host);
                host.Do("tap Play Video");
                // Tapping the play icon must switch it to pauseicon.png before the test goes back.
                host.WaitFor("== VideoDisplayPage");
                host.Do("tap playicon.png");
                host.WaitFor("image: pauseicon.png");
                host.Do("back");
                host.WaitFor("label: Courts resurfaced");
                host.Do("tap All six courts have new surfaces and are open again.");
                host.WaitFor("== NewsDetailPage");
                Assert.Contains("label: Courts resurfaced", host.Screen);
                host.Do("tap Post");
                // Posting an empty comment raises a warning alert, which is dismissed before the
                // comment is typed.
                host.WaitFor("alert: Warning!!: Please enter comment.");
                host.Do("answer Cancel");
                host.Do("type Post a new comment = Lovely courts");
                host.Do("tap Post");
                // The comment count on the button includes the new comment, and its body must also
                // appear in news/1's Comments array.
                host.WaitFor("button: Show 2 Comments");
                Assert.Contains(host.Server.Store.Find("News", "Id", "news/1")["Comments"].AsArray(), c => c.Str("Body") == "Lovely courts");
                // Delete returns to the list, where the other headline stays and this one is gone,
                // and removes news/1 from the store.
                host.Do("tap Delete");
                var list = host.WaitFor("label: Club night moves to Tuesday");
                Assert.Contains("== NewsList", list);
                Assert.DoesNotContain("Courts resurfaced", list);
                Assert.Null(host.Server.Store.Find("News", "Id", "news/1"));
            }
        }

        [Fact]
        public void News_VideoStaysAfterReturningFromTheMenu()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                OpenRiversideNews(host);
                host.Do("tap Play Video");
                host.WaitFor("== VideoDisplayPage");
                // Going to the menu from the video page and back must land on the same video page,
                // still showing the play icon.
                host.Do("tap footer_setting.png");
                host.WaitFor("== MenuListPage");
                host.Do("back");
                Assert.Contains("image: playicon.png", host.WaitFor("== VideoDisplayPage"));
            }
        }

        [Fact]
        public void News_AMemberCannotDeleteOthersPosts()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                OpenRiversideNews(host);
                // Another user's post shows no Delete button, and this member gets no Add Post
                // either.
                Assert.DoesNotContain("button: Delete", host.Screen);
                Assert.DoesNotContain("button: Add Post", host.Screen);
            }
        }

        [Fact]
        public void PostNews_NeedsATitle_ThenReachesTheMembers()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                // The upgrade comes first, because without a subscription Add Post is refused, as
                // AddNews_RefusedWithoutSubscription_OpenWithOne shows.
                AppHost.Upgrade(host, "sam@example.com");
                OpenRiversideNews(host);
                host.Do("tap Add Post");
                host.WaitFor("== ManageNews");
                // The audience label must load before typing, so the form is ready to take input.
                host.WaitFor("label: All Members");
                host.Do("type Write your news here = The spring ladder starts on Monday.");
                host.Do("tap Save");
                // Saving with a body but no title is refused with a prompt; the test then adds the
                // title and saves again.
                host.WaitFor("Please insert title");
                host.Do("answer Cancel");
                host.Do("type Title = Ladder starts");
                host.Do("tap Save");
                var list = host.WaitFor("label: Ladder starts");
                Assert.Contains("== NewsList", list);
                // The toast reports how many members the post reached, 3 here.
                Assert.Contains("[toast] Your message has been sent to 3 recipients", host.Output);
                Assert.Contains(host.Server.Store.All("News"), n => n.Str("Title") == "Ladder starts" && n.Str("Body") == "The spring ladder starts on Monday.");
            }
        }

        /// <summary>
        /// The thread page has no way in here (the notification list that opens it is not in the
        /// app), so the test opens it as that list's cell does.
        /// </summary>
        [Fact]
        public void MessageThread_ReadAndReply()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // Xamarin.Forms navigation has to run on the main thread, so the push is queued
                // there; the WaitFor that follows covers the page loading.
                Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(new Messanging("messages/1")));
                host.WaitFor("label: Can you bring the new balls on Tuesday?");
                host.Do("tap Post");
                // Posting an empty reply shows a prompt first.
                host.WaitFor("Please enter message");
                host.Do("answer Ok");
                host.Do("type Type your message = And the scorecards.");
                host.Do("tap Post");
                host.WaitFor("label: And the scorecards.");
                var thread = host.Server.Store.Find("MessageThreads", "MessageId", "messages/1");
                // New posts are appended, so the reply must be the last entry of the thread's
                // Posts array.
                Assert.Equal("And the scorecards.", thread["Posts"].AsArray().Last().Str("Body"));
            }
        }

        /// <summary>
        /// A team's squad is messaged from its hub with "Select All" ticked: the members are the
        /// recipients, not the "Select All" row.
        /// </summary>
        [Fact]
        public void MessageTheSquad_SelectAllSendsToItsMembers()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                OpenFromMenu(host, "My teams", "Riverside Reds");
                host.Do("tap Riverside Reds");
                host.WaitFor("label: Welcome To Riverside Reds Team Hub");
                host.Do("tap Squad");
                host.Do("tap Message squad");
                host.WaitFor("== TeamMessageView");
                host.Do("tap Select Members");
                // Select All ticks every member, and Done must list their names rather than the
                // Select All row itself.
                host.Do("tap Select All");
                Assert.Contains("label: Alex Smith, Sam Jones", host.Do("tap Done"));
                host.Do("type Subject = Match day");
                host.Do("type Message = Bring your whites.");
                host.Do("tap Send");
                host.WaitFor("== TeamHubPage");
                // The 2 recipients match the two names shown after Done, and the stored thread
                // must list the other member among its Participants.
                Assert.Contains("[toast] Your message has been sent to 2 recipients", host.Output);
                Assert.Contains(host.Server.Store.All("MessageThreads"), t => t.Str("Subject") == "Match day" && t.Strings("Participants").Contains("sam@example.com"));
            }
        }

        [Fact]
        public void SessionChat_PostAndReply()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                // The subscription is added first; SessionChat_RefusedWithoutSubscription makes
                // the same post without one.
                AppHost.Upgrade(host, "sam@example.com");
                OpenSaturdaySession(host);
                host.Do("type Write Here = Courts 1 and 2 today");
                host.Do("tap Post");
                host.WaitFor("label: Courts 1 and 2 today");
                // The toast counts the recipients of the chat post, 2 here.
                Assert.Contains("[toast] Your message has been sent to 2 recipients", host.Output);
                host.Do("type Write a reply = Bring water");
                host.Do("tap Reply");
                // The counter reading 1 reply shows the reply went through; the store check then
                // finds it under the post's Comments.
                host.WaitFor("label: 1 reply");
                var chats = host.Server.Store.Find("GroupPlays", "Id", "groupplays/7-" + AppHost.SeedDay(host, 2027, 1, 16, "yyyyMMdd") + "1000")["Chats"].AsArray();
                Assert.Contains(chats, c => c.Str("Body") == "Courts 1 and 2 today" && c["Comments"].AsArray().Any(r => r.Str("Body") == "Bring water"));
            }
        }

        [Fact]
        public void SessionChat_RefusedWithoutSubscription()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                OpenSaturdaySession(host);
                host.Do("type Write Here = See you there");
                host.Do("tap Post");
                host.WaitFor("label: Upgrade required");
                var chats = host.Server.Store.Find("GroupPlays", "Id", "groupplays/7-" + AppHost.SeedDay(host, 2027, 1, 16, "yyyyMMdd") + "1000")["Chats"].AsArray();
                // The refused post must leave the session's Chats array at its single existing
                // entry.
                Assert.Single(chats);
            }
        }
    }
}
