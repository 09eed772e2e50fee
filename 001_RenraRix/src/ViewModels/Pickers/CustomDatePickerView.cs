/*
 * Builds a date popup in code: a themed title bar with the caller's title and a close image above
 * a date field and a Done button. Callers assign the public DateChanged and PopupClosed delegates,
 * set TitleLable's text and may call ApplyTheme to recolour it. Done reports the chosen date
 * without closing anything, while the close image closes the popup on the page on top and then
 * reports the closing.
 */
using System;
using RenraRix.Helpers;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Popup for choosing a date: a title bar with a close image, a date field and Done. The date
    /// is published when Done is tapped; closing raises PopupClosed.
    /// </summary>
    public class CustomDatePickerView : ContentView
    {
        /// <summary>
        /// Public delegate fields, not events, so a caller can assign them directly; each is
        /// invoked only when set.
        /// </summary>
        public EventHandler<DateTime> DateChanged;
        public EventHandler<bool> PopupClosed;
        public MyLabel TitleLable;

        readonly Grid headerGrid;
        readonly DatePicker datePicker;
        readonly MyButton doneButton;

        public CustomDatePickerView()
        {
            TitleLable = new MyLabel
            {
                Style = CustomStyles.CustomPickerTitleLabelStyle
            };

            var closeImage = new Image
            {
                Style = CustomStyles.CustomPopUpCloseImageStyle
            };
            var closeTap = new TapGestureRecognizer();
            // The popup is closed on the current page of a NavigationPage, or on MainPage itself
            // when it is not one. If closing throws, the exception is dropped and PopupClosed is
            // not raised.
            closeTap.Tapped += (sender, e) =>
            {
                try
                {
                    var main = Application.Current.MainPage;
                    var page = (main as NavigationPage)?.CurrentPage ?? main;
                    if (page is ICustomContentPage customPage)
                    {
                        customPage.ClosePopup();
                    }
                    else
                    {
                        (page as CustomContentPage)?.ClosePopup();
                    }
                    PopupClosed?.Invoke(this, true);
                }
                catch (Exception)
                {
                }
            };
            closeImage.GestureRecognizers.Add(closeTap);

            // The title takes the remaining width and the close image a fixed column of
            // EntryHeight. Its colour is the app theme colour, with CustomBlueHex passed as the
            // fallback.
            headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.EntryHeight, GridUnitType.Absolute) }
                },
                Style = CustomStyles.CustomPopUpHeaderGridStyle,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };
            headerGrid.Children.Add(TitleLable, 0, 0);
            headerGrid.Children.Add(closeImage, 1, 0);

            // Starts at today's date each time the view is built and shows day, abbreviated month
            // name and four-digit year.
            datePicker = new DatePicker
            {
                Format = "dd-MMM-yyyy",
                Date = DateTime.Today,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            doneButton = new MyButton
            {
                Text = "Done",
                TextColor = Color.White,
                FontSize = CustomFonts.H5,
                HeightRequest = CustomStyles.TimePickerEntrySize,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Reads the field's date at the moment Done is tapped; moving the picker alone raises
            // nothing.
            doneButton.Clicked += (sender, e) => DateChanged?.Invoke(this, datePicker.Date);

            // The gray outer stack with a padding of 1 shows as a thin gray border around the
            // title bar and the white body.
            Content = new ContentView
            {
                Padding = 15,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Padding = 1,
                    Spacing = 0,
                    BackgroundColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        headerGrid,
                        new StackLayout
                        {
                            Padding = 10,
                            Spacing = 10,
                            BackgroundColor = Color.White,
                            Children = { datePicker, doneButton }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Colours the title bar and Done with bgThemeColor and the title with textColor, both hex
        /// strings; an empty string keeps the current colour.
        /// </summary>
        public void ApplyTheme(string bgThemeColor, string textColor)
        {
            // The header's current colour is the fallback, and Done takes the same result, so both
            // always match after this call.
            var background = CustomColors.GetColorFromString(bgThemeColor, headerGrid.BackgroundColor);
            headerGrid.BackgroundColor = background;
            doneButton.BackgroundColor = background;
            TitleLable.TextColor = CustomColors.GetColorFromString(textColor, TitleLable.TextColor);
        }
    }
}
