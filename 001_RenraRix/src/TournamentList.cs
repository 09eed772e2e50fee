/*
 * Builds a page listing the current community's tournaments in a scrolling column between a header
 * and footer. The constructor lays out the views and starts a load, and OnAppearing starts another
 * only when the shared FavouriteActivityChanged flag is set. Each load fetches the list for the
 * user and club, marks which items can open, and fills the column with cells.
 */
using System;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.ViewModels;
using Stripe;
using Xamarin.Forms;

namespace RenraRix
{
	public class TournamentList : CustomContentPage
	{
		private PopupLayoutModel.LoadingView ProgressLoadingView;
		private HeaderView MyHeader;
		private FooterView MyFooter;
		private HeaderWithLableView HeaderView;
		private StackLayout CurrentTournamentListView;
		public TournamentList()
		{
			ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
			MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
			MyFooter = new FooterView();
			HeaderView = new HeaderWithLableView();
			CurrentTournamentListView = new StackLayout
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0
			};
			NavigationPage.SetHasNavigationBar(this, false);
			HeaderView.HeaderlblText.Text = Helpers.Settings.CurrentCommunityName + " - " + MethodExtensions.TournamentTitleString;
			ContentView PageView = new ContentView
			{
				VerticalOptions=LayoutOptions.FillAndExpand,
				HorizontalOptions=LayoutOptions.FillAndExpand,
				Content = new ScrollView { Padding=0,Content=new StackLayout { Spacing=0, Children = { HeaderView, CurrentTournamentListView} } }
			};
			StackLayout MainStackLayout = new StackLayout
			{
				Spacing=0,
				BackgroundColor= Color.White,
					Children =
					{
						MyHeader,
						PageView,
						MyFooter
					}
			};
			PageContent = MainStackLayout;
			UpdateContent();
			Content.SizeChanged += delegate {
			};
			// LoadTournaments is async void, so the constructor returns before the list arrives;
			// the loading popup covers the wait.
			LoadTournaments();
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Reloads only when favourites changed; LoadTournaments resets the flag as it starts
			// and again once it finishes.
			if (MethodExtensions.FavouriteActivityChanged)
			{
				LoadTournaments();
			}
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			GC.Collect();
		}
		async void LoadTournaments()
		{
			MethodExtensions.FavouriteActivityChanged = false;
			// Clearing first keeps a reload from adding to the cells of the previous load.
			CurrentTournamentListView.Children.Clear();
			TournamentServices tournamentServices = new TournamentServices();
			ShowPopup(ProgressLoadingView, true);
			// Uses the part of the community id after the first "/", so "communities/12" gives
			// "12"; with no "/", IndexOf returns -1 and the whole id is used.
			var ClubId = Helpers.Settings.CurrentCommunityId.Substring(Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1);
			Common.Models.Tournament.ListTournamentsView ListView = await tournamentServices.GetTournamentList(Helpers.Settings.UserName, ClubId);
			// A null result and an empty list both end in the single "No tournament found"
			// message.
			if (ListView != null && ListView.CurrentTournaments.Count > 0)
			{
				foreach (Common.TournamentListItem c in ListView.CurrentTournaments)
				{
					// An item opens when the list has the upgraded feature or its id, with the
					// collection name stripped, is in FreeInstanceIds; otherwise CanOpenItem is
					// left as it came.
					if (ListView.HasUpgradedFeature || (ListView.FreeInstanceIds.IsNotNull() && ListView.FreeInstanceIds.Contains(c.Id.StripCollectionName())))
					{
						c.CanOpenItem = true;
					}
					AllActivityTournamentCell cell = new AllActivityTournamentCell(c);
					CurrentTournamentListView.Children.Add(cell);
					CurrentTournamentListView.Children.Add(new SeparatorView());
				}
			}
			else
			{
				CurrentTournamentListView.Children.Add(new MessageInnerCell("No tournament found"));
			}
			ClosePopup();
			MethodExtensions.FavouriteActivityChanged = false;
		}

	}
}
