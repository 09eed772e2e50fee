/*
 * Defines a list cell for an image picker, with a 15x15 icon centred in a fixed 35-unit column.
 * The item's Value appears as a label beside it. The icon's source is bound to the item's Title,
 * so Title must hold something the image source converter accepts, such as a file name.
 */
using Xamarin.Forms;

namespace RenraRix
{
	public class CustomPickerCellForImagePicker:ViewCell
	{

		public CustomPickerCellForImagePicker()
		{
			
			var image = new Image { Style=CustomStyles.FormsImageViewStyle };
			image.HeightRequest = 15;
			image.WidthRequest = 15;
            image.SetBinding(Image.SourceProperty, new Binding("Title"));

			// Wrapping the image in a centred StackLayout keeps the 15x15 icon in the middle of
			// the wider 35-unit column.
			var stackLayout = new StackLayout
			{
				HorizontalOptions= LayoutOptions.Center,
				VerticalOptions= LayoutOptions.Center,
				Padding=0,
                Spacing=0,
				Children = { image}
			};
			var label = new MyLabel
			{
				Style=CustomStyles.MyLabelStyle,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center
			};
			label.SetBinding(Label.TextProperty, new Binding("Value"));

			// The Auto second column sizes to the label's text; ColumnSpacing adds 10 units
			// between icon and text.
			var grdMainSectionGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
				},
				Style = CustomStyles.CustomPickerImageCellViewStyle,
                ColumnSpacing=10
			};

			grdMainSectionGrid.Children.Add(stackLayout, 0, 0);
			grdMainSectionGrid.Children.Add(label, 1, 0);

            var contentViewForWholeCell = new StackLayout
            {
                Children = { grdMainSectionGrid },
                VerticalOptions=LayoutOptions.Fill,
                HorizontalOptions=LayoutOptions.Fill,
                Padding=0,
                Spacing=0
            };
			View = contentViewForWholeCell;
		}

	}
}
