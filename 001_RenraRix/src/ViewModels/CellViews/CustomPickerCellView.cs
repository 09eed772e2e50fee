/*
 * Builds a picker list row that shows data.Title in a label filling a single star-width column,
 * with 10 units of left padding and styles from CustomStyles.
 */
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;

namespace RenraRix.ViewModels.CellViews
{
    public class CustomPickerCellView : ContentView
    {
        public CustomPickerCellView(ListData data)
        {
            var label = new MyLabel {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                Text = data.Title,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var grid = new Grid {
                ColumnDefinitions = {  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }  },
                Style = CustomStyles.CustomPickerCellViewStyle,
                Padding = new Thickness(10,0,0,0)
            };
            // No rows are defined, so the label sits in row 0, column 0.
            grid.Children.Add(label);
            Content = grid;
        }
    }
}
