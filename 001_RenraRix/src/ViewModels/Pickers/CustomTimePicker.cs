/*
 * Shows a bordered time field whose label starts as the given title and shows the picked time in
 * 12-hour form after a pick or SetTime. Tapping the field calls ForceFoucas, which seeds a
 * CustomTimePickerView and shows it as the current page's popup. When that view reports a time,
 * this picker stores it, updates the label, closes the popup and raises TimeChanged. PopupClosed
 * from the inner view is passed straight through.
 */
using System;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Tappable time field: shows the title until a time is chosen and opens CustomTimePickerView
    /// as a popup on the current page. SelectedTime stays zero until a time is picked or set.
    /// </summary>
    public class CustomTimePicker : ContentView
    {
        public EventHandler<TimeSpan> TimeChanged;
        public EventHandler<bool> PopupClosed;
        public TimeSpan SelectedTime { get; set; }

        readonly MyLabel pickerLabel;
        readonly CustomTimePickerView myPicker;

        public CustomTimePicker(string title)
        {
            pickerLabel = new MyLabel
            {
                Style = CustomStyles.MyPickerLabelStyleNew,
                Text = title,
                Margin = new Thickness(10, 0, 0, 0)
            };
            myPicker = new CustomTimePickerView();
            // The popup's title matches the field's title.
            myPicker.TitleLable.Text = title;
            myPicker.TimeChanged += (sender, time) =>
            {
                // Store, label, close, then raise, so listeners read the updated SelectedTime with
                // the popup already gone.
                SelectedTime = time;
                pickerLabel.Text = Format(time);
                var page = CurrentPage();
                if (page is ICustomContentPage customPage)
                {
                    customPage.ClosePopup();
                }
                else
                {
                    (page as CustomContentPage)?.ClosePopup();
                }
                TimeChanged?.Invoke(this, time);
            };
            myPicker.PopupClosed += (sender, closed) =>
            {
                PopupClosed?.Invoke(this, closed);
            };

            var frame = new CustomFrameBorder
            {
                Padding = 3,
                Radius = 7,
                BorderWidth = 1,
                BackgroundColor = CustomColors.CustomMyEntryBackColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = CustomStyles.EntryHeight,
                MinimumHeightRequest = CustomStyles.EntryHeight,
                Content = pickerLabel
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => ForceFoucas();
            frame.GestureRecognizers.Add(tap);
            Content = frame;
        }

        /// <summary>
        /// Opens the time popup on the current page, replacing any popup shown there.
        /// </summary>
        public void ForceFoucas()
        {
            // A disabled picker ignores both taps and direct calls.
            if (!IsEnabled)
            {
                return;
            }
            // Zero counts as no time, so the popup opens at 12:00. A picked midnight is also zero
            // and reopens at 12:00 too.
            myPicker.SetTime(SelectedTime == TimeSpan.Zero ? new TimeSpan(12, 0, 0) : SelectedTime);
            var page = CurrentPage();
            if (page is ICustomContentPage customPage)
            {
                // Any popup already open is closed before this one is shown. On a page of neither
                // kind, nothing opens.
                customPage.ClosePopup();
                customPage.ShowPopup(myPicker, true);
            }
            else if (page is CustomContentPage contentPage)
            {
                contentPage.ClosePopup();
                contentPage.ShowPopup(myPicker, true);
            }
        }

        public void SetTime(TimeSpan time)
        {
            SelectedTime = time;
            // Updates the popup and the label but raises no TimeChanged.
            myPicker.SetTime(time);
            pickerLabel.Text = Format(time);
        }

        static string Format(TimeSpan time)
        {
            // E.g. 14:30 becomes "02:30 PM" in an English culture; the AM/PM text follows the
            // current culture.
            return DateTime.Today.Add(time).ToString("hh:mm tt");
        }

        static Page CurrentPage()
        {
            // Returns null when there is no application or main page, and callers then do nothing.
            var main = Application.Current?.MainPage;
            return (main as NavigationPage)?.CurrentPage ?? main;
        }
    }
}
