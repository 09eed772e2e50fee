/*
 * Builds a fixed header and footer around a scrolling body, stores the fixture, match, manager and
 * day, and starts LoadData without waiting. LoadData turns the day into the service's format,
 * fetches the team play for the current community and user, and fills slPlayers with an optional
 * deadline line followed by one titled section per answer group. The last group is derived rather
 * than sent: it holds members of the full list whose Id appears on none of the other lists.
 * AddSection writes a heading with a count, a separator and one tappable name per member.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Team sheet of one team for one fixture date: the team manager's players grouped by their
    /// answer (selected, reserve, available, unavailable, not yet answered). Tapping a name opens
    /// the member's details.
    /// </summary>
    public class TeamManagerPlayerListPage : CustomContentPage
    {
        readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader;
        FooterView MyFooter;
        MyLabel lblTitle, lblDetail, lblNoData;
        StackLayout slPlayers;

        /// <summary>
        /// These are set once in the constructor and read by LoadData.
        /// </summary>
        readonly FixtureListItem item;
        readonly string calendarMatchId;
        readonly string teamManagerId;
        readonly string selectedDate;

        /// <summary>
        /// date is the fixture day as "dd-MM-yyyy", e.g. "07-03-2025".
        /// </summary>
        public TeamManagerPlayerListPage(FixtureListItem _item, string _calendarMatchId, string _teamManagerId, string date)
        {
            item = _item;
            calendarMatchId = _calendarMatchId;
            teamManagerId = _teamManagerId;
            // The day is kept as given; LoadData parses it with the same dd-MM-yyyy pattern.
            selectedDate = date;

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();

            lblTitle = new MyLabel
            {
                Text = item.ParticipantOne + " v " + item.ParticipantTwo,
                Style = CustomStyles.MyCenterHeaderLabelStyle,
                FontAttributes = FontAttributes.Bold
            };
            // Only the dashes change: "07-03-2025" shows as "Team sheet for 07/03/2025".
            lblDetail = new MyLabel { Text = "Team sheet for " + date.Replace('-', '/'), Style = CustomStyles.MyCenterHeaderLabelStyle };
            lblNoData = new MyLabel { Text = "No team sheet found for this fixture.", Style = CustomStyles.MyCenterHeaderLabelStyle, IsVisible = false };
            slPlayers = new StackLayout { Spacing = 5 };

            var body = new StackLayout
            {
                Padding = new Thickness(20, 10),
                Spacing = 10,
                Children = { lblTitle, lblDetail, lblNoData, slPlayers }
            };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    MyHeader,
                    new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = body },
                    MyFooter
                }
            };
            UpdateContent();
            LoadData();
        }

        /// <summary>
        /// Asks for the team play of this match and day (sent as "yyyy-MM-dd") and lists its
        /// players; a failed request shows the no-data line.
        /// </summary>
        async void LoadData()
        {
            try
            {
                ShowPopup(ProgressLoadingView, true);
                // The service takes the year first: "07-03-2025" becomes "2025-03-07", and a day
                // in any other shape throws and ends in the catch below.
                var date = DateTime.ParseExact(selectedDate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                var result = await new TeamPlayServices().GetTeamPlayDetailsForDate_V1(calendarMatchId, date, Settings.CurrentCommunityIdWithoutCollection, teamManagerId, Settings.UserName);
                ClosePopup();

                slPlayers.Children.Clear();
                if (result == null)
                {
                    // A null result leaves the list empty and shows only the no-data line.
                    lblNoData.IsVisible = true;
                    return;
                }
                lblNoData.IsVisible = false;
                if (result.TeamManagerName.IsNotNullOrEmpty())
                {
                    // The manager's name goes in front of the existing text, giving "<name> - Team
                    // sheet for 07/03/2025".
                    lblDetail.Text = result.TeamManagerName + " - " + lblDetail.Text;
                }
                if (result.TeamSheetDeadLine.IsNotNullOrEmpty())
                {
                    slPlayers.Children.Add(new MyLabel { Text = "Team sheet deadline: " + result.TeamSheetDeadLine, Style = CustomStyles.MyLabelStyle });
                }
                // Sections appear in this order, and each gets a heading even when it is empty.
                AddSection("Selected", result.selectedMembersWithProfilePic);
                AddSection("Reserve", result.reservedMembersWithProfilePic);
                AddSection("Available", result.availableMembersWithProfilePic);
                AddSection("Unavailable", result.notAvailableMembersWithProfilePic);
                // The team's members who are on none of the lists above have not answered yet.
                var answered = new[] { result.selectedMembersWithProfilePic, result.reservedMembersWithProfilePic, result.availableMembersWithProfilePic, result.notAvailableMembersWithProfilePic }
                    .Where(list => list != null).SelectMany(list => list).Select(m => m.Id).ToList();
                // Pending is worked out by Id: of 12 team members with 9 on the lists, the other 3
                // are listed, and a null member list gives "Pending (0)".
                AddSection("Pending", result.MembersWithProfilePic?.Where(m => !answered.Contains(m.Id)).ToList());
            }
            catch (Exception ex)
            {
                // The popup is closed here as well, because parsing or the request can throw
                // before the close above runs.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
                await MethodExtensions.ErrorMessage();
            }
        }

        void AddSection(string title, List<MemberWithProfilePic> members)
        {
            // A null list counts as empty, so the heading still shows "(0)".
            members = members ?? new List<MemberWithProfilePic>();
            slPlayers.Children.Add(new MyLabel
            {
                Text = title + " (" + members.Count + ")",
                Style = CustomStyles.MyLabelStyle,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            });
            slPlayers.Children.Add(new ColoredSeparatorView(CustomColors.CustomLightSkinGrayHex));
            // Each loop pass has its own member variable, so every tap handler opens the member it
            // was built for.
            foreach (var member in members)
            {
                var nameLabel = new MyLabel { Text = member.Name, Style = CustomStyles.MyLabelStyle, ClassId = member.Id };
                var tgr = new TapGestureRecognizer();
                // Each tap creates a new details view and asks it to load that member by Id.
                tgr.Tapped += (sender, e) => new MemberDetailSubView().LoadDetail(member.Id);
                nameLabel.GestureRecognizers.Add(tgr);
                slPlayers.Children.Add(nameLabel);
            }
        }
    }
}
