/*
 * Builds one calendar date cell: a date label stacked above a dot button inside a fixed 30-unit
 * frame, centred in a 35-unit outer stack.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class SingleDateView : ContentView
    {
        /// <summary>
        /// Public so callers can restyle or hide the dot after construction.
        /// </summary>
        public MyButton RoundDot;

        public MyLabel Date;

        private StackLayout DateSL;

        public CustomFrameBorder DateFrame;

        public SingleDateView() 
        {
            RoundDot = new MyButton() { Style = CustomStyles.RoundBoxCalenderStyle };
            Date = new MyLabel() { Style = CustomStyles.MyLabelMonthlyPlayCalendarDateStyle };

            DateSL = new StackLayout() { Padding = 0, Spacing = 0};
            // Radius 15 is half the 30-unit width and height.
            DateFrame = new CustomFrameBorder() { Padding = 0, Radius = 15, HeightRequest = 30, WidthRequest = 30,MinimumWidthRequest = 30, MinimumHeightRequest = 30, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            // Adding the label before the dot puts the date on top, since StackLayout stacks
            // vertically by default.
            DateSL.Children.Add(Date);
            DateSL.Children.Add(RoundDot);
            DateFrame.Content = DateSL;
            // The 35-unit request leaves a margin around the 30-unit frame.
            var mainSL = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0, HeightRequest = 35, WidthRequest = 35, MinimumWidthRequest = 35, MinimumHeightRequest = 35 };
            mainSL.Children.Add(DateFrame);
            Content = mainSL;
        }
    }
}
