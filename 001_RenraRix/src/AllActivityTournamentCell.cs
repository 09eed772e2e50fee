/*
 * Builds one tappable row for a tournament in an activity list, laid out as a two-column grid.
 * Column 0 holds a favourite star; column 1 holds the name with an optional Enter button and lock
 * icon; a separator runs across the second row. The item's flags decide which controls show and
 * what a tap does. Both the button and the row tap can open the linked group play page. Any
 * exception raised in either handler is caught and discarded.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Community.SubView;

namespace RenraRix
{
    public class AllActivityTournamentCell : ContentView
    {
        public AllActivityTournamentCell(TournamentListItem item)
        {
            MyLabel lblName = new MyLabel
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                Text = item.Name,
                LineBreakMode = LineBreakMode.WordWrap
            };

            // Shown only when the item allows sign-up and the GroupPlayId check passes. The same
            // pair of conditions, with the IsNotNullAndEmpty check, guards the group play branch
            // of the row tap.
            MyButton registerButton = new MyButton
            {
                Text = "Enter",
                Style = CustomStyles.ThinAdminButtonStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = CustomColors.PrimaryColorHex,
                BorderColor = CustomColors.PrimaryColorHex,
                IsVisible = (item.CanSignUp && item.GroupPlayId.IsNotNullOrEmpty()),
                ClassId = "1"
            };
            // Marks items the user cannot open; it is visible exactly when the row tap would show
            // the subscription alert instead of navigating.
            var lockImgButton = new MyImage()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = CustomImages.LockBlackImgSource,
                IsVisible = !item.CanOpenItem
            };
            var topSubView = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8, 0, 8),
                Spacing = 10,
                Children = { lblName, registerButton, lockImgButton}
            };

            // The first column is Auto-sized so the star takes only its own width, and the Star
            // column gives the rest of the row to the name and buttons. Both rows are Auto, so the
            // row height follows its content.
            var mainContent = new Grid()
            {
                ColumnDefinitions = {
                 new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                 new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
             },
                RowDefinitions = {
  new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
  new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            },
                Style = CustomStyles.NewAllActivityGroupPlayCellGridStyle,
                RowSpacing = 0
            };

            var favoriteSubView = new FavoriteSubView();
            // The favourite state is seeded from the item's IsFavorite flag. The id, user and
            // community values identify which tournament the star refers to.
            var favModel = new ManuallyFavoriteInput
            {
                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = item.Id,
                UserName = Settings.UserName,
                ActivityType = ActivityType.Tournament,
                IsFav = item.IsFavorite
            };
            favoriteSubView.LoadData(favModel);
            favoriteSubView.UpdateImageSize(CustomStyles.ActivityListStarHeight);

            var seperatorLine = new SeparatorView();

            // The star and top row share row 0. The separator sits in row 1 and spans both
            // columns, so it runs under the star as well.
            mainContent.Children.Add(favoriteSubView, 0, 0);
            mainContent.Children.Add(topSubView, 1, 0);
            mainContent.Children.Add(seperatorLine, 0, 1);
            Grid.SetColumnSpan(seperatorLine, 2);
            registerButton.Clicked += async (sender, e) =>
            {
                try
                {
                    await item.GroupPlayId.OpenGroupPlayDetailPage();
                }
                catch (Exception)
                {
                }
            };

            //Handle Tap on cell
            TapGestureRecognizer gr = new TapGestureRecognizer();
            // Tap routing: a locked item shows the alert. An open item that is Active or
            // NotStarted pushes the tournament page. Any other state opens the group play page,
            // but only when there is a group play id and sign-up is allowed; otherwise the tap
            // does nothing.
            gr.Tapped += async (sender, e) =>
            {
                try
                {
                    if (item.CanOpenItem)
                    {
                        if (item.TournamentState == ActivityState.Active || item.TournamentState == ActivityState.NotStarted)
                        {
                            // Favourite state is read from favoriteSubView when the tap happens,
                            // not from item.IsFavorite.
                            Application.Current.MainPage.Navigation.PushAsync(new TournamentDisplay(item.Id, null, favoriteSubView.IsFav));
                        }
                        else
                        {
                            if(item.GroupPlayId.IsNotNullAndEmpty() && item.CanSignUp)
                                await item.GroupPlayId.OpenGroupPlayDetailPage();
                        }
                    }
                    else
                    {
                        // The casts require the main page to be a NavigationPage whose current
                        // page is a CustomContentPage. Otherwise an InvalidCastException is thrown
                        // and the catch below ends the handler with no alert.
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp,ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }
                }
                catch (Exception)
                {
                }
            };

            mainContent.GestureRecognizers.Add(gr);

            Content = mainContent;
        }
    }
}
