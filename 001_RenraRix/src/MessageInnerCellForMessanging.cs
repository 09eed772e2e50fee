/*
 * Shows a message row with a user icon next to the message text. The row keeps the message id.
 * Tapping anywhere on the row pushes a Messanging page for that id, using this view's own
 * Navigation.
 */
using System;
using Xamarin.Forms;


namespace RenraRix
{
	public class MessageInnerCellForMessanging:ContentView
	{
		string MessageId = string.Empty;
		public MessageInnerCellForMessanging(string Message, string _MessageId)
		{
			MessageId = _MessageId;
			var lblMessageText = new MyLabel
			{
				Style = CustomStyles.LabelAndNextIconCellLabelStyle,
				Text = Message
			};



			// Star widths 1 and 2 split the row one third to the icon and two thirds to the text.
			var imageFooter = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
				},
				Style = CustomStyles.AllActivityGroupPlayCellGridStyle
			};
			var imgLeft = new Image
			{
				Source = "orangeuser.png"
			};
			var lblUserMessageName = new MyLabel
			{
				Style = CustomStyles.listLabelAndNextIconCellLabelStyle
			};
			
			lblUserMessageName.Text = lblMessageText.Text;

			imageFooter.Children.Add(imgLeft, 0, 0);
			imageFooter.Children.Add(lblMessageText, 1, 0);


			var Tap = new TapGestureRecognizer();

			Tap.Tapped += AllMessagesBtnGR_Tapped;
			imageFooter.GestureRecognizers.Add(Tap);
			Content = imageFooter;



		}

		/// <summary>
		/// Uses the id captured in the constructor, so each row opens its own conversation.
		/// </summary>
		void AllMessagesBtnGR_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new Messanging(MessageId));
		}
	}
}
