/*
 * Builds a selectable tile made of an image inside a frame, a checkmark drawn over that image, and
 * a caption underneath, all filled from the tile's binding context. The context is expected to
 * expose AvtarImageUrl, SelectedViewBgColor, SelectedViewBorderColor, IsSelectedViewVisible,
 * SelectSportsCommand and Name. Tapping the tile runs that command with the context object itself
 * as the parameter. Whenever the view is sized, the frame is made square, with a side length
 * derived from the main page width.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class SportsViewCell : ContentView
    {
        /// <summary>
        /// The side length of the square frame, recomputed on every size allocation.
        /// </summary>
        double size;
        Frame sportfrm;
        Frame sportSelectedFrm;
        public SportsViewCell()
        {
            var StackLayerTextView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 3,
                Padding = 0,
            };


            var mainGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var sportimg = new Image { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Aspect = Aspect.AspectFit, HeightRequest = CustomStyles.RALRINORSportsImageSize, WidthRequest = CustomStyles.RALRINORSportsImageSize };

            sportimg.SetBinding(Image.SourceProperty, "AvtarImageUrl");

            sportfrm = new Frame
            {
                Padding = 2,
                CornerRadius = 5,
                BackgroundColor = Color.Silver,
                HorizontalOptions = LayoutOptions.Start,
                HasShadow = false,
                Content = sportimg,
            };

            // The frame's colours follow selection state held by the context, so toggling a
            // selection only requires those context properties to change.
            sportfrm.SetBinding(Frame.BackgroundColorProperty, "SelectedViewBgColor");
            sportfrm.SetBinding(Frame.BorderColorProperty, "SelectedViewBorderColor");


            var sportSelectedimg = new Image { Source = CustomImages.CheckMarkAddButtonImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

            sportSelectedimg.SetBinding(Image.IsVisibleProperty, "IsSelectedViewVisible");

            // Both children go in cell 0,0 so they overlap. The checkmark is added second and is
            // therefore drawn over the framed image.
            mainGrid.Children.Add(sportfrm, 0, 0);
            mainGrid.Children.Add(sportSelectedimg, 0, 0);


            var sportTapGestureRecognizer = new TapGestureRecognizer();
            sportTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "SelectSportsCommand");
            // The path "." binds to the binding context itself, so the command receives the whole
            // item that was tapped.
            sportTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            // The recognizer is attached to the grid, so a tap on the image or on the checkmark
            // triggers it. The caption sits outside the grid, so tapping it does not.
            mainGrid.GestureRecognizers.Add(sportTapGestureRecognizer);

            var sportname = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = CustomFonts.H9,
                Text = "Manager",
                Style = CustomStyles.RALRINORMediumLabelStyle,
            };

            sportname.SetBinding(Label.TextProperty, "Name");

            StackLayerTextView.Children.Add(mainGrid);
            StackLayerTextView.Children.Add(sportname);

            Margin = new Thickness(5, 10, 5, 5);
            Content = StackLayerTextView;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The size comes from the main page width, not from the width passed in, so every tile
            // gets the same size. For example, on a page 360 units wide the side is 360 / 3 − 22 =
            // 98.
            size = (Application.Current.MainPage.Width / 3) - 22;
            sportfrm.HeightRequest = size;
            sportfrm.WidthRequest = size;
        }
    }
}
