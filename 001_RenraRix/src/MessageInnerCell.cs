/*
 * Shows a centred, single-message row using the shared activity cell grid style. A second
 * constructor overrides the text colour, switches to the H1 font size and sets the grid
 * background. The layout is otherwise the same.
 */
using Xamarin.Forms;


namespace RenraRix
{
	public class MessageInnerCell:ContentView
	{

		public MessageInnerCell(string Message)
		{
			var lblMessageText = new MyLabel
			{
				Style = CustomStyles.LabelAndNextIconCellLabelStyle,
				Text = Message,
                HorizontalTextAlignment = TextAlignment.Center,
			};



			var imageFooter = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				Style = CustomStyles.AllActivityGroupPlayCellGridStyle
			};
			imageFooter.Children.Add(lblMessageText, 0, 0);


			Content = imageFooter;



		}
        /// <summary>
        /// Colour overloads are applied after the shared styles, so textColor and BGColor take
        /// precedence over whatever those styles set.
        /// </summary>
        public MessageInnerCell(string Message,Color textColor,Color BGColor)
		{
			var lblMessageText = new MyLabel
			{
				Style = CustomStyles.LabelAndNextIconCellLabelStyle,
				Text = Message,
                HorizontalTextAlignment = TextAlignment.Center,
				TextColor = textColor,
				FontSize = CustomFonts.H1
			};



			var imageFooter = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				Style = CustomStyles.AllActivityGroupPlayCellGridStyle,
				BackgroundColor = BGColor
			};
			imageFooter.Children.Add(lblMessageText, 0, 0);


			Content = imageFooter;



		}
	}
}
