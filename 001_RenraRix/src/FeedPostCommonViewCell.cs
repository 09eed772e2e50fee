using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Feed row for every post type but advertisements: title, date and text of the post, bound
    /// by name (Title, CreatedDate, Content), with the feed separator below.
    /// </summary>
    public class FeedPostCommonViewCell : ViewCell
    {
        public FeedPostCommonViewCell()
        {
            var titleLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, FontAttributes = FontAttributes.Bold };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var dateLabel = new MyLabel { Style = CustomStyles.MyCommentsLabelStyle };
            dateLabel.SetBinding(Label.TextProperty, "CreatedDate", stringFormat: "{0:dd MMM yyyy}");

            var textLabel = new MyLabel { Style = CustomStyles.MyLabelStyle };
            textLabel.SetBinding(Label.TextProperty, "Content");

            View = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    new StackLayout
                    {
                        Padding = new Thickness(15, 10),
                        Spacing = 5,
                        Children = { titleLabel, dateLabel, textLabel }
                    },
                    new BoxView { HeightRequest = FeedPostConfig.FeedPostSeparatorHeight, BackgroundColor = FeedPostConfig.FeedPostSeparatorColor }
                }
            };
        }
    }
}
