/*
 * Builds one calendar date cell: a label inside a 30-unit frame, centred within a 35-unit stack
 * that becomes the view's content.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace RenraRix
{
    public class MySingleDateView : ContentView
    {
        /// <summary>
        /// Date and DateFrame are public, so code outside the view can change the label and the
        /// frame after construction.
        /// </summary>
        public MyLabel Date;
        StackLayout DateSL;
        public Frame DateFrame;

        public MySingleDateView()
        {
            Date = new MyLabel { Style = CustomStyles.FixtureMyLabelMonthlyPlayCalendarDateStyle };

            DateSL = new StackLayout { Padding = 0, Spacing = 0 };

            // A CornerRadius of 15 is half of the 30-unit width and height, so the frame is drawn
            // as a circle.
            DateFrame = new Frame
            {
                Padding = 0,
                CornerRadius = 15,
                HeightRequest = 30,
                WidthRequest = 30,
                MinimumWidthRequest = 30,
                MinimumHeightRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false
            };

            DateSL.Children.Add(Date);
            DateFrame.Content = DateSL;

            // The 35-unit outer stack leaves a margin around the 30-unit circle and expands to
            // fill the space its parent gives it.
            StackLayout CalendarDateSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                   DateFrame
                },
                HeightRequest = 35,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
                MinimumHeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Content = CalendarDateSL;
        }
    }
}
