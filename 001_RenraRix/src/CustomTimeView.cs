/*
 * Shows a clock icon next to a label that starts with the given title and, once a time is chosen,
 * shows it as hours and minutes. Tapping the label while the view is enabled opens the shared
 * CustomTimePickerView as a popup on the current CustomContentPage, found through the
 * NavigationPage's current page or MainPage itself. When the picker reports a time, the label and
 * SelectedTime are updated, the popup is closed and TimeChanged is raised. SetTime seeds
 * SelectedTime, OldTime and the picker itself from outside.
 */
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.Helpers;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    public class CustomTimeView : ContentView
    {
        /// <summary>
        /// Public delegate field invoked without a null check, so a caller can replace all handlers
        /// by plain assignment.
        /// </summary>
        public EventHandler<TimeSpan> TimeChanged;
        public TimeSpan SelectedTime { get; set; }
        /// <summary>
        /// Changed only by SetTime, so after the user picks a time it still holds the last seeded
        /// value.
        /// </summary>
        public TimeSpan OldTime { get; set; }

        public MyLabel PickerLabel;

        public MyImage Timeimg;
        public CustomTimePickerView MyPicker;
        string Title { get; set; }
        private StackLayout InnerCell;

        public CustomTimeView(string _title)
        {
            PickerLabel = new MyLabel()
            {
                Style = CustomStyles.MySmallBlueLabelStyle
            };
            Timeimg = new MyImage()
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.ClockBrownIconImageSource,
                HeightRequest = 10,
                WidthRequest = 10
            };
            MyPicker = new CustomTimePickerView();

            Title = _title;
            PickerLabel.Text = _title;
            MyPicker.TitleLable.Text = _title;

            var sender_tap = new TapGestureRecognizer();
            sender_tap.Tapped += (sender, e) =>
            {
                if (IsEnabled)
                {
                    // Failures such as a main page that is not a CustomContentPage are swallowed,
                    // leaving the tap without effect.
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
            MyPicker.TimeChanged += (sender, e) =>
            {
                try
                {
                    // The hh specifier gives the hours component of the TimeSpan, 00 to 23, and
                    // drops days: 1.02:30:00 shows as 02:30 and 14:05:00 as 14:05.
                    PickerLabel.Text = $"{e:hh\\:mm}";
                    SelectedTime = e;

                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }
                    else
                        ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                    // With no handler attached this call throws after the label, SelectedTime and
                    // popup have been updated, and the catch swallows it.
                    TimeChanged(this, e);
                }
                catch (Exception)
                {
                }
            };

            InnerCell = new StackLayout { Spacing = 3 };
            InnerCell.Children.Add(Timeimg);
            InnerCell.Children.Add(PickerLabel);
            InnerCell.VerticalOptions = LayoutOptions.FillAndExpand;
            InnerCell.Orientation = StackOrientation.Horizontal;
            Content = InnerCell;
        }

        public void SetTime(TimeSpan data)
        {
            SelectedTime = data;
            OldTime = data;
            MyPicker.SetTime(data);

            if (!string.IsNullOrEmpty(data.ToString()))
            {
                PickerLabel.Text = $"{data:hh\\:mm}";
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
        void MyPickerTimeChanged(object sender, TimeSpan e)
        {
            try
            {
                PickerLabel.Text = $"{e:hh\\:mm}";
                SelectedTime = e;

                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();

                TimeChanged(this, e);
            }
            catch (Exception)
            {
            }
        }
    }
}
