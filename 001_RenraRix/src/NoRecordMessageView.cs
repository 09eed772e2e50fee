/*
 * Provides small text-only views for empty or informational states. NoRecordMessageView keeps its
 * label in a field so SetText can change the message after creation. NoRecordMessageViewWithColor
 * adds a text colour and cannot be changed later. NewsMessageView pairs a styled marker box with
 * the message in a four-column grid.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class NoRecordMessageView : ContentView
    {
        private MyLabel nameLabel;
        public NoRecordMessageView(string Message)
        {
            nameLabel = new MyLabel()
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Message
            };

            this.Content = nameLabel;
        }

        /// <summary>
        /// Updates the label created in the constructor in place, so the view can be reused without
        /// being rebuilt.
        /// </summary>
        public void SetText(string message)
        {
            nameLabel.Text = message;
        }

    }

    public class NoRecordMessageViewWithColor : ContentView
    {
        public NoRecordMessageViewWithColor(string Message, Color textColor)
        {
            var nameLabel = new MyLabel
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Message,
                TextColor = textColor
            };

            Content = nameLabel;
        }
    }

    public class NewsMessageView : ContentView
    {
        public NewsMessageView(string Message)
        {
            var boxview = new BoxView() { Style = CustomStyles.FormsAutoHeightIconViewStyle };
            

            var lblMessage = new MyLabel
            {
                Style = CustomStyles.MyMessageLabelStyle,
                Text = Message
            };

            // Columns are 5px, 15px, flexible text and 5px. The message goes in the third column.
            var mainContainer = new Grid
            {
                ColumnDefinitions =
                {
               new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
               new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
               new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
               new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0
            };

            // Added without a position, so the box lands in row 0, column 0, the first 5px column.
            mainContainer.Children.Add(boxview);
            mainContainer.Children.Add(lblMessage, 2, 0);

            this.Content = mainContainer;
        }
    }
}
