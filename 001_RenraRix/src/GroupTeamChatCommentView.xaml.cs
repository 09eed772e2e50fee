/*
 * Builds a card for one chat comment: a header reading "Commented by <name> on <dd/MM>" above a
 * blue frame holding the comment body under a chat icon. The constructor builds the whole tree
 * once, copying values from the ChatComment into label text without binding, so later changes to
 * the comment do not show. The header and a RelativeLayout with the icon and frame are stacked
 * vertically as the view's content.
 */
using System;
using RenraRix.Common;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace RenraRix
{
	public class GroupTeamChatCommentView : ContentView
	{
		#region Properties
		string CommunityId { get; set; }
		string CommunityName { get; set; }
		ChatComment item { get; set; }
		#endregion
		public GroupTeamChatCommentView(ChatComment commentItem, string _communityId, string _communityName)
		{
			CommunityId = _communityId;
			CommunityName = _communityName;
			item = commentItem;
			MyHelveticaLabel label1 = new MyHelveticaLabel
			{
				Text = "Commented by ",
				Style = CustomStyles.MyCommentsLabelStyle,
			};
			MyHelveticaLabel label2 = new MyHelveticaLabel
			{
				Text = commentItem.PostedByName,
				Style = CustomStyles.MyCommentsLabelStyle,
				TextColor = CustomColors.CustomBlueHex,
				FontAttributes = FontAttributes.Bold
			};
			var tgr2 = new TapGestureRecognizer();
			tgr2.Tapped += NameLabelTGR_Tapped;
			label2.GestureRecognizers.Add(tgr2);
			string dateString = "";
			// If formatting throws, dateString stays empty and the label reads just " on ".
			// Otherwise 5 March gives "05/03", with no year.
			try { dateString = commentItem.DatePosted.ToString("dd/MM"); } catch (Exception) { }
			MyHelveticaLabel label3 = new MyHelveticaLabel
			{
				Text = " on " + dateString,
				Style = CustomStyles.MyCommentsLabelStyle,
			};
			StackLayout mySl = new StackLayout()
			{
				Spacing = 2,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Children = { label1, label2, label3 }
			};

			MyLabel label = new MyLabel
			{
				Text = commentItem.Body,
				Style = CustomStyles.MyLabelStyle,
				TextColor = Color.White,

			};
			StackLayout sdl = new StackLayout()
			{
				Children = { label }
			};

			Frame frame = new Frame()
			{
				BackgroundColor = CustomColors.CustomBlueHex,
				Content = sdl,
				Padding = 10,
				HasShadow = false
			};
			var image1 = new MyImage
			{
				Source = CustomImages.BlueChatImageSource,
				HorizontalOptions = LayoutOptions.Start,
				TintColor = CustomColors.CustomPBlueHex,

			};
			StackLayout stackImage = new StackLayout()
			{
				Children = { image1 },
				HorizontalOptions = LayoutOptions.Start,
				Spacing = 0,
				Padding = 0
			};
			RelativeLayout sl = new RelativeLayout()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// The icon sits 15 units from the left edge at the top, and its width follows the
			// parent's width.
			sl.Children.Add(stackImage,
				xConstraint: Constraint.Constant(15),
				yConstraint: Constraint.Constant(0),
				widthConstraint: Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
				heightConstraint: null
			);
			sl.Children.Add(frame,
				xConstraint: Constraint.Constant(0),
				yConstraint: Constraint.RelativeToView(stackImage, (Parent, View) => { return View.Y + View.Height - 2; }),
				widthConstraint: Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
				heightConstraint: null
			);
			var stackCell = new StackLayout()
			{
				Children = { mySl, sl },
				Padding = new Thickness(10, 10),
				Spacing = 2,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// The outer stack puts the header line above the icon-and-frame layout, with 10 units
			// of padding on every side.
			Content = stackCell;
		}
		#region Tap gesture recognizer
		private void NameLabelTGR_Tapped(object sender, EventArgs e)
		{

		}
		#endregion
	}
}
