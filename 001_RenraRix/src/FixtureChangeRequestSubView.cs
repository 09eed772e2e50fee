/*
 * Builds a popup form in code for asking that a fixture's date or time be changed, and sends that
 * request through TeamServices. The constructor wires the event handlers and then calls DrawView,
 * which fills the controls from the FixtureListItem passed in: team names and badges in home-first
 * order, the current date and time, the venue if there is one, and the list of recipients. The
 * view is hosted as a popup of the current CustomContentPage. Each picker event closes that popup
 * and shows this same instance again, so the message text and the chosen values stay in its
 * fields. BtnSend_Clicked checks the date and time, copies them with several fields of the
 * original item into a new FixtureListItem, and calls RaiseNewRequest or SaveChangeRequest
 * depending on isNewRequest, showing a loading popup during the call.
 */
using System;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using System.Collections.Generic;
using FFImageLoading.Forms;
using RenraRix.Common;
using System.Linq;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Prism.Navigation;
using Xamarin.CommunityToolkit.UI.Views;

namespace RenraRix
{
    /// <summary>
    /// A ContentView rather than a page; its own handlers close the current popup and re-show it
    /// with ShowPopup(this, 0, 0, true).
    /// </summary>
    public class FixtureChangeRequestSubView : ContentView
    {
        /// <summary>
        /// Field initializers run before this body, so every control and recognizer already exists
        /// when the handlers are attached. isNewRequest is only read in BtnSend_Clicked, where true
        /// calls RaiseNewRequest and false calls SaveChangeRequest.
        /// </summary>
        public FixtureChangeRequestSubView(FixtureListItem item, bool isNewRequest)
        {
            try
            {
                this.item = item;
                this.isNewRequest = isNewRequest;
                closeTGR.Tapped += CloseTGR_Tapped;
                tgrDate.Tapped += TgrDate_Tapped;
                tgrTime.Tapped += TgrTime_Tapped;
                btnSend.Clicked += BtnSend_Clicked;
                SenderList.PickerClosed += SenderList_PickerClosed;
                SenderList.ItemSelected += SenderList_ItemSelected;
                Date_Entry.PopupClosed += Date_Entry_PopupClosed;
                // The time picker's PopupClosed shares the date handler because both only need the
                // form shown again.
                Time_Entry.PopupClosed += Date_Entry_PopupClosed;
                Time_Entry.TimeChanged += Time_Entry_TimeChanged;
                Date_Entry.DateChanged += Date_Entry_DateChanged;
                // DrawView runs after the subscriptions and has its own catch, so the catch below
                // only sees failures in the wiring above.
                DrawView();
            }
            catch (Exception ex)
            {
                // If the view cannot be built, the popup is closed rather than left half drawn.
                CloseTGR_Tapped(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// One loading view is reused: BtnSend_Clicked shows it before the service call and closes
        /// it once the result or an exception arrives.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");

        #region UI Views
        private MyLabel lblHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Fixture Change Request", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = CustomColors.IXVODEXDarkGrayV3 };
        private MyLabel lblCurrentFixtureHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Current fixture detail", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = CustomColors.IXVODEXDarkGrayV3, Margin = new Thickness(20,10,20,10) };
        private MyLabel lblUpdateFixtureHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Update fixture request", FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = CustomColors.IXVODEXDarkGrayV3, Margin = new Thickness(20,10,20,10) };
        /// <summary>
        /// Starts as "vs. "; DrawView appends the opponent's name once and leaves it as "vs. " when
        /// HomeParticipantId is empty.
        /// </summary>
        private MyLabel lblAwayTeamName = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "vs. ", HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.H7, TextColor = CustomColors.IXVODEXDarkGrayV3 };
        private StackLayout slHeaderLabel = new StackLayout { Padding = 5, Spacing = 3, HorizontalOptions = LayoutOptions.FillAndExpand };
        StackLayout headerSL = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
        /// <summary>
        /// Tapping this image closes the popup through closeTGR, which DrawView attaches.
        /// </summary>
        private MyImage closeImage = new MyImage { Source = "blackcancel.png", TintColor = CustomColors.GrayLabelColor, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End, HeightRequest = 25, MinimumHeightRequest = 25, Margin = 5 };

        private Grid gridButton = new Grid { Padding = new Thickness(10, 0, 20, 0), ColumnSpacing = 10, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } } };
        private Button btnSend = new Button { Text = "Send Fixture Change Request", Style = CustomStyles.SaveButtonStyle, TextColor = Color.White, BackgroundColor = CustomColors.IXVODEXDarkBlueV2, BorderColor = CustomColors.IXVODEXDarkBlueV2, HeightRequest = CustomStyles.SaveButtonHeight + 10, MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10, FontSize = CustomFonts.H2, Margin = new Thickness(10,0,10,10), FontFamily = "Nunito-SemiBold", CornerRadius = 10};
        private MyLabel selectedPlayerCountLabel = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, FontSize = CustomFonts.H2, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center };
        private StackLayout saveButtonSL = new StackLayout { Padding = new Thickness(10, 0, 10, 10), Spacing = 5 };

        /// <summary>
        /// HomeTeamImage sits in the left column and AwayTeamImage in the right; which item badge
        /// each gets depends on which participant is home.
        /// </summary>
        private CircleImage HomeTeamImage = new CircleImage { Style = CustomStyles.SliderUserImageStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor = CustomColors.LightGrayColor, BorderThickness = 1, HeightRequest = 50, WidthRequest = 50, Margin = 0, BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit };
        private StackLayout HomeTeamImgStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
        private CircleImage AwayTeamImage = new CircleImage { Style = CustomStyles.SliderUserImageStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor = CustomColors.LightGrayColor, BorderThickness = 1, HeightRequest = 50, WidthRequest = 50, Margin = 0, BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit };
        private StackLayout AwayTeamImgStack = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
        private AbsoluteLayout homeTeamPeakLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = 55, MinimumWidthRequest = 55 };
        private AbsoluteLayout awayTeamPeakLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = 55, MinimumWidthRequest = 55 };
        private MyLabel dateLabel = new MyLabel { Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
        private MyLabel lblVS = new MyLabel { Text = "VS", Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
        /// <summary>
        /// Three columns, star, auto, star, give the left team, "VS" and the right team; the second
        /// row holds dateLabel across all three.
        /// </summary>
        private Grid participantsStack = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1,GridUnitType.Auto) }, new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } }, Margin = new Thickness(20,0,20,0) };
        /// <summary>
        /// Column 0 is a 20-unit left margin, column 1 holds the headers, columns 2 to 4 have zero
        /// width, column 5 takes twice the header width for the value frames and column 6 is a
        /// 10-unit right margin. The four auto rows fit date, time, message and recipient; DrawView
        /// adds a fifth row when a venue is shown.
        /// </summary>
        private Grid gridFixtureLocationDetail = new Grid { Padding = 0, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(20,GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(0,GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(0,GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(0,GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(2,GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } }, VerticalOptions = LayoutOptions.Start, RowSpacing = 10 };
        private MyLabel lblFixtureDateHeader = new MyLabel { Text = "Date", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        private MyLabel lblFixtureTimeHeader = new MyLabel { Text = "Start Time", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        private MyLabel lblFixtureLocationHeader = new MyLabel { Text = "Match Location", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
        private MyLabel lblFixtureDate = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        private MyLabel lblFixtureTime = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        private MyLabel lblFixtureLocation = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
        private CustomFrameBorder frmFixtureDate = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin = 0, IsClippedToBounds = true };
        private CustomFrameBorder frmFixtureTime = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin = 0, IsClippedToBounds = true };
        private CustomFrameBorder frmFixtureLocation = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.IXVODEXLightGrayV3, BackgroundColor = CustomColors.IXVODEXLightGrayV3, Margin = 0, IsClippedToBounds = true };
        private MyEntry entMessage = new MyEntry { Placeholder = "Add message", PlaceholderColor = Color.Black, Style = CustomStyles.MyEntryStyle };
        private CustomDatePicker Date_Entry = new CustomDatePicker("Date",false,"dd/MM/yyyy", "-");
        private CustomTimePicker Time_Entry = new CustomTimePicker("Time");
        private CustomListPicker SenderList = new CustomListPicker("Send change to");
        #endregion

        #region Properties

        /// <summary>
        /// The fixture being changed. It is read while drawing and when sending, but never
        /// modified; the request is built as a new object.
        /// </summary>
        FixtureListItem item { get; set; }
        bool isNewRequest;
        #endregion

        #region Tap Gesture
        /// <summary>
        /// Each recognizer is attached to its target in DrawView, and its Tapped handler is
        /// subscribed in the constructor.
        /// </summary>
        TapGestureRecognizer closeTGR = new TapGestureRecognizer();
        TapGestureRecognizer tgrDate = new TapGestureRecognizer();
        TapGestureRecognizer tgrTime = new TapGestureRecognizer();
        #endregion

        #region Draw View    
        /// <summary>
        /// Meant to run once from the constructor. A second call would append the opponent to
        /// lblAwayTeamName again and add the same field controls to their parents again.
        /// </summary>
        void DrawView()
        {
            try
            {
                closeImage.GestureRecognizers.Add(closeTGR);
                frmFixtureDate.GestureRecognizers.Add(tgrDate);
                frmFixtureTime.GestureRecognizers.Add(tgrTime);
                slHeaderLabel.Children.Add(lblHeader);
                slHeaderLabel.Children.Add(lblAwayTeamName);
                headerSL.Children.Add(slHeaderLabel);
                headerSL.Children.Add(closeImage);
                saveButtonSL.Children.Add(selectedPlayerCountLabel);
                saveButtonSL.Children.Add(btnSend);
                frmFixtureDate.Content = lblFixtureDate;
                frmFixtureTime.Content = lblFixtureTime;
                frmFixtureLocation.Content = lblFixtureLocation;
                //participants Layout


                if (item.ParticipantOneId == item.HomeParticipantId && item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    lblAwayTeamName.Text += item.ParticipantTwo;
                }
                else if (item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    lblAwayTeamName.Text += item.ParticipantOne;
                }


                // A one-cell grid that holds the left-hand name label under the left badge, inside
                // HomeTeamInner.
                Grid participants = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } },
                    Padding = new Thickness(0, 3, 0, 0),
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // A marker for the home side, kept hidden until HomeParticipantId is known to be
                // set.
                MyImage mytick = new MyImage
                {
                    TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    Source = CustomImages.RoundHomeImageSource,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    IsVisible = false
                };

                Grid HomeTeamInner = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } },
                    RowSpacing = 0,
                    Padding = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid AwayTeamInner = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }, new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } },
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                Grid HomeTeamInfoInner = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) } },
                    Padding = new Thickness(0, 3, 0, 0),
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // messageTextAwayTeamLabel ends up in the left column (participants, then
                // HomeTeamInner) and messageTextHomeTeamLabel in the right one (HomeTeamInfoInner,
                // then AwayTeamInner); the branch below decides which participant's name each
                // gets.
                MyLabel messageTextAwayTeamLabel = new MyLabel { Style = CustomStyles.FixtureBoldLabelStyle, TextColor = Color.Black };
                StackLayout messageAwayTeamLayout = new StackLayout { Padding = 0, Spacing = 0, Children = { messageTextAwayTeamLabel }, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                participants.Children.Add(messageAwayTeamLayout, 0, 0);
                MyLabel messageTextHomeTeamLabel = new MyLabel { Style = CustomStyles.FixtureAwayTeamLabelStyle, TextColor = Color.Black };
                StackLayout messageHomeTeamLayout = new StackLayout { Padding = 0, Spacing = 0, Children = { messageTextHomeTeamLabel }, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                HomeTeamInfoInner.Children.Add(messageHomeTeamLayout, 0, 0);
                HomeTeamImgStack.Children.Add(HomeTeamImage);
                AwayTeamImgStack.Children.Add(AwayTeamImage);
                // AbsoluteLayoutFlags.All with bounds (0, 0, 1, 1) makes the image stack fill the
                // 55-wide peak layout.
                AbsoluteLayout.SetLayoutFlags(HomeTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(HomeTeamImgStack, new Rectangle(0, 0, 1, 1));
                // PositionProportional with position (1, 1) and auto size pins the tick to the
                // bottom-right corner of the left badge.
                AbsoluteLayout.SetLayoutFlags(mytick, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(mytick, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                homeTeamPeakLayout.Children.Add(HomeTeamImgStack);
                homeTeamPeakLayout.Children.Add(mytick);
                HomeTeamInner.Children.Add(homeTeamPeakLayout, 0, 0);
                HomeTeamInner.Children.Add(participants, 0, 1);

                AbsoluteLayout.SetLayoutFlags(AwayTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(AwayTeamImgStack, new Rectangle(0, 0, 1, 1));
                awayTeamPeakLayout.Children.Add(AwayTeamImgStack);
                AwayTeamInner.Children.Add(awayTeamPeakLayout, 0, 0);
                AwayTeamInner.Children.Add(HomeTeamInfoInner, 0, 1);

                StackLayout dateLabelWrapper = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = 0, Spacing = 0, HeightRequest = 50, MinimumHeightRequest = 50, Children = { dateLabel } };
                // Two cases set names and badges. If ParticipantOne is home, or the home id is
                // empty, the order stays ParticipantOne left and ParticipantTwo right. If
                // ParticipantTwo is home, the sides swap. If a home id is set but matches neither
                // participant, no names or badges are set, yet the tick is still shown.
                if (item.ParticipantOneId == item.HomeParticipantId || item.HomeParticipantId.IsNullOrEmpty())
                {
                    messageTextAwayTeamLabel.Text = item.ParticipantOne;
                    messageTextHomeTeamLabel.Text = item.ParticipantTwo;
                    // new Uri throws UriFormatException on a malformed or relative string; that
                    // ends the whole drawing and the catch at the end closes the popup.
                    if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));

                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                }
                else if (item.ParticipantTwoId == item.HomeParticipantId)
                {
                    messageTextAwayTeamLabel.Text = item.ParticipantTwo;
                    messageTextHomeTeamLabel.Text = item.ParticipantOne;
                    // With the sides swapped, item.HomeTeamImage, the badge of participant one
                    // (HomeTeamID), goes to the control named AwayTeamImage. That control sits in
                    // the right column, beside ParticipantOne's name.
                    if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));

                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                }

                // The tick is always on the left badge, which in both branches above shows the
                // home side when a home id exists.
                mytick.IsVisible = item.HomeParticipantId.IsNotNullOrEmpty();
                // Only the labels get PlayedOn; Date_Entry is not set from it, unlike Time_Entry,
                // which is given item.Time below. With no PlayedOn, both date labels stay blank.
                if (item.PlayedOn.HasValue)
                {
                    // Gives the weekday name, the ConvertDateFormat text and then the month name
                    // with the year.
                    dateLabel.Text = $"{item.PlayedOn.Value.ToString("dddd")} {item.PlayedOn.Value.ConvertDateFormat(true)} {item.PlayedOn.Value.ToString("MMMM yyyy")}";
                    // Without a culture argument, the "/" in the format becomes the current
                    // culture's date separator. ProposedDateForMobile in BtnSend_Clicked uses the
                    // invariant culture instead.
                    lblFixtureDate.Text = item.PlayedOn.Value.ToString("dd/MM/yyyy");
                }
                // The inner catch keeps a badly formed time from aborting the rest of the drawing.
                try
                {
                    // "00:00" is treated as no time set. For "19:45", dateLabel gains a new line
                    // with "19:45:00".ConvertTimeFormat(), the label shows "19:45" and the picker
                    // gets TimeSpan(19, 45, 0).
                    if (item.Time != "00:00" && !item.Time.IsNullOrEmpty())
                    {
                        dateLabel.Text += "\n" + ($"{item.Time}:00".ConvertTimeFormat());
                        lblFixtureTime.Text = item.Time;
                        // A missing colon or a non-numeric part throws here. SetTime is then
                        // skipped, but the two labels above already hold the raw text.
                        Time_Entry.SetTime(new TimeSpan(Convert.ToInt16(item.Time.Split(':')[0]), Convert.ToInt16(item.Time.Split(':')[1]), 0));
                    }
                    else
                        lblFixtureTime.Text = "Select Time";
                }
                catch { }

                // Left column, middle "VS", right column; the date text goes under them in the
                // second row.
                participantsStack.Children.Add(HomeTeamInner, 0, 0);
                participantsStack.Children.Add(lblVS, 1, 0);
                participantsStack.Children.Add(AwayTeamInner, 2, 0);
                participantsStack.Children.Add(dateLabel, 0, 1);
                Grid.SetColumnSpan(dateLabel, 3);

                // Match Info Section
                int row = 0;
                // row advances only after each value frame is placed. Without a venue, rows 0 to 3
                // hold date, time, message and recipient. With a venue, location takes row 2 and
                // the rest shift down, which is why a fifth row definition is added.
                gridFixtureLocationDetail.Children.Add(lblFixtureDateHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureDate, 5, row++);

                gridFixtureLocationDetail.Children.Add(lblFixtureTimeHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureTime, 5, row++);

                // No location row is drawn when the fixture has no venue address.
                if (item.VenueAddress.IsNotNullOrEmpty())
                {
                    gridFixtureLocationDetail.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    lblFixtureLocation.Text = item.VenueAddress;
                    gridFixtureLocationDetail.Children.Add(lblFixtureLocationHeader, 1, row);
                    gridFixtureLocationDetail.Children.Add(frmFixtureLocation, 5, row++);
                }
                // Spanning five columns from column 1 covers the header column, the zero-width
                // columns and the value column, stopping at the right margin.
                gridFixtureLocationDetail.Children.Add(entMessage, 1, row++);
                Grid.SetColumnSpan(entMessage, 5);

                gridFixtureLocationDetail.Children.Add(SenderList, 1, row++);
                Grid.SetColumnSpan(SenderList, 5);

                List<ListData> itemsInnerOption = new List<ListData>();
                // Each entry's Text becomes the title and its Value the value. The first entry is
                // passed to SetItemValue as the initial choice, which BtnSend_Clicked later reads
                // through SelectedItem.Value.
                if (item.SendChangeRequestToList.IsNotNullAndEmpty())
                {
                    foreach (var entry in item.SendChangeRequestToList)
                    {
                        itemsInnerOption.Add(new ListData() { Title = entry.Text, Value = entry.Value });
                    }
                    SenderList.ItemSource(itemsInnerOption);
                    SenderList.SetItemValue(new ListData() { Title = item.SendChangeRequestToList[0].Text, Value = item.SendChangeRequestToList[0].Value });
                }

                // Top to bottom: header with close icon, separator, current-fixture heading and
                // teams, update heading with the editable grid, then a separator and the send
                // button.
                StackLayout stackLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    Children = {
                        headerSL,
                        new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 0.5),
                        lblCurrentFixtureHeader,
                        participantsStack,
                        lblUpdateFixtureHeader,
                        gridFixtureLocationDetail,
                        gridButton,
                        new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 0.5){Padding = new Thickness(20, 0, 20, 0) },
                        saveButtonSL
                        },
                    BackgroundColor = Color.White
                };
                // The scroll view lets the form scroll inside the rounded frame when it is taller
                // than the popup.
                ScrollView scrollView = new ScrollView
                {
                    Content = stackLayout,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Replaces the view's content with padding around a bordered, rounded frame that
                // holds the scroll view.
                Content = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 20,10,20),
                    Content = new CustomFrame
                    {
                        Content = scrollView,
                        OutlineColor = Color.White,
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 1,
                        BorderColor = CustomColors.IXVODEXDarkGrayV2,
                        CornerRadius = 10,
                        Radius = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HasShadow = false,
                        Padding = 0
                    }
                }; ;
            }
            catch (Exception ex)
            {
                // Any failure above, including a bad badge URL, closes the popup here, so the
                // constructor's catch is not reached from drawing.
                CloseTGR_Tapped(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Tap Gesture Events
        /// <summary>
        /// Closes the popup in both host shapes: a NavigationPage whose current page is a
        /// CustomContentPage, or a CustomContentPage set directly as the main page. A failed cast
        /// is swallowed, so the tap then does nothing.
        /// </summary>
        void CloseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // This tests the exact type, so the NavigationPage branch is taken only when
                // MainPage's runtime type is NavigationPage itself.
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Tap Gesture Events

        /// <summary>
        /// Checks the inputs, builds the request, calls one of two service methods and reports the
        /// result. This part of the class assumes MainPage is a NavigationPage; if it is not, the
        /// cast throws and the outer catch shows the generic failure alert.
        /// </summary>
        private async void BtnSend_Clicked(object sender, EventArgs e)
        {
            // True only while the loading popup is open, so the catch closes it at most once.
            bool loadingShown = false;
            try
            {
                // A date that formats to "01-01-0001" is the default DateTime, which is read as no
                // date picked.
                if (Date_Entry.SelectedDate.ToString("dd-MM-yyyy").Contains("01-01-0001"))
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "Please enter date.", "OK");
                    return;
                }

                // A zero TimeSpan prints as "00:00:00", so a picked time of exactly midnight is
                // also read as no time entered.
                if (Time_Entry.SelectedTime.ToString() == "00:00:00")
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "Please enter time.", "OK");
                    return;
                }

                // Starts as the default date; .Date below drops any time-of-day part, so the
                // timestamp is for midnight of the picked day.
                DateTime propDate = new DateTime();
                try
                {
                    propDate = Date_Entry.SelectedDate.Date;
                }
                catch (Exception ex) { }

                string timeLog = "";
                try
                {
                    // TimeSpan.ToString gives "hh:mm:ss" for a span under one day; for example,
                    // TimeSpan(14, 30, 0) gives "14:30:00".
                    timeLog = Time_Entry.SelectedTime.ToString();
                }
                catch (Exception ex) { }

                string dateInMillis = "";
                // The converted number is written into the "/Date(n)/" form used by both
                // ProposedDate fields below.
                double propDateTime = DateTimeConverter.DateTimeToUnixTimestamp(propDate);
                dateInMillis = propDateTime.ToString();

                TeamServices service = new TeamServices();

                // Only Id and Name are copied. If item.MyTeam is null, this throws and the outer
                // catch shows the generic failure alert.
                MyTeam team = new MyTeam { Id = item.MyTeam.Id, Name = item.MyTeam.Name };

                // The ids and users are left null, and the proposed date, time and message repeat
                // the values put on the outer request.
                ChangeRequest changeRequest = new ChangeRequest
                {
                    Id = null,
                    RequestedByTeam = null,
                    RequestedByUser = null,
                    ProposedDate = "/Date(" + dateInMillis + ")/",
                    ProposedTime = (timeLog),
                    RespondedByUser = null,
                    ProposedDateForMobile = propDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    Message = entMessage.Text
                };

                // A new item carries only the fields listed here; the time and date the fixture
                // currently has go along as Time and PlayedOnForMobile, and PlayedOnForMobile is
                // "" when there is no PlayedOn.
                FixtureListItem request = new FixtureListItem
                {
                    CommunityId = item.CommunityId,
                    UserName = Helpers.Settings.UserName,
                    MatchId = item.MatchId,
                    ActivityType = item.ActivityType,
                    ActivityId = item.ActivityId,
                    ProposedDate = "/Date(" + dateInMillis + ")/",
                    ProposedTime = (timeLog),
                    MyTeam = team,
                    ChangeRequest = changeRequest,
                    SendChangeRequestTo = SenderList.SelectedItem.Value,
                    MessageText = entMessage.Text,
                    FirstName = Helpers.Settings.FirstName,
                    ParticipantOne = item.ParticipantOne,
                    ParticipantTwo = item.ParticipantTwo,
                    Time = item.Time,
                    PlayedOnForMobile = item.PlayedOn == null ? "" : item.PlayedOn.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)
                };

                // A null community name from settings is sent as "".
                if (string.IsNullOrEmpty(Helpers.Settings.CurrentCommunityName))
                    request.CurrentCommunityName = "";
                else
                    request.CurrentCommunityName = Helpers.Settings.CurrentCommunityName;

                FixtureListItemObj obj = new FixtureListItemObj();
                obj.FixtureListItem = request;
                // Both branches run the same sequence and differ only in the service method
                // called.
                if (isNewRequest)
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    loadingShown = true;
                    // The form popup is closed before the loading view is shown, and this instance
                    // is not shown again after sending.
                    var result = await service.RaiseNewRequest(obj);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // Cleared right after closing the loading view, so a later exception, such as
                    // a null result reaching ToLower, does not close a second popup.
                    loadingShown = false;
                    // The result is compared case-insensitively with "success"; any other string
                    // becomes the body of the error alert.
                    if (result.ToLower().Equals("success"))
                    {
                        // The shared refresh flag is set only on success and is never cleared
                        // here.
                        MethodExtensions.RefreshFixtureList = true;
                        await Application.Current.MainPage.DisplayAlert("Information", "Your change request was submitted", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(null, result, ServiceHelper.ErrorMessageOKText);
                    }
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    // Same sequence as the new-request branch, but the request is saved through
                    // SaveChangeRequest.
                    loadingShown = true;
                    var result = await service.SaveChangeRequest(obj);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // Cleared straight after the close, for the same reason as in the new-request
                    // branch.
                    loadingShown = false;
                    if (result.ToLower().Equals("success"))
                    {
                        // Same success handling as the new-request branch: set the shared refresh
                        // flag, then confirm.
                        MethodExtensions.RefreshFixtureList = true;
                        await Application.Current.MainPage.DisplayAlert("Information", "Your change request was submitted", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(null, result, ServiceHelper.ErrorMessageOKText);
                    }
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {
                // The inner try matters because an exception leaving an async void handler cannot
                // be caught by whoever raised the click.
                try
                {
                    if (loadingShown)
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    await Application.Current.MainPage.DisplayAlert(null, "Your change request could not be sent.", ServiceHelper.ErrorMessageOKText);
                }
                catch { }
            }
        }

        #endregion     


        /// <summary>
        /// Handles PopupClosed for both the date and the time picker; the bool argument is not
        /// read.
        /// </summary>
        private void Date_Entry_PopupClosed(object sender, bool e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Closes the current popup, updates the time label and shows this form again, so the same
        /// instance keeps its fields.
        /// </summary>
        private void Time_Entry_TimeChanged(object sender, TimeSpan e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                try
                {
                    // TimeSpan.ToString for a span under one day starts "hh:mm", so the first five
                    // characters of "14:30:00" give "14:30"; a shorter string would throw here and
                    // the label would keep its old text.
                    lblFixtureTime.Text = e.ToString().Substring(0, 5);
                }
                catch (Exception ex)
                {

                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same close, update and re-show steps as the time handler, for the date label.
        /// </summary>
        private void Date_Entry_DateChanged(object sender, DateTime e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                try
                {
                    // Uses the same current-culture "dd/MM/yyyy" format as DrawView, so the label
                    // looks the same before and after a change.
                    lblFixtureDate.Text = e.ToString("dd/MM/yyyy");
                }
                catch (Exception ex)
                {

                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The chosen item is not stored here; BtnSend_Clicked reads it later from
        /// SenderList.SelectedItem. This only shows the form again.
        /// </summary>
        private void SenderList_ItemSelected(object sender, ListData e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Closing the picker without a choice also brings the form back, with the earlier
        /// selection unchanged.
        /// </summary>
        private void SenderList_PickerClosed(object sender, bool e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// frmFixtureDate's recognizer forwards the tap to the date picker; lblFixtureDate is
        /// updated only when DateChanged fires.
        /// </summary>
        private void TgrDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                Date_Entry.ForceFoucas();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same forwarding for the time frame; lblFixtureTime changes only through TimeChanged.
        /// </summary>
        private void TgrTime_Tapped(object sender, EventArgs e)
        {
            try
            {
                Time_Entry.ForceFoucas();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
