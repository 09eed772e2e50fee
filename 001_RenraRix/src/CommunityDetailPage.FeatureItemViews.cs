/*
 * Builds one feature section of the community detail page from a FeatureItem and appends it to the
 * page's feature stack or reveals a prebuilt section. AddItemAndConvertView first stores the
 * item's display text in a static title string on MethodExtensions for a few activity types. It
 * then picks a layout by activity type: player-stat cards for Challenges, a two-column card grid
 * for Teams, a heading plus "See All" link for calendar, course, program and fixture items, a
 * balance block for Rewards, and a tappable row per sub-item for every other type. Each row and
 * link carries ids or style ids that the page's tap recognizers read. Any exception is passed to
 * ExceptionHelper.CommanException, and the loading popup is closed whether or not building
 * succeeds.
 */
using Plugin.DeviceInfo;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.PlayerStats;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        #region Methods

        /// <summary>
        /// Appends views for one feature; each call adds to the end of stkFeature, so sections
        /// appear in the order the method is called. It reads page state (responce,
        /// playerStateListView, stkPayment, stkNews and the tap recognizers) and Settings, so those
        /// must be set up before it runs.
        /// </summary>
        async Task AddItemAndConvertView(FeatureItem FeatureItem)
        {
            // The outer try covers the inner catch and ClosePopup. If reporting the error or
            // closing the popup itself throws, ClosePopup is tried once more and the new exception
            // is reported.
            try
            {
                // The inner try catches any failure while building the views, such as a malformed
                // image Uri. Views already added to stkFeature stay in place and the rest of this
                // feature is skipped, but ClosePopup still runs.
                try
                {
                    // Runs before the layout branches and for every activity type. Only five types
                    // store a title; the values are static, so each call overwrites the title left
                    // by the previous item of the same type.
                    switch (FeatureItem.Activitytype)
                    {
                        case ActivityType.Tournaments:
                            MethodExtensions.TournamentTitleString = FeatureItem.DisplayText;
                            break;
                        case ActivityType.Leagues:
                            MethodExtensions.LeagueTitleString = FeatureItem.DisplayText;
                            break;

                        case ActivityType.Teams:
                            MethodExtensions.TeamTitleString = FeatureItem.DisplayText;
                            break;
                        case ActivityType.Fixture:
                            MethodExtensions.FixtureTitleString = FeatureItem.DisplayText;
                            // Shortens long fixture titles for tight spaces. Text over 14
                            // characters keeps its first 12 and gains "..": a 20-character title
                            // becomes 14 characters. Titles of 13 or 14 characters are kept whole,
                            // since trimming them would not make them shorter.
                            if (FeatureItem.DisplayText.Length > 14)
                            {
                                MethodExtensions.FixtureTitleModifyString = FeatureItem.DisplayText.Substring(0, 12) + "..";
                            }
                            else
                            {
                                MethodExtensions.FixtureTitleModifyString = FeatureItem.DisplayText;
                            }
                            break;

                        case ActivityType.Leaderboards:
                            MethodExtensions.LeaderboardTitleString = FeatureItem.DisplayText;
                            break;
                    }



                    // Holds the rows built in the generic branch at the end. The other branches
                    // create it but never fill it.
                    var grid = new StackLayout();

                    // Challenges: a heading, then one card per stats type in playerStateListView.
                    // Each card shows the top participant large, and the remaining entries are
                    // passed to the card as a list.
                    if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Challenges)
                    {
                        // Heading pattern shared by most branches: bold display text inside a
                        // stack inset 20 from the left with 10 above and below.
                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };
                        stkFeature.Children.Add(stackLayout);

                        var hLayout = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 10
                        };
                        // One view model per stats type, in the same order as FeatureSubItemList.
                        // An empty or missing sub-item list leaves this empty, and the list view
                        // shows no cards.
                        var options = new ObservableCollection<PlayerStateViewModel>();
                        if (MethodExtensions.IsNotNull(FeatureItem.FeatureSubItemList) && FeatureItem.FeatureSubItemList.Count > 0)
                        {
                            foreach (var statsType in FeatureItem.FeatureSubItemList)
                            {
                                // Only a non-empty StatsList gets a leader card. The
                                // FirstOrDefault calls below rely on this check, because on an
                                // empty list they would return null and throw.
                                if (statsType.StatsList.Count > 0)
                                {
                                    foreach (var statsEntry in statsType.StatsList)
                                    {
                                        // Sets each entry's avatar fields before the first entry
                                        // is read below, and before the remaining entries go to
                                        // the card's player list template.
                                        statsEntry.ParticipantImageUrlVisible = statsEntry.ParticipantImageUrl != null;
                                        // Initials show exactly when there is no image URL, so
                                        // exactly one of the two avatar forms is visible per
                                        // entry.
                                        statsEntry.InitialsVisible = statsEntry.ParticipantImageUrlVisible ? false : true;
                                        // Short name and background colour come from
                                        // MethodExtensions helpers. The colour is derived from the
                                        // initials, so equal initials get the same colour.
                                        statsEntry.Initials = MethodExtensions.PlayerShortName(statsEntry.ParticipantName);


                                        statsEntry.InitialsBackgroundColor = MethodExtensions.GetHSLForInitials(statsEntry.Initials);
                                    }



                                    // Avatar for the leading (first) participant, used only when
                                    // that participant has an image URL.
                                    var img = new CircleImage
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        BackgroundColor = Color.Transparent,

                                        HeightRequest = 100,
                                        WidthRequest = 100,
                                        Aspect = Aspect.AspectFill,
                                        Source = statsType.StatsList?.FirstOrDefault().ParticipantImageUrl
                                    };
                                    // Fallback avatar for the leader: white initials centred on
                                    // the colour derived from the initials.
                                    var shortnameLabel = new MyLabel()
                                    {
                                        Style = CustomStyles.FeatureBoldLabelStyle,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        FontSize = CustomFonts.H0,
                                        TextColor = Color.White,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        Text = statsType.StatsList?.FirstOrDefault().Initials,
                                        BackgroundColor = (statsType.StatsList?.FirstOrDefault().InitialsBackgroundColor).Value

                                    };

                                    // A 100 by 100 frame with corner radius 50 (half the side) and
                                    // clipping, which crops either avatar into a circle.
                                    var IconframeView = new Xamarin.Forms.PancakeView.PancakeView()
                                    {
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Margin = 0,
                                        Padding = 0,
                                        HeightRequest = 100,
                                        WidthRequest = 100,
                                        CornerRadius = 50,
                                        IsClippedToBounds = true
                                    };

                                    // Same test as ParticipantImageUrlVisible on the first entry:
                                    // the image is used when it has a URL, otherwise the initials
                                    // label.
                                    if (statsType.StatsList?.FirstOrDefault().ParticipantImageUrl != null)
                                    {
                                        IconframeView.Content = img;
                                    }
                                    else
                                    {
                                        IconframeView.Content = shortnameLabel;
                                    }

                                    //Remove First participant
                                    var newStatsList = new List<StatsList>(statsType.StatsList);
                                    // Copies the list before removing the leader, so
                                    // statsType.StatsList keeps every entry. For 5 entries the
                                    // card shows entry 0 as leader and 4 in its list.
                                    newStatsList.RemoveAt(0);



                                    // Leader fields come from the first entry. Rank gets a
                                    // trailing dot, so rank 1 shows as "1.". StatisticsURL joins
                                    // the server URL, community slug, community id and the stats
                                    // name as a query value.
                                    options.Add(new PlayerStateViewModel()
                                    {
                                        StateTitle = statsType.Name,
                                        PlayerImage = IconframeView,
                                        PlayerImageBackgroundColor = (statsType.StatsList?.FirstOrDefault().InitialsBackgroundColor).Value,
                                        PlayerRank = statsType.StatsList?.FirstOrDefault().Rank + ".",

                                        PlayerName = statsType.StatsList?.FirstOrDefault().ParticipantName,
                                        PlayerScore = statsType.StatsList?.FirstOrDefault().TotalValue.ToString(),

                                        TeamName = statsType.StatsList?.FirstOrDefault().SubParticipantName,
                                        StatsList = newStatsList,
                                        PlayerListDataTemplate = new DataTemplate(typeof(PlayerListDataTemplate)),
                                        PlayerStackViewVisible = true,
                                        StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/"+ Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + statsType.Name

                                    });
                                }
                                else
                                {
                                    // An empty stats type still gets a card with its title, the
                                    // no-data view and the same statistics link, so the card order
                                    // matches the sub-item order.
                                    options.Add(new PlayerStateViewModel()
                                    {
                                        StateTitle = statsType.Name,
                                        PlayerImage = null,
                                        NoDataViewVisible = true,
                                        StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + statsType.Name
                                    });

                                }
                            }
                        }
                        // playerStateListView is a page field, not built here. Its items and
                        // template are replaced on every Challenges call, and it is then placed
                        // inside a new wrapper layout.
                        playerStateListView.ItemsSource = options;
                        playerStateListView.ItemTemplate = new DataTemplate(typeof(PlayerStateView));
                        hLayout.Children.Add(playerStateListView);
                        stkFeature.Children.Add(hLayout);


                        // A 5-unit divider in the shared cell-divider colour closes the section.
                        // Every branch that adds to stkFeature does this except Fixture.
                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Teams)
                    {
                        // Teams: up to four team cards in a 2 by 2 grid under a heading, then a
                        // "See All" link.
                        var hLayout = new StackLayout();
                        // Two equal star columns split the width in half. The two auto rows take
                        // the height of their tallest card.
                        Grid gridTeam = new Grid() { Padding = new Thickness(20, 10, 20, 10), ColumnSpacing = 10 };
                        gridTeam.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridTeam.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridTeam.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        gridTeam.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        gridTeam.BackgroundColor = Color.White;
                        gridTeam.HorizontalOptions = LayoutOptions.CenterAndExpand;

                        // The index picks the grid cell below. A missing FeatureSubItemList throws
                        // here and is handled by the inner catch.
                        for (int i = 0; i < FeatureItem.FeatureSubItemList.Count; i++)
                        {

                            // Team name under the logo, cut to two lines with an ellipsis at the
                            // end so that long names keep all cards the same shape.
                            var titleLabel = new MyLabel()
                            {

                                Style = CustomStyles.AppNavMyLabelStyle,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                VerticalTextAlignment = TextAlignment.Center,
                                TextColor = Color.Black,
                                Text = FeatureItem.FeatureSubItemList[i].Name,
                                FontSize = CustomFonts.H4,
                                MaxLines = 2,
                                LineBreakMode = LineBreakMode.TailTruncation
                            };


                            StackLayout titleLabelStackLayout = new StackLayout() { Children = { titleLabel }, Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.CenterAndExpand };

                            // The logo fits inside 50 by 50, within an 80 by 80 frame with corner
                            // radius 40 that draws it as a circle with a light grey border.
                            var imgCardTeam = new Image()
                            {


                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,

                                Aspect = Aspect.AspectFit,
                                BackgroundColor = Color.Transparent,
                                HeightRequest = 50,
                                WidthRequest = 50
                            };

                            var imgCardTeamFrame = new Frame
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                CornerRadius = 40,
                                HeightRequest = 80,
                                WidthRequest = 80,
                                Padding = 0,
                                BorderColor = CustomColors.LightGrayColor,
                                BackgroundColor = Color.White,
                                IsClippedToBounds = true,
                                HasShadow = false,
                                Content = imgCardTeam,

                            };


                            // No image string leaves the logo empty, so only the circular frame
                            // shows. new Uri throws on a malformed string, and that ends this
                            // feature's build in the inner catch.
                            if (MethodExtensions.IsNotNullOrEmpty(FeatureItem.FeatureSubItemList[i].Image))
                            {
                                imgCardTeam.Source = ImageSource.FromUri(new Uri(FeatureItem.FeatureSubItemList[i].Image));

                            }

                            // Stacks the logo frame (row 0) over the name (row 1) in a single
                            // column.
                            Grid gridCardTeam = new Grid()
                            {


                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,


                                Padding = 0,
                            };
                            gridCardTeam.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            gridCardTeam.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            gridCardTeam.Children.Add(imgCardTeamFrame, 0, 0);
                            gridCardTeam.Children.Add(titleLabelStackLayout, 0, 1);




                            // Star toggle placed over the card's corner. Its padding of 5 left and
                            // 3 top moves the icon in from that corner.
                            var favSubview = new Views.Community.SubView.FavoriteSubView()
                            {
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Padding = new Thickness(5, 3, 0, 0)
                            };

                            // The community id has its collection name removed by
                            // StripCollectionName before it is sent to the favourite view,
                            // together with the team id, user, activity type and current favourite
                            // state.
                            var inputModel = new ManuallyFavoriteInput() { CommunityId = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId), ActivityId = FeatureItem.FeatureSubItemList[i].Id, UserName = Settings.UserName, ActivityType = FeatureItem.Activitytype, IsFav = FeatureItem.FeatureSubItemList[i].IsFavourite };

                            // LoadData receives the input before UpdateImageSize sets the star to
                            // the height used for team cards.
                            favSubview.LoadData(inputModel);
                            favSubview.UpdateImageSize(CustomStyles.CommunityHomeTeamStarHeight);


                            // Rounded card with radius 12, whose border and fill share the same
                            // light skin colour, so the border does not show against the fill.
                            var frame = new CustomFrameBorder
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                BorderWidth = 1,
                                Radius = 12,
                                BorderColor = CustomColors.IXVODEXLightSkinColor,
                                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                                IsClippedToBounds = true,
                                Content = gridCardTeam
                            };

                            var anotherLayout = new StackLayout { Children = { frame } };


                            // The AbsoluteLayout lets the star sit over the card. favSubview is
                            // added after anotherLayout, so it is drawn on top.
                            var absoluteLayout = new AbsoluteLayout
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 0,
                                Margin = 0,
                                Children = { anotherLayout, favSubview }
                            };

                            // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are
                            // proportions, so the card fills the whole cell.
                            AbsoluteLayout.SetLayoutFlags(anotherLayout,
                                                  AbsoluteLayoutFlags.All);
                            AbsoluteLayout.SetLayoutBounds(anotherLayout,
                                new Rectangle(0, 0, 1, 1));


                            // Only the position is proportional: the star sits 2% across and 5%
                            // down the cell, and its size comes from the star view itself.
                            AbsoluteLayout.SetLayoutFlags(favSubview,
                                                          AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
                            AbsoluteLayout.SetLayoutBounds(favSubview,
                                new Rectangle(.02f, .05f,
                                              AbsoluteLayout.AutoSize,
                                              AbsoluteLayout.AutoSize));

                            // The team id goes on the card itself, since TeamTGR is attached
                            // there; tapping the star or the rest of the cell does not reach it.
                            anotherLayout.ClassId = FeatureItem.FeatureSubItemList[i].Id;
                            anotherLayout.GestureRecognizers.Add(TeamTGR);

                            // Overwritten on each pass, so after the loop the grid's ClassId holds
                            // the id of the last sub-item.
                            gridTeam.ClassId = FeatureItem.FeatureSubItemList[i].Id;

                            // Index 0 goes to top-left, 1 to top-right, 2 to bottom-left and 3 to
                            // bottom-right. An index of 4 or more matches no branch, so that card
                            // is built but never added.
                            if (i == 0)
                            {
                                gridTeam.Children.Add(absoluteLayout, 0, 0);
                            }
                            else if (i == 1)
                            {
                                gridTeam.Children.Add(absoluteLayout, 1, 0);
                            }
                            else if (i == 2)
                            {
                                gridTeam.Children.Add(absoluteLayout, 0, 1);
                            }
                            else if (i == 3)
                            {
                                gridTeam.Children.Add(absoluteLayout, 1, 1);
                            }



                            // The shared grid is added to hLayout once, on the first pass. With no
                            // sub-items, hLayout stays empty and only the heading and link show.
                            if (i == 0)
                            {
                                hLayout.Children.Add(gridTeam);
                            }
                        }

                        var label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        // The "See All" link for teams, e.g. "See All Teams >" when DisplayText is
                        // "Teams". SeeAllTeamTGR is attached without a ClassId.
                        var seeAllLabel = new MyLabel()
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,

                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 10),
                            Text = "See All " + FeatureItem.DisplayText + " >",
                        };

                        seeAllLabel.GestureRecognizers.Add(SeeAllTeamTGR);

                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = { stackLayout, hLayout, seeAllLabel },
                        };

                        // Heading, card grid and link are added as one block, so the section keeps
                        // its own spacing of 0.
                        stkFeature.Children.Add(allStackLayout);

                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.EventCalendar)
                    {

                        // EventCalendar, Courses and Programs build the same heading and link
                        // layout and differ only in which recognizer the link gets.
                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = { stackLayout }
                        };

                        // ClassId carries the display text, so a shared handler such as
                        // SeeAllActivityTGR can tell which feature's link was tapped.
                        var seeAllLabel = new MyLabel()
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,

                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 10),
                            Text = "See All " + FeatureItem.DisplayText + " >",
                            ClassId = FeatureItem.DisplayText,
                        };

                        // The link goes after the heading inside allStackLayout, so it appears
                        // below it.
                        seeAllLabel.GestureRecognizers.Add(SeeAllActivityTGR);
                        allStackLayout.Children.Add(seeAllLabel);

                        stkFeature.Children.Add(allStackLayout);

                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Courses)
                    {

                        // Courses: same layout as the event calendar. The link's ClassId is also
                        // the display text.
                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = { stackLayout }
                        };

                        var seeAllLabel = new MyLabel()
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,

                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 10),
                            Text = "See All " + FeatureItem.DisplayText + " >",
                            ClassId = FeatureItem.DisplayText,
                        };

                        // SeeCourseTGR handles this link.
                        seeAllLabel.GestureRecognizers.Add(SeeCourseTGR);
                        allStackLayout.Children.Add(seeAllLabel);

                        stkFeature.Children.Add(allStackLayout);

                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Programs)
                    {

                        // Programs: same layout again. The link is bound to SeeVolunteerTGR.
                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = { stackLayout }
                        };

                        var seeAllLabel = new MyLabel()
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,

                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 10),
                            Text = "See All " + FeatureItem.DisplayText + " >",
                            ClassId = FeatureItem.DisplayText,
                        };

                        // This branch's link is bound to SeeVolunteerTGR, not a programs-specific
                        // recognizer.
                        seeAllLabel.GestureRecognizers.Add(SeeVolunteerTGR);
                        allStackLayout.Children.Add(seeAllLabel);

                        stkFeature.Children.Add(allStackLayout);

                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }
                    else if (FeatureItem.Activitytype == ActivityType.Fixture)
                    {


                        // Fixture is tested without the IsNotNull guard the other branches use.
                        // Its link reads "See <title> >" without "All", and it gets no ClassId.
                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = { stackLayout }
                        };

                        var seeAllLabel = new MyLabel()
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,
                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 10),
                            Text = "See " + FeatureItem.DisplayText + " >",
                        };

                        // SeeFixtireTGR handles this link.
                        seeAllLabel.GestureRecognizers.Add(SeeFixtireTGR);

                        allStackLayout.Children.Add(seeAllLabel);

                        // No divider follows the fixture block, unlike the sibling branches.
                        stkFeature.Children.Add(allStackLayout);

                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Rewards)
                    {

                        // Rewards: the heading goes in its own stack, then a centred block with a
                        // fixed "Your Balance" caption and a statement and redeem link.
                        var rewardView = new StackLayout() { Padding = 0, Spacing = 0 };

                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle, Margin = new Thickness(20, 10, 0, 10) };

                        rewardView.Children.Add(label);


                        // The caption is fixed text in the Nunito-Light font; no balance value is
                        // added in this branch.
                        MyLabel pointlabel = new MyLabel() { Text = "Your Balance", Style = CustomStyles.AppNavMyLabelStyle, TextColor = Color.Black, FontFamily = "Nunito-Light",
                            HorizontalOptions=LayoutOptions.Center,
                            FontSize = CustomFonts.H3 };

                        // The only tappable part of the rewards section; RewardTGR receives the
                        // tap.
                        MyLabel balancLabel = new MyLabel()
                        {
                            Style = CustomStyles.AppNavMyLabelStyle,
                            FontSize = CustomFonts.H3,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 0, 0, 10),
                            Text = "See Statement | Redeem Points >",
                        };


                        balancLabel.GestureRecognizers.Add(RewardTGR);

                        StackLayout balanceLayout = new StackLayout()
                        {
                            Padding = new Thickness(0, 10, 0, 0),
                            Spacing = 0,
                            Children = { balancLabel }
                        };
                        // Centres the caption over the link. balanceLayout's 10 top padding
                        // separates them.
                        StackLayout labelDataLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions= LayoutOptions.Center,
                            Children = { pointlabel, balanceLayout}
                        };

                        // Heading block and balance block are added as two separate children of
                        // stkFeature, followed by the divider.
                        stkFeature.Children.Add(rewardView);
                        stkFeature.Children.Add(labelDataLayout);
                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));

                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.Payment)
                    {
                        // Payment and News only reveal sections that already exist on the page;
                        // nothing is added to stkFeature for them.
                        stkPayment.IsVisible = true;
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.News)
                    {
                        stkNews.IsVisible = true;
                    }
                    else if (MethodExtensions.IsNotNull(FeatureItem) && FeatureItem.Activitytype == ActivityType.MyChallenges)
                    {
                        // A missing challenge list becomes an empty one, so LoadChallengesDetails
                        // always receives a list, even when there are no challenges.
                        if (MethodExtensions.IsNull(responce.ChallengeList))
                        {
                            responce.ChallengeList = new List<PartialChallengeModel>();
                        }
                        // Building for MyChallenges is passed to LoadChallengesDetails with the
                        // response's list and this item.
                        this.LoadChallengesDetails(responce.ChallengeList,FeatureItem);
                    }
                    else
                    {
                        // The fallback for all other types, including Tournaments, Ladders,
                        // Leagues, Leaderboards and the chat-like types: one tappable row per
                        // sub-item, then a "See All" link.
                        foreach (var item in FeatureItem.FeatureSubItemList)
                        {
                            // Lock state is kept as the strings "yes" and "no". It is put into the
                            // row's ClassId through GenerateIdForGrid, so the value must stay in
                            // that form.
                            var CanOpenItem = "no";
                            // For the four paid activity types, a row opens when the community's
                            // upgrade flag is set, or when the item's id, with its collection name
                            // removed, is in that type's free instance ids. Otherwise it stays
                            // locked.
                            switch (FeatureItem.Activitytype)
                            {
                                // Example: with HasUpgradedTournament false and FreeInstanceIds
                                // holding the stripped id of this tournament, only this row opens;
                                // the other tournament rows keep the lock.
                                case ActivityType.Tournaments:
                                    if (responce.HasUpgradedData.HasUpgradedTournament ||
                                        (MethodExtensions.IsNotNull(responce.FeatureListData.TournamentListData.FreeInstanceIds) && responce.FeatureListData.TournamentListData.FreeInstanceIds.Contains(MethodExtensions.StripCollectionName(item.Id))))
                                    {
                                        CanOpenItem = "yes";
                                    }
                                    break;
                                // Ladders use the same rule with the ladder upgrade flag and the
                                // ladder free ids.
                                case ActivityType.Ladders:
                                    if (responce.HasUpgradedData.HasUpgradedLadders ||
                                        (MethodExtensions.IsNotNull(responce.FeatureListData.LadderListData.FreeInstanceIds) && responce.FeatureListData.LadderListData.FreeInstanceIds.Contains(MethodExtensions.StripCollectionName(item.Id))))
                                    {
                                        CanOpenItem = "yes";
                                    }
                                    break;
                                // Leagues use the league upgrade flag and the league free ids.
                                case ActivityType.Leagues:
                                    if (responce.HasUpgradedData.HasUpgradedLeague ||
                                        (MethodExtensions.IsNotNull(responce.FeatureListData.LeaguesListData.FreeInstanceIds) && responce.FeatureListData.LeaguesListData.FreeInstanceIds.Contains(MethodExtensions.StripCollectionName(item.Id))))
                                    {
                                        CanOpenItem = "yes";
                                    }
                                    break;
                                // Leaderboards use the leaderboard upgrade flag and the
                                // leaderboard free ids.
                                case ActivityType.Leaderboards:
                                    if (responce.HasUpgradedData.HasUpgradedLeaderboards ||
                                        (MethodExtensions.IsNotNull(responce.FeatureListData.LeaderboardListData.FreeInstanceIds) && responce.FeatureListData.LeaderboardListData.FreeInstanceIds.Contains(MethodExtensions.StripCollectionName(item.Id))))
                                    {
                                        CanOpenItem = "yes";
                                    }
                                    break;
                            }
                            // Row title in black at size H4, aligned left and centred vertically
                            // in the middle column.
                            var itemLabel = new MyLabel()
                            {
                                TextColor = Color.Black,
                                Text = item.Name,
                                FontSize = CustomFonts.H4,
                                Style = CustomStyles.AppNavMyLabelStyle,
                                HorizontalTextAlignment = TextAlignment.Start,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                VerticalTextAlignment = TextAlignment.Center
                            };

                            StackLayout titleStackLayout = new StackLayout() { Children = { itemLabel }, Padding = 0, Spacing = 0, VerticalOptions = LayoutOptions.CenterAndExpand };
                            // A 10 by 10 chevron at the right edge of each row, tinted black, with
                            // a 10 gap to its left.
                            var arrowImage = new MyImage
                            {
                                Source = "right_arrow.png",
                                Style = CustomStyles.NewSearchButtonStyle,
                                TintColor = Color.Black,
                                HeightRequest = 10,
                                WidthRequest = 10,
                                Margin = new Thickness(10, 0, 0, 0),

                            };

                            // The lock icon shows exactly when the row cannot be opened; the check
                            // below can still clear it.
                            var isIconItemVisible = CanOpenItem == "no" ? true : false;


                            // Types not covered by the switch start as "no". Chat, bunker chat,
                            // sub-organisation, direct message, group chat and custom tab rows are
                            // opened here and their lock is hidden. Any other type keeps the lock.
                            if (CanOpenItem == "no")
                            {
                                if (FeatureItem.Activitytype == ActivityType.Chat ||
                                    FeatureItem.Activitytype == ActivityType.BunkerChat ||
                                    FeatureItem.Activitytype == ActivityType.SubOrganizations ||
                                    FeatureItem.Activitytype == ActivityType.DirectMessage ||
                                    FeatureItem.Activitytype == ActivityType.GroupChat ||
                                    FeatureItem.Activitytype == ActivityType.Customtab)
                                {
                                    CanOpenItem = "yes";
                                    isIconItemVisible = false;
                                }
                            }

                            // The lock's visibility is fixed when it is created here; no later
                            // step changes it.
                            var lock_img = new MyImage
                            {
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HeightRequest = 20,
                                WidthRequest = 20,
                                Aspect = Aspect.AspectFit,
                                Source = CustomImages.LockBlackImgSource,
                                TintColor = Color.Black,
                                IsVisible = isIconItemVisible
                            };


                            // Sub-organisations and custom tabs fill their frame (AspectFill) as a
                            // banner. Other types fit the whole image inside.
                            var img = new Image
                            {


                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,

                                Aspect = FeatureItem.Activitytype == ActivityType.SubOrganizations || FeatureItem.Activitytype == ActivityType.Customtab ? Aspect.AspectFill : Aspect.AspectFit,
                                BackgroundColor = Color.Transparent,
                                HeightRequest = 70,
                                WidthRequest = 70
                            };

                            // A corner radius of 35 on a 70 by 70 frame makes a circle.
                            // Sub-organisations and custom tabs instead get a 70 wide by 50 high
                            // rectangle with 5 radius corners.
                            var imgFrame = new Xamarin.Forms.PancakeView.PancakeView
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                CornerRadius = FeatureItem.Activitytype == ActivityType.SubOrganizations || FeatureItem.Activitytype == ActivityType.Customtab ? 5 : 35,
                                HeightRequest = FeatureItem.Activitytype == ActivityType.SubOrganizations || FeatureItem.Activitytype == ActivityType.Customtab ? 50 : 70,
                                WidthRequest = 70,
                                Padding = 0,
                                Border = new Xamarin.Forms.PancakeView.Border { Color = CustomColors.LightGrayColor, Thickness = 1 },
                                BackgroundColor = Color.White,
                                IsClippedToBounds = true,
                                Content = img,

                            };

                            // Without an image string the frame shows empty with its grey border.
                            // A malformed URL throws in new Uri and is handled by the inner catch.
                            if (MethodExtensions.IsNotNullOrEmpty(item.Image))
                            {
                                img.Source = ImageSource.FromUri(new Uri(item.Image));
                            }

                            // ClassId holds the id produced by GenerateIdForGrid from the lock
                            // state, the item and its favourite flag. StyleId holds the activity
                            // type name, so the shared FeatureItemTGR can tell which row and which
                            // kind of item was tapped.
                            var grdItem = new Grid
                            {
                                Padding = new Thickness(10, 5, 10, 5),
                                ColumnSpacing = 10,
                                BackgroundColor = Color.White,
                                ClassId = GenerateIdForGrid(CanOpenItem, item, item.IsFavourite),
                                StyleId = FeatureItem.Activitytype.ToString(),
                            };
                            // Five columns: favourite star, image, title (star width takes the
                            // remaining space), lock and arrow. The auto columns shrink to fit
                            // their content.
                            grdItem.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                            grdItem.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                            grdItem.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grdItem.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                            grdItem.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                            grdItem.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });



                            // Group chat rows get no favourite star. Column 0 is then empty and,
                            // being auto, takes no width.
                            if (FeatureItem.Activitytype != ActivityType.GroupChat)
                            {
                                var favSubview = new Views.Community.SubView.FavoriteSubView();
                                var inputModel = new ManuallyFavoriteInput() { CommunityId = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId), ActivityId = item.Id, UserName = Settings.UserName, ActivityType = FeatureItem.Activitytype, IsFav = item.IsFavourite };

                                favSubview.LoadData(inputModel);

                                // When the user toggles the star, the ClassId is rebuilt with the
                                // new favourite value, so later taps read the current state and
                                // not the value from load time.
                                favSubview.FavChanged += (object sender, bool e) =>
                                {
                                    grdItem.ClassId = GenerateIdForGrid(CanOpenItem, item, e);
                                };

                                grdItem.Children.Add(favSubview, 0, 0);
                            }


                            // Every row fills columns 1 to 4 in the single row 0, whether or not a
                            // star was added.
                            grdItem.Children.Add(imgFrame, 1, 0);
                            grdItem.Children.Add(titleStackLayout, 2, 0);
                            grdItem.Children.Add(lock_img, 3, 0);
                            grdItem.Children.Add(arrowImage, 4, 0);

                            // The same FeatureItemTGR instance is shared by all rows, and the
                            // row's ClassId and StyleId tell them apart.
                            grdItem.GestureRecognizers.Add(FeatureItemTGR);
                            // Rows stack in the order of FeatureSubItemList, inside the grid
                            // created near the top of the method.
                            grid.Children.Add(grdItem);


                        }
                        // StyleId carries the activity type name so that the shared SeeMoreTGR
                        // knows which list to open, e.g. "Leagues" for the league section.
                        var seeMoreLabel = new MyLabel()
                        {
                            Style = CustomStyles.AppNavMyLabelStyle,
                            HorizontalOptions = LayoutOptions.Center,
                            FontSize = CustomFonts.H3,
                            Text = "See All " + FeatureItem.DisplayText + " >",
                            Margin = new Thickness(0, 10, 0, 10),
                            StyleId = FeatureItem.Activitytype.ToString()
                        };

                        seeMoreLabel.GestureRecognizers.Add(SeeMoreTGR);

                        MyLabel label = new MyLabel() { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                        StackLayout stackLayout = new StackLayout() { Children = { label }, Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };

                        // Heading, rows and link are grouped so that the section sits above a
                        // single divider.
                        StackLayout allStackLayout = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children = {
                                stackLayout,
                                 grid,
                                 seeMoreLabel
                                    }
                        };


                        stkFeature.Children.Add(allStackLayout);
                        stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
                    }



                }
                catch (Exception exc)
                {
                    // Reports the build failure. Execution then continues to ClosePopup, so the
                    // popup closes even when a section is only partly built.
                    ExceptionHelper.CommanException(exc);

                }
                // Closes the popup after both a successful build and a handled failure.
                ClosePopup();
            }
            catch (Exception ex)
            {
                // Runs only if the inner catch or the first ClosePopup threw. The popup is closed
                // again before that error is reported.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
        }

		#endregion
	}
}
