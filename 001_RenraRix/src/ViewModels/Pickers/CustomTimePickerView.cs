/*
 * Builds, in code, a popup time picker with hour and minute labels, up and down images, a Done
 * button and a header with a title and close image. Taps on the images step the label texts: hours
 * wrap within 0 to 23 and minutes move in steps of five within 0 to 55. The labels are the working
 * state; SelectedTime changes only when Done parses them, which also raises TimeChanged, or when
 * SetTime writes a time back into them. The close image closes the popup on the current page and
 * raises PopupClosed.
 */
using RenraRix.Helpers;
using System;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Callers set TitleLable text, may call SetTime, and subscribe to TimeChanged and PopupClosed
    /// before showing the view as a popup.
    /// </summary>
    public class CustomTimePickerView : ContentView
    {
        #region Constructor

        public CustomTimePickerView()
        {
            // The hour and minute values live as plain text in these labels, and every tap handler
            // parses that text with int.Parse.
            HoursEntry = new MyLabel
            {
                Style = CustomStyles.TimePickerEntryStyle
            };

            MinutesEntry = new MyLabel
            {
                Style = CustomStyles.TimePickerEntryStyle
            };

            // All four arrow images and the Done button use the theme color from Settings, with
            // CustomBlueHex passed as the second argument to GetColorFromString.
            UpHoursButton = new MyImage
            {
                Style = CustomStyles.TimePickerUpButtonStyle,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            DownHoursButton = new MyImage
            {
                Style = CustomStyles.TimePickerDownButtonStyle,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            UpMinutesButton = new MyImage
            {
                Style = CustomStyles.TimePickerUpButtonStyle,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            DownMinutesButton = new MyImage
            {
                Style = CustomStyles.TimePickerDownButtonStyle,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            TitleLable = new MyLabel
            {
                Style = CustomStyles.CustomPickerTitleLabelStyle
            };

            // Starts at 12:00, so the labels show "12" and "0"; no zero padding is added.
            SelectedTime = new TimeSpan(12, 0, 0);
            HoursEntry.Text = SelectedTime.Hours.ToString();
            MinutesEntry.Text = SelectedTime.Minutes.ToString();

            // Two equal star columns hold hours on the left and minutes on the right.
            var gridLayout = new Grid
            {
                ColumnDefinitions = {new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}},

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 10,
                RowSpacing = 10,
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.White
            };

            // Rows are, from top: up images, value labels, down images, and then the Done button
            // in row 3.
            gridLayout.Children.Add(UpHoursButton, 0, 0);
            gridLayout.Children.Add(UpMinutesButton, 1, 0);

            gridLayout.Children.Add(HoursEntry, 0, 1);
            gridLayout.Children.Add(MinutesEntry, 1, 1);

            gridLayout.Children.Add(DownHoursButton, 0, 2);
            gridLayout.Children.Add(DownMinutesButton, 1, 2);

            var doneButton = new MyButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                MinimumHeightRequest = CustomStyles.TimePickerEntrySize,
                HeightRequest = CustomStyles.TimePickerEntrySize,
                Text = "Done",
                TextColor = Color.White,
                FontSize = CustomFonts.H5,
                BorderRadius = 0
            };

            // The arguments are left, right, top and bottom, so the button spans both columns (0
            // to 2) in row 3 only.
            gridLayout.Children.Add(doneButton, 0, 2, 3, 4);

            doneButton.Clicked += (sender, e) =>
           {
               // Builds the time from the two label texts, for example "9" and "35" give 09:35:00,
               // and stores it before notifying listeners.
               SelectedTime = new TimeSpan(int.Parse(HoursEntry.Text), int.Parse(MinutesEntry.Text), 0);

               TimeChanged?.Invoke(this, SelectedTime);
           };

            var hoursUpTapGestureRecognizer = new TapGestureRecognizer();

            hoursUpTapGestureRecognizer.Tapped += (sender, e) =>
            {
                int hours = int.Parse(HoursEntry.Text);

                // Steps up with wrap-around: 22 becomes 23 and 23 becomes 0.
                if (hours < 23)
                    hours++;
                else
                    hours = 0;

                HoursEntry.Text = hours.ToString();
            };

            UpHoursButton.GestureRecognizers.Add(hoursUpTapGestureRecognizer);

            var minutesUpTapGestureRecognizer = new TapGestureRecognizer();
            minutesUpTapGestureRecognizer.Tapped += (sender, e) =>
            {
                int minutes = int.Parse(MinutesEntry.Text);

                // Adds five below 55 and wraps otherwise: 50 becomes 55 and 55 becomes 0; a value
                // set by SetTime such as 7 becomes 12, and 57 becomes 0.
                if (minutes < 55)
                    minutes += 5;
                else
                    minutes = 0;

                MinutesEntry.Text = minutes.ToString();
            };

            UpMinutesButton.GestureRecognizers.Add(minutesUpTapGestureRecognizer);

            var hoursDownTapGestureRecognizer = new TapGestureRecognizer();

            hoursDownTapGestureRecognizer.Tapped += (sender, e) =>
            {
                int hours = int.Parse(HoursEntry.Text);

                // Steps down with wrap-around: 1 becomes 0 and 0 becomes 23.
                if (hours > 0)
                    hours--;
                else
                    hours = 23;

                HoursEntry.Text = hours.ToString();
            };

            DownHoursButton.GestureRecognizers.Add(hoursDownTapGestureRecognizer);

            var minutesDownTapGestureRecognizer = new TapGestureRecognizer();
            minutesDownTapGestureRecognizer.Tapped += (sender, e) =>
            {
                int minutes = int.Parse(MinutesEntry.Text);

                // 0 wraps to 55; any other value drops by five but not below 0, e.g. 10 -> 5.
                if (minutes > 0)
                    minutes = Math.Max(minutes - 5, 0);
                else
                    minutes = 55;

                MinutesEntry.Text = minutes.ToString();
            };

            DownMinutesButton.GestureRecognizers.Add(minutesDownTapGestureRecognizer);

            // The scroll view keeps the picker grid reachable when the popup is taller than the
            // screen.
            var scrollView = new ScrollView {

                Content = gridLayout,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };

            var closeImage = new Image
            {
                Style = CustomStyles.CustomPopUpCloseImageStyle
            };

            var closeTapGestureRecognizer = new TapGestureRecognizer();

            closeTapGestureRecognizer.Tapped += (sender, e) =>
            {
                try
                {
                    // The popup is closed on the current page of a NavigationPage, or on the main
                    // page itself when it is not a NavigationPage; both are cast to
                    // CustomContentPage.
                    if (Application.Current.MainPage.GetType() == typeof(Xamarin.Forms.NavigationPage))
                        ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    else
                        ((CustomContentPage)Xamarin.Forms.Application.Current.MainPage).ClosePopup();

                    // PopupClosed is raised with true only after ClosePopup returns; if closing
                    // throws, the empty catch skips the event and the tap raises nothing further.
                    if (PopupClosed.IsNotNull())
                        PopupClosed(this, true);
                }
                catch (Exception)
                {
                }
            };

            closeImage.GestureRecognizers.Add(closeTapGestureRecognizer);

            // The title fills the star column and the close image takes a fixed column as wide as
            // CustomStyles.EntryHeight.
            var headerGrid = new Grid
            {

                ColumnDefinitions = {new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(CustomStyles.EntryHeight, GridUnitType.Absolute)}},
                Style = CustomStyles.CustomPopUpHeaderGridStyle,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            headerGrid.Children.Add(TitleLable, 0, 0);
            headerGrid.Children.Add(closeImage, 1, 0);

            // The gray background with a padding of 1 shows as a one-unit border around the themed
            // header and the white body.
            var stackLayout = new StackLayout
            {
                Padding = 1,
                Spacing = 0,
                Children = { 
                    headerGrid
                    , scrollView 
                },
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Gray,
            };

            var contentView = new ContentView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 15,
                Content = stackLayout

            };

            Content = contentView;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// These are public delegate fields rather than events, so callers can assign or invoke
        /// them directly; TimeChanged carries the time parsed from the labels when Done is tapped.
        /// </summary>
        public EventHandler<TimeSpan> TimeChanged;
        public EventHandler<bool> PopupClosed;
        /// <summary>
        /// These controls are assigned in the constructor, so SetTime can run any time after
        /// construction.
        /// </summary>
        MyLabel HoursEntry;
        MyLabel MinutesEntry;
        MyImage UpHoursButton;
        MyImage DownHoursButton;
        MyImage UpMinutesButton;
        MyImage DownMinutesButton;
        public MyLabel TitleLable;
        #endregion

        #region Public Methods

        /// <summary>
        /// Changes only on Done or through SetTime; tapping the arrows updates the labels but
        /// leaves this value unchanged.
        /// </summary>
        public TimeSpan SelectedTime { get; set; }

        /// <summary>
        /// Fills the labels from the time's Hours and Minutes without raising TimeChanged; days and
        /// seconds are not shown, so 1.02:30:45 displays "2" and "30".
        /// </summary>
        public void SetTime(TimeSpan time)
        {
            SelectedTime = time;
            HoursEntry.Text = SelectedTime.Hours.ToString();
            MinutesEntry.Text = SelectedTime.Minutes.ToString();
        }

        #endregion
    }
}
