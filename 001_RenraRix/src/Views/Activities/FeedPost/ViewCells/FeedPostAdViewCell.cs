using Xamarin.Forms;

namespace RenraRix.Views.Activities.FeedPost.ViewCells
{
    /// <summary>
    /// Feed row for an advertisement post: its title and text on the light background that sets
    /// it apart from the members' posts, bound by name (Title, Content), and the feed separator
    /// below.
    /// </summary>
    public class FeedPostAdViewCell : ViewCell
    {
        public FeedPostAdViewCell()
        {
            var titleLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, FontAttributes = FontAttributes.Bold };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var textLabel = new MyLabel { Style = CustomStyles.MyLabelStyle };
            textLabel.SetBinding(Label.TextProperty, "Content");

            View = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new StackLayout
                    {
                        Padding = new Thickness(15, 10),
                        Spacing = 5,
                        BackgroundColor = CustomColors.CustomLightSkinColor,
                        Children = { titleLabel, textLabel }
                    },
                    new BoxView { HeightRequest = FeedPostConfig.FeedPostSeparatorHeight, BackgroundColor = FeedPostConfig.FeedPostSeparatorColor }
                }
            };
        }
    }
}
