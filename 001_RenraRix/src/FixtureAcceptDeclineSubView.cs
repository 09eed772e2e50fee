/*
 * Shows a popup for one fixture's change request and lets the user accept or decline the proposed
 * new date and time. The constructor takes the `FixtureListItem` and wires the close, Accept and
 * Decline handlers. It then builds the layout from the controls set up in the fields and fills
 * their text from the item. If anything throws while building, the popup closes. Each button
 * handler copies selected fields from the stored item, `Settings` and the message editor into a
 * new `FixtureListItem` and wraps it in a `FixtureListItemObj`. While the matching `TeamServices`
 * call runs, the handler shows a loading popup. On a "success" reply it sets
 * `MethodExtensions.RefreshFixtureList` and shows a confirmation alert.
 */
using System;

using RenraRix.Helpers;
using RenraRix.Common;
using System.Linq;
using RenraRix.ViewModels;
using Xamarin.Forms;
using RenraRix.Views;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    /// <summary>
    /// The view keeps no reference to the page hosting it. Every close or loading call finds that
    /// page again through `Application.Current.MainPage` at the time of the call.
    /// </summary>
    public class FixtureAcceptDeclineSubView : ContentView
    {
        /// <summary>
        /// One loading view is reused for both service calls. It is pushed with `ShowPopup` just
        /// before the await and removed with `ClosePopup` right after it.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Set once by the constructor and read again by both button handlers. Those handlers
        /// dereference `MyTeam` and `ChangeRequest` with no null check. If either is null, the
        /// handler throws before the loading view is shown, and its catch closes the current page's
        /// popup.
        /// </summary>
        private FixtureListItem item { get; set; }
        // Header Elements
        MyLabel lblHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Fixture Change Request", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = CustomColors.IXVODEXDarkGrayV3 };
        MyLabel lblCurrentFixtureHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Current fixture detail", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, Margin = new Thickness(20, 10, 20, 10), TextColor = CustomColors.IXVODEXDarkGrayV3 };
        MyLabel lblUpdateFixtureHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Requested fixture detail", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, Margin = new Thickness(20, 10, 20, 0), TextColor = CustomColors.IXVODEXDarkGrayV3 };
        /// <summary>
        /// Starts as "vs. ". The constructor appends the opponent's name, chosen by which
        /// participant is home. If there is no home id, the text stays "vs. ".
        /// </summary>
        MyLabel lblAwayTeamName = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "vs. ", TextColor = CustomColors.IXVODEXDarkGrayV3, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.H7 };
        /// <summary>
        /// The constructor appends the requesting team's name. If the item has no change request or
        /// no team name, the label still shows the bare prefix ending in "by ".
        /// </summary>
        MyLabel lblRequestedTeamName = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "New date/time requested by ", TextColor = CustomColors.IXVODEXDarkGrayV3, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.H7, Margin = new Thickness(20, 0, 0, 10) };
        /// <summary>
        /// Has no initial text. It only gets text, and is only placed in the detail grid, when the
        /// change request carries a message.
        /// </summary>
        MyLabel lblRequestedTeamMessageName = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, TextColor = CustomColors.IXVODEXDarkGrayV3, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.H7 };
        StackLayout slHeaderLabel = new StackLayout { Padding = 5, Spacing = 3, HorizontalOptions = LayoutOptions.FillAndExpand };
        StackLayout headerSL = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };

        /// <summary>
        /// Tapping this icon goes through `closeTGR` to `CloseTGR_Tapped`, the same close path used
        /// when the constructor fails.
        /// </summary>
        MyImage closeImage = new MyImage { Source = "blackcancel.png", TintColor = CustomColors.GrayLabelColor, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, HeightRequest = 25, MinimumHeightRequest = 25, Margin = 5 };

        /// <summary>
        /// Two equal star columns, so Accept and Decline each take half of the width left after
        /// padding and spacing.
        /// </summary>
        Grid gridButton = new Grid { Padding = new Thickness(10, 0, 10, 0), ColumnSpacing = 10, ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } } };        
        Button btnAccept = new Button { Text = "Accept", Style = CustomStyles.SaveButtonStyle, TextColor = Color.White, BackgroundColor = CustomColors.IXVODEXDarkBlueV2, BorderColor = CustomColors.IXVODEXDarkBlueV2, HeightRequest = CustomStyles.SaveButtonHeight + 10, MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10, FontSize = CustomFonts.H2, Margin = new Thickness(10, 0, 0, 10),FontFamily = "Nunito-SemiBold", CornerRadius = 10 };
        Button btnReject = new Button { Text = "Decline", Style = CustomStyles.SaveButtonStyle, TextColor = Color.White, BackgroundColor = CustomColors.IXVODEXDarkRed, BorderColor = CustomColors.IXVODEXDarkRed, HeightRequest = CustomStyles.SaveButtonHeight + 10, MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10, FontSize = CustomFonts.H2, Margin = new Thickness(0, 0, 10, 10),FontFamily = "Nunito-SemiBold", CornerRadius = 10 };

        //Match Participant Elements
        CircleImage HomeTeamImage = new CircleImage { Style = CustomStyles.SliderUserImageStyle, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor = CustomColors.LightGrayColor, BorderThickness = 1, HeightRequest = 50, WidthRequest = 50, Margin = 0, Aspect = Aspect.AspectFit };
        StackLayout HomeTeamImgStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
        CircleImage AwayTeamImage = new CircleImage { Style = CustomStyles.SliderUserImageStyle, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor = CustomColors.LightGrayColor, BorderThickness = 1, HeightRequest = 50, WidthRequest = 50, Margin = 0, Aspect = Aspect.AspectFit };
        StackLayout AwayTeamImgStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
        AbsoluteLayout homeTeamPeakLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = 55, MinimumWidthRequest = 55 };
        AbsoluteLayout awayTeamPeakLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = 55, MinimumWidthRequest = 55 };
        // Match Time Element
        MyLabel dateLabel = new MyLabel { Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
        MyLabel lblVS = new MyLabel { Text = "VS", Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
        /// <summary>
        /// Star, Auto and Star columns: the two team blocks share the free width equally and "VS"
        /// takes its natural width between them. The second Auto row holds the date label, which
        /// spans all three columns.
        /// </summary>
        Grid participantsStack = new Grid {
            ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
            RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, Margin = new Thickness(20,0,20,0),
        };

        // Fixture Details
        Grid gridFixtureLocationDetail = new Grid { Padding = 0, RowSpacing = 10, ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Absolute) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Absolute) }, new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Absolute) }, new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Absolute) }, new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Absolute) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, }, VerticalOptions = LayoutOptions.Start };
        /// <summary>
        /// In the detail grid, headers go in column 1 and their framed values in column 5. Columns
        /// 2 to 4 have zero width, so column 5 starts right after the header column and, at two
        /// stars against one, takes twice its share of the free width.
        /// </summary>
        MyLabel lblFixtureDateHeader = new MyLabel { Text = "Requested Date", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        MyLabel lblFixtureTimeHeader = new MyLabel { Text = "Requested Time", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        MyLabel lblFixtureLocationHeader = new MyLabel { Text = "Match Location", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        MyLabel lblFixtureDate = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        MyLabel lblFixtureTime = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        MyLabel lblFixtureLocation = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        /// <summary>
        /// Each frame wraps one value label, assigned as its content in the constructor, giving the
        /// value a rounded grey box.
        /// </summary>
        CustomFrameBorder frmFixtureDate = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin=0, IsClippedToBounds = true};
        CustomFrameBorder frmFixtureTime = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin = 0, IsClippedToBounds = true };
        CustomFrameBorder frmFixtureLocation = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin = 0, IsClippedToBounds = true };
        // Message for Team
        MyEditor Message_Entry = new MyEditor { Style = CustomStyles.MyEditorStyle, Placeholder = CustomStrings.ManageFixtureMessage_Notes_Label };


        // Event Handler
        TapGestureRecognizer closeTGR = new TapGestureRecognizer();
        /// <summary>
        /// If `item` is null, the first property read throws. The catch at the end then closes the
        /// popup instead of showing an empty form.
        /// </summary>
        public FixtureAcceptDeclineSubView(FixtureListItem item)
        {
            // Any failure while building the view closes the popup instead of showing a half-built
            // form. The close goes through the same path as the close button.
            try
            {
                // Kept for `BtnAccept_Clicked` and `BtnReject_Clicked`, which build their requests
                // from it long after construction.
                this.item = item;
                closeTGR.Tapped += CloseTGR_Tapped;
                btnAccept.Clicked += BtnAccept_Clicked;
                btnReject.Clicked += BtnReject_Clicked;

                closeImage.GestureRecognizers.Add(closeTGR);

                // The header is a horizontal row: the title and opponent label stacked on the
                // left, and the close icon pushed to the right by its End alignment.
                slHeaderLabel.Children.Add(lblHeader);
                slHeaderLabel.Children.Add(lblAwayTeamName);
                headerSL.Children.Add(slHeaderLabel);
                headerSL.Children.Add(closeImage);

                // Accept goes in column 0 and Decline in column 1 of the single button row.
                gridButton.Children.Add(btnAccept, 0, 0);
                gridButton.Children.Add(btnReject, 1, 0);
                frmFixtureDate.Content = lblFixtureDate;
                frmFixtureTime.Content = lblFixtureTime;
                frmFixtureLocation.Content = lblFixtureLocation;

                // Display Match Participant Elements
                // FOR HOME TEAM
                #region FOR HOME TEAM
                // PARTICIPANTS
                if (item.ParticipantOneId == item.HomeParticipantId && item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    // ParticipantOne is the home side here, so the opponent is ParticipantTwo. For
                    // example, home id "A" with ParticipantOneId "A" gives "vs. " plus
                    // ParticipantTwo. The emptiness check stops two null ids from counting as a
                    // match.
                    lblAwayTeamName.Text += item.ParticipantTwo;

                }
                else if (item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    // A home id exists but is not ParticipantOne, so ParticipantOne is taken as
                    // the opponent. This holds even when ParticipantTwoId does not match the home
                    // id either.
                    lblAwayTeamName.Text += item.ParticipantOne;
                }

                // Single-cell grid holding the home team's name stack. It becomes row 1 under the
                // crest in `homeParticipantLayout`.
                Grid homeParticipant = new Grid { ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, Padding = new Thickness(0, 3, 0, 0), ColumnSpacing = 5, RowSpacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

                // HOME TEAM
                MyImage homeTab = new MyImage { TintColor = CustomColors.GetColorFromString(RenraRix.Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.RoundHomeImageSource, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, HeightRequest = 20, WidthRequest = 20, IsVisible = false };
                // Two Auto rows: the crest with its home badge on top, the name below.
                Grid homeParticipantLayout = new Grid() { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, RowSpacing = 0, Padding = 0, ColumnSpacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                MyLabel homeParticipantName = new MyLabel { Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
                StackLayout homeParticipantNameStack = new StackLayout { Children = { homeParticipantName }, Padding = 0, Spacing = 0, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                homeParticipant.Children.Add(homeParticipantNameStack, 0, 0);

                // The crest stack gets proportional bounds (0, 0, 1, 1) with all flags
                // proportional, so it fills the whole 55-wide absolute layout.
                HomeTeamImgStack.Children.Add(HomeTeamImage);
                AwayTeamImgStack.Children.Add(AwayTeamImage);
                AbsoluteLayout.SetLayoutFlags(HomeTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(HomeTeamImgStack, new Rectangle(0, 0, 1, 1));

                // Proportional position (1, 1) with auto size pins the home badge to the
                // bottom-right corner at its natural size. It is added after the crest, so it
                // draws on top of it.
                AbsoluteLayout.SetLayoutFlags(homeTab, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(homeTab, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                homeTeamPeakLayout.Children.Add(HomeTeamImgStack);
                homeTeamPeakLayout.Children.Add(homeTab);

                // Row 0 holds the crest overlay and row 1 the name grid.
                homeParticipantLayout.Children.Add(homeTeamPeakLayout, 0, 0);
                homeParticipantLayout.Children.Add(homeParticipant, 0, 1);

                #endregion
                // FOR AWAY TEAM
                #region FOR AWAY TEAM

                Grid awayParticipant = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, RowSpacing = 0, ColumnSpacing = 0, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                // For the away side the outer grid is `awayParticipant` and this grid holds only
                // the name. That is the reverse of the home naming, and there is no badge overlay.
                Grid awayParticipantLayout = new Grid() { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, Padding = new Thickness(0, 3, 0, 0), ColumnSpacing = 5, RowSpacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

                MyLabel lblAwayClubName = new MyLabel { Style = CustomStyles.FixtureAwayTeamLabelStyle, TextColor = Color.Black };
                StackLayout awayParticipantClubNameStack = new StackLayout { Children = { lblAwayClubName }, Padding = 0, Spacing = 0, HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                awayParticipantLayout.Children.Add(awayParticipantClubNameStack, 0, 0);

                AbsoluteLayout.SetLayoutFlags(AwayTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(AwayTeamImgStack, new Rectangle(0, 0, 1, 1));

                // The away crest sits in row 0 and its name in row 1, matching the home block's
                // shape.
                awayTeamPeakLayout.Children.Add(AwayTeamImgStack);
                awayParticipant.Children.Add(awayTeamPeakLayout, 0, 0);
                awayParticipant.Children.Add(awayParticipantLayout, 0, 1);

                #endregion

                // MatchParticipants timing
                StackLayout MatchTimeStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = 0, Spacing = 0, HeightRequest = 50, MinimumHeightRequest = 50 };
                MatchTimeStack.Children.Add(dateLabel);

                // ParticipantOne goes in the left (home) column when it is the home side or when
                // no home id is known. If a home id is set but matches neither participant,
                // neither branch runs and both names stay blank.
                if (item.ParticipantOneId == item.HomeParticipantId || item.HomeParticipantId.IsNullOrEmpty())
                {
                    homeParticipantName.Text = item.ParticipantOne;
                    lblAwayClubName.Text = item.ParticipantTwo;
                    if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                    {
                        // `new Uri` throws for a relative or malformed URL. That exception reaches
                        // the constructor's outer catch and closes the popup.
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                    }
                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                    {
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                    }
                }
                else if (item.ParticipantTwoId == item.HomeParticipantId)
                {
                    // ParticipantTwo is home, so the names are swapped to keep the home team in
                    // the left column. The two image URLs are also placed in the opposite image
                    // controls.
                    homeParticipantName.Text = item.ParticipantTwo;
                    lblAwayClubName.Text = item.ParticipantOne;
                    if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                    {
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                    }
                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                    {
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                    }
                }

                // The home badge is shown whenever a home id exists, the same condition that
                // decides the opponent text above.
                homeTab.IsVisible = item.HomeParticipantId.IsNotNullOrEmpty();

                // Builds "weekday, `ConvertDateFormat` output, month name and year" from the three
                // format calls. Without `PlayedOn` the label gets no date part.
                if (item.PlayedOn.HasValue)
                {
                    dateLabel.Text = String.Format("{0} {1} {2}", item.PlayedOn.Value.ToString("dddd"), item.PlayedOn.Value.ConvertDateFormat(true), item.PlayedOn.Value.ToString("MMMM yyyy"));
                }
                // Time formatting has its own catch so a bad time string cannot discard the date
                // already built. "00:00" counts as no time. Otherwise "19:30" becomes "19:30:00"
                // before `ConvertTimeFormat` and goes on a new line.
                try
                {
                    if (item.Time != "00:00" && !String.IsNullOrEmpty(item.Time))
                        dateLabel.Text += "\n" + ((item.Time + ":00").ConvertTimeFormat());
                }
                catch { }

                // Without a change request the requested date, time and message stay empty.
                // `RequestedByTeam` itself is not null-checked, so a missing team throws into the
                // outer catch.
                if (item.ChangeRequest.IsNotNull())
                {
                    if (item.ChangeRequest.RequestedByTeam.Name.IsNotNullOrEmpty())
                    {
                        lblRequestedTeamName.Text += item.ChangeRequest.RequestedByTeam.Name;
                    }

                    if (item.ChangeRequest.Message.IsNotNullOrEmpty())
                    {
                        lblRequestedTeamMessageName.Text += item.ChangeRequest.Message;
                    }

                    if (item.ChangeRequest.ProposedDateForMobile.IsNotNullOrEmpty())
                    {
                        // Keeps only the text before the first space, dropping whatever follows
                        // it, such as a time part. A value with no space is kept whole.
                        lblFixtureDate.Text = item.ChangeRequest.ProposedDateForMobile.Split(' ')[0];
                    }

                    if (item.ChangeRequest.ProposedTime.IsNotNullOrEmpty())
                    {
                        // Keeps the first five characters, e.g. "18:45:00" gives "18:45". A string
                        // shorter than five characters throws `ArgumentOutOfRangeException` into
                        // the outer catch, which closes the popup.
                        lblFixtureTime.Text = item.ChangeRequest.ProposedTime.Substring(0, 5);
                    }
                }

                // Row 0 holds home, "VS" and away in columns 0 to 2. Row 1 holds the date label
                // spanning all three.
                participantsStack.Children.Add(homeParticipantLayout, 0, 0);
                participantsStack.Children.Add(lblVS, 1, 0);
                participantsStack.Children.Add(awayParticipant, 2, 0);
                participantsStack.Children.Add(dateLabel, 0, 1);
                Grid.SetColumnSpan(dateLabel, 3);

                // Each pair is placed and then `row` is post-incremented. Date and time take rows
                // 0 and 1, the optional message takes row 2, and the editor lands in row 2 or 3.
                // That stays within the four rows defined.
                var row = 0;
                gridFixtureLocationDetail.Children.Add(lblFixtureDateHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureDate, 5, row++);
                gridFixtureLocationDetail.Children.Add(lblFixtureTimeHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureTime, 5, row++);
                // Check if Message exist then show
                if (lblRequestedTeamMessageName.Text.IsNotNullOrEmpty())
                {
                    // The message spans columns 1 to 5, so it runs under both the header and value
                    // columns.
                    gridFixtureLocationDetail.Children.Add(lblRequestedTeamMessageName, 1, row++);
                    Grid.SetColumnSpan(lblRequestedTeamMessageName, 5);
                }
                // The editor always goes in, on the row after the last filled one. Its text is
                // sent as the reply message by both buttons.
                gridFixtureLocationDetail.Children.Add(Message_Entry, 1, row++);
                Grid.SetColumnSpan(Message_Entry, 5);

                // Top-to-bottom order: header, separator, current fixture, requested heading,
                // requester line, detail grid, separator, buttons.
                StackLayout contentStack = new StackLayout { Padding = 0, Spacing = 5, Children = { headerSL, new ColoredSeparatorView(CustomColors.IXVODEXLightGray,0.5), lblCurrentFixtureHeader, participantsStack, lblUpdateFixtureHeader, lblRequestedTeamName, gridFixtureLocationDetail, new ColoredSeparatorView(CustomColors.IXVODEXLightGray,0.5) { Padding = new Thickness(20, 0, 20, 0) }, gridButton }, BackgroundColor = Color.White };

                // The scroll view lets long content scroll inside the bordered frame. The outer
                // `ContentView` adds 10 horizontal and 20 vertical padding around that frame.
                ScrollView scrollLayout = new ScrollView { Content = contentStack, VerticalOptions = LayoutOptions.FillAndExpand };
                ContentView secondContentView = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(10, 20, 10, 20) };

                // Frame for outside light border
                CustomFrame contentFrame = new CustomFrame { OutlineColor = Color.White, BackgroundColor = Color.Transparent, BorderWidth = 1, BorderColor = CustomColors.IXVODEXDarkGrayV2, CornerRadius = 10, Content = scrollLayout, Radius = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HasShadow = false, Padding = 0 };
                secondContentView.Content = contentFrame;
                Content = secondContentView;

            }
            catch (Exception e)
            {
                // Closes through the same handler as the close icon, so construction failures
                // leave no popup open.
                CloseTGR_Tapped(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Finds the hosting page and asks it to close its popup. The `GetType` check matches only
        /// an exact `NavigationPage`, not a subclass, and then uses its `CurrentPage`. Otherwise
        /// `MainPage` itself is used. Either must be a `CustomContentPage`.
        /// </summary>
        private void CloseTGR_Tapped(object sender, EventArgs e)
        {
            // A failed cast or null page is swallowed, so a close request never throws back into
            // its caller.
            try
            {
                // if nav
                if (Xamarin.Forms.Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)Xamarin.Forms.Application.Current.MainPage).ClosePopup();

                }
            }
            catch (Exception ex)
            {

            }

        }

        // ACCEPT CLICKED
        async void BtnAccept_Clicked(object sender, EventArgs e)
        {
            // Any exception, including a null `item` member or a null service result, ends in
            // `ClosePopup` on the current page.
            try
            {
                TeamServices ts = new TeamServices();
                // Only the team's `Id` and `Name` are copied into the request.
                MyTeam tm = new MyTeam { Id = item.MyTeam.Id, Name = item.MyTeam.Name};
                // The proposed date and time are sent back unchanged, with the editor text as the
                // reply message.
                ChangeRequest cr = new ChangeRequest { ProposedDateForMobile = item.ChangeRequest.ProposedDateForMobile, ProposedTime = item.ChangeRequest.ProposedTime, Message = Message_Entry.Text };


                // `PlayedOnForMobile` uses dd/MM/yyyy with the invariant culture, so the separator
                // is "/" on every device locale. It is an empty string when there is no played
                // date.
                FixtureListItem request = new FixtureListItem { UserName = Settings.UserName, MatchId = item.MatchId, ActivityType = item.ActivityType,ActivityId=item.ActivityId, MyTeam = tm, ChangeRequest = cr, MessageText = Message_Entry.Text, FirstName = Settings.FirstName, ParticipantOne = item.ParticipantOne, ParticipantTwo = item.ParticipantTwo, Time = item.Time, PlayedOnForMobile = item.PlayedOn == null ? "" : item.PlayedOn.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) };

                // The stored community id is preferred over the item's. Only the text after the
                // first "/" is kept: "abc/123" gives "123". With no "/", `IndexOf` returns -1, the
                // start index becomes 0 and the whole string is kept.
                if (string.IsNullOrEmpty(Settings.CurrentCommunityId))
                {
                    request.CommunityId = item.CommunityId;
                }
                else
                {
                    request.CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                }
                // A null or empty community name is sent as "" rather than null.
                if (string.IsNullOrEmpty(Settings.CurrentCommunityName))
                {
                    request.CurrentCommunityName = "";
                }
                else
                {
                    request.CurrentCommunityName = Settings.CurrentCommunityName;
                }
                // Passed through unchanged from the displayed item.
                request.SendChangeRequestTo = item.SendChangeRequestTo;
                // The service takes the request wrapped in a `FixtureListItemObj`.
                FixtureListItemObj r = new FixtureListItemObj { FixtureListItem = request };

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                // The loading view stays up until the awaited call returns. Here the code casts
                // `MainPage` to `NavigationPage` directly, unlike the close handler.
                string result = await ts.AcceptChangeRequest(r);
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // `ToLower` makes the comparison case-insensitive, so "Success" also matches. A
                // null result throws into the catch below.
                if (result.ToLower().Equals("success"))
                {
                    // The flag is only set here. Any list reload depends on code that reads
                    // `MethodExtensions.RefreshFixtureList`.
                    MethodExtensions.RefreshFixtureList = true;
                    await Application.Current.MainPage.DisplayAlert("Information", "Your acceptance of the change request was submitted and the fixture date/time was changed", "OK");
                }
                else
                {
                    // if not success then show error message
                    await MethodExtensions.ErrorMessage(null);
                }
                // The editor is cleared after either outcome, but not when an exception jumps to
                // the catch.
                Message_Entry.Text = null;
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }
        /// <summary>
        /// Differs from Accept in three ways: `CommunityId` always comes from the item,
        /// `CurrentCommunityName` is copied from `Settings` without the empty-string substitution,
        /// and the editor is not cleared afterwards.
        /// </summary>
        async void BtnReject_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A new service instance is created for each click.
                TeamServices ts = new TeamServices();
                // Only the team's `Id` and `Name` are copied, as in Accept.
                MyTeam tm = new MyTeam { Id = item.MyTeam.Id, Name = item.MyTeam.Name };
                ChangeRequest cr = new ChangeRequest { ProposedDateForMobile = item.ChangeRequest.ProposedDateForMobile, ProposedTime = item.ChangeRequest.ProposedTime, Message = Message_Entry.Text };

                FixtureListItem request = new FixtureListItem { CommunityId = item.CommunityId, UserName = Settings.UserName, MatchId = item.MatchId, ActivityType = item.ActivityType,ActivityId=item.ActivityId, MyTeam = tm, ChangeRequest = cr, MessageText = Message_Entry.Text, FirstName = Settings.FirstName, CurrentCommunityName = Settings.CurrentCommunityName, ParticipantOne = item.ParticipantOne, ParticipantTwo = item.ParticipantTwo, Time = item.Time, PlayedOnForMobile = item.PlayedOn == null ? "" : item.PlayedOn.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) };
                // Passed through unchanged, as in Accept.
                request.SendChangeRequestTo = item.SendChangeRequestTo;
                FixtureListItemObj r = new FixtureListItemObj { FixtureListItem = request };

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                // Same loading-popup pattern as Accept: show before the await, close right after
                // it.
                string result = await ts.RejectChangeRequest(r);
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // Same case-insensitive "success" check as Accept. Any other reply shows the
                // generic error message.
                if (result.ToLower().Equals("success"))
                {
                    // Set on success so code reading the flag can reload the fixture list.
                    MethodExtensions.RefreshFixtureList = true;
                    await Application.Current.MainPage.DisplayAlert("Information", "Your rejection of the change request was submitted", "OK");
                }
                else
                {
                    // if not success then show error message
                    await MethodExtensions.ErrorMessage(null);
                }

            }
            catch(Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }
    }
}
