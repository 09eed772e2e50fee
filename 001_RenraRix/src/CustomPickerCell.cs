/*
 * Defines a list cell showing only the bound item's Title as a single label in a one-column grid.
 * The grid is padded 10 units from the left.
 */
using Xamarin.Forms;

namespace RenraRix
{
	public class CustomPickerCell:ViewCell
	{

		public CustomPickerCell()
		{
			var label = new MyLabel
			{
				Style=CustomStyles.LabelAndNextIconCellLabelStyle,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			label.SetBinding(Label.TextProperty, new Binding("Title"));

			var contentview = new Grid
			{

                ColumnDefinitions =
                {
               new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
				Style=CustomStyles.CustomPickerCellViewStyle,
				Padding = new Thickness(10, 0, 0, 0)
			};
			contentview.Children.Add(label);

			View = contentview;
		}

	}
}
