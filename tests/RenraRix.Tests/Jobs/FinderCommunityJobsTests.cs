using System.Linq;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests.Jobs
{
    /// <summary>
    /// The activity finder and the community jobs, run through the app on the headless phone.
    /// </summary>
    [Collection("Host")]
    public class FinderCommunityJobsTests
    {
        /// <summary>
        /// Facilities are searched around the device's position; the map shows them as pins, and a
        /// smaller distance filter leaves none, but a town picked in the places popup is nearer.
        /// </summary>
        [Fact]
        public void FindActivitiesNearMe_ListsMapsAndFiltersByDistance()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("tap Clubs");
                host.Do("tap Facilities");
                host.Do("tap Find Facilities");
                var screen = host.WaitFor("Found 1 Facilities");
                Assert.Contains("label: Riverside Courts", screen);
                Assert.Contains("label: 7.6", screen);

                screen = host.Do("tap Map");
                Assert.Contains("map: 51.5,-0.12", screen);
                Assert.Contains("pin: Riverside Courts", screen);

                host.Do("tap List");
                host.Do("tap Filter");
                host.Do("tap 10");
                host.Do("tap 5");
                screen = host.Do("tap OK");
                Assert.Contains("Found 0 Facilities", screen);
                Assert.Contains("No results found", screen);

                host.Do("back");
                host.Do("type Enter your town or postcode = putney");
                host.Do("type = putney");
                host.WaitFor("item: Putney, London, UK");
                host.Do("tap Putney, London, UK");
                host.Do("tap Find Facilities");
                screen = host.WaitFor("label: 0.4");
                Assert.Contains("Found 1 Facilities", screen);
            }
        }

        [Fact]
        public void FindActivities_LocationWithNoMatchStopsTheSpinner()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("type Enter your town or postcode = putney");
                Assert.DoesNotContain("busy", host.Do("type = zzzz"));
            }
        }

        /// <summary>
        /// A facility's session booked through the activity portal: signed out, the app asks for a
        /// login first, then opens the session's signup page.
        /// </summary>
        [Fact]
        public void BookAFacilitySession_LogsInThenOpensTheSignup()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("tap Clubs");
                host.Do("tap Facilities");
                host.Do("tap Find Facilities");
                host.WaitFor("Found 1 Facilities");
                var screen = host.Do("tap Riverside Courts");
                Assert.Contains("== BEActivityDetailPage", screen);
                Assert.Contains("label: " + AppHost.SeedDay(host, 2026, 12, 15, "o MMMM yyyy"), screen);

                host.Do("tap Book");
                host.WaitFor("== LoginViewFinder");
                host.Do("type EMAIL ADDRESS = alex@example.com");
                host.Do("type PASSWORD = Alex!2024");
                host.Do("tap Login");
                screen = host.WaitFor("== SignupDetailPage");
                Assert.Contains("label: Tuesday club night", screen);
                Assert.Contains(AppHost.SeedDay(host, 2026, 12, 15, "d MMMM yyyy"), screen);
            }
        }

        /// <summary>
        /// A link of the booking site opened in the app (menu "Booking history") to a community's
        /// page opens that community's native home instead.
        /// </summary>
        [Fact]
        public void BookingSiteLinkToACommunity_OpensItsNativeHome()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                var screen = host.Do("tap Booking history");
                Assert.Contains("== SynorexFinderAutoLoginWebViewPage", screen);
                Assert.Contains("web: https://fenrivex.sportsplatform.example/account/bookinghistorypartial", screen);

                host.Do("follow https://synorex.example/riverside-tennis-club/1/community-details?token=RIV001");
                screen = host.WaitFor("label: Community | 3 Members");
                Assert.Contains("== CommunityDetailPage", screen);
                Assert.Contains("label: Riverside Tennis Club", screen);
                Assert.Contains("label: Tournaments", screen);

                // Links to a signup's date and to an event give their number without the collection.
                host.Do("tap footer_setting.png");
                host.Do("tap Booking history");
                host.Do("follow https://synorex.example/riverside-tennis-club/1/groupplaymanager-display/1/" + AppHost.SeedDay(host, 2026, 12, 15, "yyyyMMdd"));
                host.WaitFor("label: Tuesday club night");
                host.Do("tap footer_setting.png");
                host.Do("tap Booking history");
                host.Do("follow https://synorex.example/riverside-tennis-club/1/event-display/1");
                host.WaitFor("label: Mixed doubles cup");
            }
        }

        /// <summary>
        /// My communities lists the user's networks and communities; the search keeps the matching
        /// ones, and a community opens from the list.
        /// </summary>
        [Fact]
        public void MyCommunities_ListsSearchesAndOpens()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                var screen = host.Do("tap My communities");
                Assert.Contains("label: FenriVex Sports Network", screen);
                Assert.Contains("label: Harbour Tennis Club", screen);
                Assert.Contains("label: Riverside Tennis Club", screen);

                host.Do("type Search my communities = river");
                screen = host.Do("tap searchFooter.png #1");
                Assert.Contains("label: Riverside Tennis Club", screen);
                Assert.DoesNotContain("label: Harbour Tennis Club", screen);

                host.Do("tap Riverside Tennis Club");
                screen = host.WaitFor("label: Community | 3 Members");
                Assert.Contains("== CommunityDetailPage", screen);
            }
        }

        /// <summary>
        /// Back on My communities after joining one, the reloaded list still opens a community.
        /// </summary>
        [Fact]
        public void MyCommunities_AfterJoiningOne_StillOpensACommunity()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Find a new community");
                host.WaitFor("== CommunitySearchListPage");
                host.Do("type Search for a new community = putney");
                host.Do("tap searchFooter.png #1");
                host.Do("tap Join");
                host.WaitFor("label: Community | 1 Members");
                host.Do("back");
                host.Do("back");
                host.WaitFor("label: Putney Park Football");
                host.Do("tap Riverside Tennis Club");
                Assert.Contains("== CommunityDetailPage", host.WaitFor("label: Community | 3 Members"));
            }
        }

        /// <summary>
        /// The community search wants at least three characters, then lists the matches; one not
        /// yet joined offers Join.
        /// </summary>
        [Fact]
        public void FindACommunity_NeedsThreeCharacters()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap searchFooter.png");
                host.Do("type Search for a new community = pu");
                var screen = host.Do("tap searchFooter.png #1");
                Assert.Contains("alert: Warning: Please enter at least 3 characters", screen);
                host.Do("answer OK");

                host.Do("type Search for a new community = putney");
                screen = host.Do("tap searchFooter.png #1");
                Assert.Contains("label: Putney Park Football", screen);
                Assert.Contains("button: Join", screen);
            }
        }

        /// <summary>
        /// The home of a community: its feature tiles, the about page, the quick links and a tile
        /// that opens its feature. Sam administers its network, and sees the club as a club.
        /// </summary>
        [Fact]
        public void CommunityHome_ShowsTilesAboutLinksAndOpensAFeature()
        {
            using (var host = AppHost.Start(SignedIn("sam@example.com", "Sam!2024", "Sam Jones"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Riverside Tennis Club");
                var screen = host.WaitFor("label: Tournaments");
                Assert.Contains("label: Community | ", screen);
                Assert.Contains("label: Members\n", screen);
                Assert.Contains("label: News", screen);
                Assert.Contains("label: Rewards", screen);
                Assert.Contains("label: Tournaments", screen);
                Assert.Contains("/WebServices/Sponsors/putney-sports-shop.png", screen);
                Assert.Contains("/WebServices/Sponsors/river-cafe.png", screen);

                screen = host.Do("tap About");
                Assert.Contains("label: Riverside Tennis Club plays on six floodlit courts by the river.", screen);
                host.Do("back");
                screen = host.Do("tap Links");
                Assert.Contains("label: Club rules", screen);
                host.Do("back");
                screen = host.Do("tap News");
                Assert.Contains("== NewsList", screen);
                Assert.Contains("label: Courts resurfaced", screen);
            }
        }

        /// <summary>
        /// Joining an open community from the search asks first for the personal data it wants
        /// (a wrong entry is shown what is wrong), then makes the user a member, listed by the
        /// account's name, and opens it.
        /// </summary>
        [Fact]
        public void JoinACommunity_MakesAMemberAndOpensIt()
        {
            using (var host = AppHost.Start(SignedIn("kit@example.com", "Kit!2024", "Kit Smith"), "51.5,-0.12"))
            {
                host.Server.Store.Insert("LinkedDataSets", (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(
                    "{\"LinkedDataId\": \"linkeddata/2\", \"CommunityId\": \"CommunityDocuments/4\", \"Fields\": [{\"FieldName\": \"Position\", \"Label\": \"Playing position\", \"DataType\": \"string\", \"IsRequired\": true, \"CanEdit\": true}, {\"FieldName\": \"Shirt\", \"Label\": \"Shirt number\", \"DataType\": \"integer\", \"CanEdit\": true}]}"));
                host.WaitFor("== FeedPostListPage");
                host.Do("tap searchFooter.png");
                host.Do("type Search for a new community = putney");
                host.Do("tap searchFooter.png #1");
                host.Do("tap Join");
                host.WaitFor("== LinkedDataViewPage");
                host.Do("type Shirt number = abc");
                host.Do("tap Continue");
                var screen = host.WaitFor("label: Please enter a whole number");
                Assert.Contains("label: This field is required", screen);
                host.Do("type Playing position = Goalkeeper");
                host.Do("type Shirt number = 7");
                host.Do("tap Continue");
                screen = host.WaitFor("label: Community | 1 Members");
                Assert.Contains("label: Putney Park Football", screen);
                Assert.Equal("Goalkeeper", host.Server.Store.Find("UserLinkedData", "LinkedDataId", "linkeddata/2")["Values"].Str("Position"));
                Assert.Contains(host.Server.Store.All("Members"), m => m.Str("UserName") == "kit@example.com" && m.Str("CommunityId") == "CommunityDocuments/4" && m.Str("State") == null);
                host.Do("tap Members");
                host.WaitFor("label: Kit Smith");
            }
        }

        /// <summary>
        /// The about page, shown again after the membership changed, offers only the button of the
        /// new state.
        /// </summary>
        [Fact]
        public void AboutACommunity_ShownAgain_OffersOnlyTheCurrentMembershipButton()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Riverside Tennis Club");
                host.WaitFor("label: Community | 3 Members");
                host.Do("tap About");
                host.WaitFor("button: Leave community");
                host.Server.Store.Where("Members", m => m.Str("UserName") == "alex@example.com" && m.Str("CommunityId") == "CommunityDocuments/1").First()["State"] = "Requested";
                host.Do("tap Part of the FenriVex Sports Network.");
                host.Do("back");
                var screen = host.WaitFor("button: Awaiting Approval");
                Assert.DoesNotContain("button: Leave community", screen);
            }
        }

        /// <summary>
        /// Leaving a community from its about page, after confirming, ends the membership and goes
        /// back to the home feed; its card on the network's home then offers Follow, and once
        /// followed, Unfollow.
        /// </summary>
        [Fact]
        public void LeaveACommunity_AfterConfirmingThenFollowIt()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Riverside Tennis Club");
                host.WaitFor("label: Community | 3 Members");
                host.Do("tap About");
                host.WaitFor("button: Leave community");
                var screen = host.Do("tap Leave community");
                Assert.Contains("alert: Alert: Are you sure you want to leave this community? [YES] [NO]", screen);
                screen = host.Do("answer YES");
                Assert.Contains("alert: Information: You have left the community.", screen);
                host.Do("answer OK");
                host.WaitFor("== FeedPostListPage");
                Assert.DoesNotContain(host.Server.Store.All("Members"), m => m.Str("UserName") == "alex@example.com" && m.Str("CommunityId") == "CommunityDocuments/1");

                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap FenriVex Sports Network");
                host.WaitFor("label: Riverside Tennis Club");
                screen = host.Do("tap Riverside Tennis Club");
                Assert.Contains("label: Follow", screen);
                host.Do("tap Follow");
                host.WaitFor("alert: Information: You are now following Riverside Tennis Club");
                host.Do("answer OK");
                Assert.Contains(host.Server.Store.All("CommunityFollowers"), f => f.Str("UserName") == "alex@example.com" && f.Str("CommunityId") == "CommunityDocuments/1");
                screen = host.Do("tap Riverside Tennis Club");
                Assert.Contains("label: Unfollow", screen);
            }
        }

        /// <summary>
        /// A community is created from My communities (a name is required) with the user as its
        /// administrator.
        /// </summary>
        [Fact]
        public void CreateACommunity_NeedsANameThenSaves()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Create a community");
                var screen = host.Do("tap Save");
                Assert.Contains("alert: Warning: Please enter name", screen);
                host.Do("answer OK");

                host.Do("type Name * = Putney Runners");
                host.Do("tap Select Sport *");
                host.Do("tap Running");
                screen = host.Do("tap Save");
                Assert.Contains("== MyCommunitiesPage", screen);
                var created = host.Server.Store.Find("Communities", "Name", "Putney Runners");
                Assert.NotNull(created);
                Assert.Contains("alex@example.com", created.Strings("Administrators"));
            }
        }

        /// <summary>
        /// A town picked on the finder's home after its results were opened and left twice: no
        /// results page left behind still listens for the pick, to reload its list.
        /// </summary>
        [Fact]
        public void FindActivities_ResultsLeftBehind_DoNotReloadOnALaterPick()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("tap Find Clubs");
                host.WaitFor("Found 3 Clubs");
                host.Do("back");
                host.Do("tap Find Clubs");
                host.WaitFor("Found 3 Clubs");
                host.Do("back");
                host.Do("type Enter your town or postcode = putney");
                host.Do("type = putney");
                host.WaitFor("item: Putney, London, UK");
                Assert.Contains("editor: Enter your town or postcode = Putney, London, UK", host.Do("tap Putney, London, UK"));
                Assert.DoesNotContain(AutoCompleteLocationPopup.SelectAddressEvent.GetInvocationList(), h => h.Target is BEActivityListPage);
            }
        }

        /// <summary>
        /// The edit page has no way in here, so the test opens it as an administrator's menu would;
        /// when its details can't be loaded (the user is no longer an administrator), the page says
        /// so instead of showing an empty form, and so does a save of that form.
        /// </summary>
        [Fact]
        public void EditACommunity_DetailsThatFailToLoadShowAnError()
        {
            using (var host = AppHost.Start(SignedIn("alex@example.com", "Alex!2024", "Alex Smith"), "51.5,-0.12"))
            {
                host.WaitFor("== FeedPostListPage");
                host.Do("tap footer_setting.png");
                host.Do("tap My communities");
                host.Do("tap Harbour Tennis Club");
                host.WaitFor("== MembershipsPromotePage");
                host.Do("tap blackcancel.png");
                host.WaitFor("== CommunityDetailPage");
                host.Server.Store.Find("Communities", "Name", "Harbour Tennis Club")["Administrators"] = new System.Text.Json.Nodes.JsonArray("sam@example.com");
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ManageCommunity(true)));
                host.WaitFor("alert: Something went wrong");
                host.Do("answer Close");
                host.Do("type Name * = Harbour TC");
                Assert.Contains("alert: Something went wrong", host.Do("tap Save"));
                Assert.NotNull(host.Server.Store.Find("Communities", "Name", "Harbour Tennis Club"));
            }
        }

        static System.Action SignedIn(string userName, string password, string name)
        {
            return () => AppHost.SavedLogin(userName, password, name);
        }

        /// <summary>
        /// A filter that a finder's settings list in two of a type's groups shows the distance
        /// filter after them all the same.
        /// </summary>
        [Fact]
        public void FilterListedInTwoGroups_StillOffersTheDistance()
        {
            var name = "{\"Name\": \"Name\", \"Param\": \"name\", \"DataType\": \"FreeText\"}";
            FindFacilitiesFilteredBy("[{\"Filters\": [" + name + "]}, {\"Name\": \"More\", \"Filters\": [" + name + "]}]",
                host => Assert.Contains("label: Filter by distance", host.Do("tap Filter")));
        }

        /// <summary>
        /// A filter of a type whose display name is not its type's name (Facilities) reaches the
        /// search: a sport no facility offers leaves none.
        /// </summary>
        [Fact]
        public void FacilitiesFilter_NarrowsTheSearch()
        {
            FindFacilitiesFilteredBy("[{\"Filters\": [{\"Name\": \"Sport\", \"Param\": \"sport\", \"DataType\": \"CustomListExclusive\", \"ValidValues\": {\"SelectList\": [{\"Text\": \"Tennis\", \"Value\": \"Tennis\"}, {\"Text\": \"Football\", \"Value\": \"Football\"}]}}]}]",
                host =>
                {
                    host.Do("tap Filter");
                    host.Do("tap Sport");
                    host.Do("tap Football");
                    Assert.Contains("Found 0 Facilities", host.Do("tap OK"));
                });
        }

        /// <summary>
        /// Gives the finder's Facilities type the filter groups given as JSON, then searches for
        /// facilities and hands on the list page.
        /// </summary>
        static void FindFacilitiesFilteredBy(string filterGroups, System.Action<RenraRix.FormsHost.Host> then)
        {
            using (var server = BackendServer.Start(0))
            {
                server.Store.Find("FinderSettings", "Id", "finders/1")["TypeConfigs"][1]["FilterGroups"] = System.Text.Json.Nodes.JsonNode.Parse(filterGroups);
                using (var host = AppHost.Start(null, "51.5,-0.12", server.Url))
                {
                    host.WaitFor("button: Find Clubs");
                    host.Do("tap Clubs");
                    host.Do("tap Facilities");
                    host.Do("tap Find Facilities");
                    host.WaitFor("Found 1 Facilities");
                    then(host);
                }
            }
        }
    }
}
