/*
 * Builds a player-stats card whose content comes entirely from data bindings: a title, a dark
 * panel for one featured player, a player list, a "No Stats Available" panel and a "View All"
 * link. No values are set here. Every text, image, list source, item template, visibility flag and
 * the tap command resolve by property name against whatever BindingContext the host assigns. The
 * player section and the empty panel both start hidden, so only the title and link show until the
 * context supplies the two visibility flags.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenraRix
{
	public class PlayerStateView : ContentView
    {
		StackLayout slMain,slPlayerDetail,slViewAll;
		CollectionView  slPlayerList;
		/// <summary>
		/// Set to an empty list in the constructor, so it is never null after construction.
		/// </summary>
		public List<Common.Models.PlayerStats.StatsList> stateLists;


		MyLabel lblTitle, lblViewAll;
		MyImage RightArrowImage;
		MyLabel lblPlayerRank, lblPlayerName, lblPlayerTeamName, lblPlayerScore;
		 Frame imgLogoFrame;
		public PlayerStateView()
		{
			stateLists = new List<Common.Models.PlayerStats.StatsList>();
			lblTitle = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H1, TextColor = Color.Black, Margin=10 };
			lblViewAll = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Fill, Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H4, TextColor = Color.Black, Text = "View All" };
			// A 90-degree rotation turns the upward arrow image sideways to act as the "View All"
			// chevron.
			RightArrowImage = new MyImage()
			{
				TintColor = Color.FromHex("#3399FF"),
				Source = "greenup.png",
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 20,
				WidthRequest = 20,
				Rotation = 90
			};


			lblPlayerRank = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = CustomStyles.FeatureBoldLabelStyle, FontSize = CustomFonts.H3, TextColor =Color.White  };
			lblPlayerName = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = CustomStyles.FeatureBoldLabelStyle, FontSize = CustomFonts.H1, TextColor = Color.White };
			lblPlayerTeamName = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H4, TextColor = Color.White };
			lblPlayerScore = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = CustomStyles.FeatureBoldLabelStyle, FontSize = CustomFonts.H0, TextColor = Color.White };

			// A CornerRadius of 50 is half of the 100 by 100 size, and with IsClippedToBounds set,
			// the bound content is cropped to a circle.
			imgLogoFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 100,
				WidthRequest = 100,
				CornerRadius = 50,
				HasShadow = false,
				IsClippedToBounds = true,
				Margin = 0,
				Padding = 0,
				BackgroundColor = Color.Transparent,
			};

			
			try
			{
				lblTitle.SetBinding(Label.TextProperty, new Binding("StateTitle"));
				lblPlayerRank.SetBinding(Label.TextProperty, new Binding("PlayerRank"));
				lblPlayerName.SetBinding(Label.TextProperty, new Binding("PlayerName"));
				lblPlayerTeamName.SetBinding(Label.TextProperty, new Binding("TeamName"));

				lblPlayerScore.SetBinding(Label.TextProperty, new Binding("PlayerScore"));
				// Frame derives from ContentView, so PlayerImage must be a View rather than an
				// image source for this binding to display anything.
				imgLogoFrame.SetBinding(ContentView.ContentProperty, new Binding("PlayerImage"));




				// Horizontal row: a zero-spacing column of the four labels on the left, and the
				// logo frame pushed to the right edge by EndAndExpand.
				slPlayerDetail = new StackLayout()
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = CustomColors.CustomBlackHex,
					Orientation = StackOrientation.Horizontal,

					Padding = 10,

					Children ={

						new StackLayout{Spacing=0, Children ={

						   lblPlayerRank,lblPlayerName,lblPlayerTeamName,lblPlayerScore
						}
						},imgLogoFrame
					}
				};


				// A fixed HeightRequest of 300 gives the list a set area, and scrollbars are
				// hidden in both directions.
				slPlayerList = new CollectionView()
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HeightRequest = 300,


				   

					Margin = new Thickness(10, 10, 10, 0),
					VerticalScrollBarVisibility = ScrollBarVisibility.Never,
					HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				};

				slPlayerList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("StatsList"));
				// The row template is also taken from the context, so the bound object decides how
				// each StatsList item is drawn.
				slPlayerList.SetBinding(ItemsView.ItemTemplateProperty, new Binding("PlayerListDataTemplate"));



				slViewAll = new StackLayout()
				{
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Orientation = StackOrientation.Horizontal,
					Spacing = 10,
					Margin = 10,
					Children = {
						lblViewAll,                    
						RightArrowImage
					}
				};

				var tap = new TapGestureRecognizer();
				tap.SetBinding(TapGestureRecognizer.CommandProperty, "ViewAllCommand");
				// The "." path binds the whole BindingContext, so ViewAllCommand receives the
				// bound object itself as its parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

				// Attached to the container, so taps on either the text or the arrow trigger the
				// command.
				slViewAll.GestureRecognizers.Add(tap);

				StackLayout slPlayerStack = new StackLayout()
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children ={slPlayerDetail,slPlayerList},
					IsVisible=false

				};

				// Overrides the initial IsVisible=false once PlayerStackViewVisible resolves.
				slPlayerStack.SetBinding(StackLayout.IsVisibleProperty, new Binding("PlayerStackViewVisible"));

				// Given the same 300 height as the list, so switching between the empty panel and
				// the list keeps the card size about the same.
				StackLayout emptyView = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children={
				new Label {VerticalOptions = LayoutOptions.CenterAndExpand,HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H4, TextColor = Color.Black , Text = "No Stats Available"}
					},
					BackgroundColor = CustomColors.IXVODEXLightGrayV3,
					HeightRequest = 300,
					IsVisible=false          
				};
				emptyView.SetBinding(StackLayout.IsVisibleProperty, new Binding("NoDataViewVisible"));


				// Stacks title, empty panel, player section and link vertically in that order. The
				// margin leaves a white border from the outer wrapper around the header-colored
				// block.
				slMain = new StackLayout
				{
					Padding = 0,
					Spacing = 0,
					BackgroundColor = CustomColors.HeaderBackgroundColor,
					Children = { lblTitle, emptyView, slPlayerStack, slViewAll },
					Margin = new Thickness(5,10,5,10),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};


				var _contentView = new ContentView
				{
					Padding = 0,
					Content = slMain,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor=Color.White
				};

				// Child views inherit this view's BindingContext, so every binding above resolves
				// once the host sets it.
				Content = _contentView;
			}
			catch
			{

			}
		}



	}
}
