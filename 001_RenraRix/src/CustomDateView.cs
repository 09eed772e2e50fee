/*
 * Shows a calendar icon next to a label that starts with the given title and, once a date is
 * chosen, shows it as day, abbreviated month and year. Tapping the label while the view is enabled
 * opens the shared CustomDatePickerView as a popup on the current CustomContentPage, taken from
 * the NavigationPage's current page or from MainPage itself. When the picker reports a date, the
 * label and SelectedDate are updated, the popup is closed and DateChanged is raised. SetDate seeds
 * SelectedDate and OldDate from outside without opening the picker.
 */
using System;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    public class CustomDateView : ContentView
    {
        /// <summary>
        /// Public delegate field rather than an event, so a caller can replace every handler by
        /// assignment; it is invoked without a null check.
        /// </summary>
        public EventHandler<DateTime> DateChanged;

        public DateTime SelectedDate { get; set; }
        /// <summary>
        /// Set only by SetDate and left unchanged when the user picks a date, so it holds the last
        /// value seeded from outside.
        /// </summary>
        public DateTime OldDate { get; set; }

        public MyLabel PickerLabel;

        private StackLayout MainSL;
        public MyImage Dateimg;
        public CustomDatePickerView MyPicker;
        string Title { get; set; }

        public CustomDateView(string _title)
        {
            PickerLabel = new MyLabel()
            {
                Style = CustomStyles.MySmallBlueLabelStyle
            };

            Dateimg = new MyImage()
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.CalenderBrownIconImageSource,
                HeightRequest = 10,
                WidthRequest = 10
            };

            MyPicker = new CustomDatePickerView();

            Title = _title;
            PickerLabel.Text = _title;
            MyPicker.TitleLable.Text = _title;

            var sender_tap = new TapGestureRecognizer();
            sender_tap.Tapped += (sender, e) =>
            {
                if (IsEnabled)
                {
                    // Any failure, such as a main page that is not a CustomContentPage, is
                    // swallowed and the tap does nothing.
                    try
                    {
                        if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        {
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker, 0, 0, true);
                        }
                        else
                            ((CustomContentPage)Application.Current.MainPage).ShowPopup(MyPicker, 0, 0, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            };
            PickerLabel.GestureRecognizers.Add(sender_tap);

            // Runs label, SelectedDate, popup close, then DateChanged in that order; with no
            // handler attached the last call throws and the catch swallows it after the other
            // steps have already happened.
            MyPicker.DateChanged += (sender, e) =>
            {
                try
                {
                    PickerLabel.Text = e.ToString("dd-MMM-yyyy");
                    SelectedDate = e;

                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }
                    else
                        ((CustomContentPage)Application.Current.MainPage).ClosePopup();

                    DateChanged(this, e);
                }
                catch (Exception)
                {
                }
            };

            MainSL = new StackLayout { Spacing = 3 }; ;
            MainSL.Children.Add(Dateimg);
            MainSL.Children.Add(PickerLabel);
            MainSL.VerticalOptions = LayoutOptions.FillAndExpand;
            MainSL.Orientation = StackOrientation.Horizontal;
            Content = MainSL;
        }

        public void SetDate(DateTime data)
        {
            SelectedDate = data;
            OldDate = data;

            if (!string.IsNullOrEmpty(data.ToString()))
            {
                // Formats with the invariant culture so that default(DateTime) is recognised on
                // any device culture, and shows the title instead of that year-one placeholder.
                if (data.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Equals("01/01/0001"))
                {
                    PickerLabel.Text = Title;
                }
                else
                {
                    PickerLabel.Text = data.ToString("dd-MMM-yyyy");
                }
            }
            else
                PickerLabel.Text = Title;
        }


        /// <summary>
        /// Same show-popup steps as the tap handler built in the constructor.
        /// </summary>
        void PickerTapped(object sender, EventArgs e)
        {
            if (IsEnabled)
            {
                try
                {
                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker, 0, 0, true);
                    }
                    else
                        ((CustomContentPage)Application.Current.MainPage).ShowPopup(MyPicker, 0, 0, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same update, close and notify steps as the picker handler built in the constructor.
        /// </summary>
        void MyPickerDateChanged(object sender, DateTime e)
        {
            try
            {
                PickerLabel.Text = e.ToString("dd-MMM-yyyy");
                SelectedDate = e;

                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();

                DateChanged(this, e);
            }
            catch (Exception)
            {
            }
        }
    }
}
