using FFImageLoading.Forms;
using Xamarin.Forms;

namespace RenraRix.Views.Activities.FeedPost.ViewCells
{
    /// <summary>
    /// Feed row for an advertisement post: its picture (ImageUrl) with the title under it, bound
    /// by name, and the feed separator below.
    /// </summary>
    public class FeedPostAdViewCell : ViewCell
    {
        public FeedPostAdViewCell()
        {
            var image = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true
            };
            image.SetBinding(CachedImage.SourceProperty, "ImageUrl");

            var titleLabel = new MyLabel { Style = CustomStyles.MyCommentsLabelStyle, Margin = new Thickness(15, 5) };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            View = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    image,
                    titleLabel,
                    new BoxView { HeightRequest = FeedPostConfig.FeedPostSeparatorHeight, BackgroundColor = FeedPostConfig.FeedPostSeparatorColor }
                }
            };
        }
    }
}
