/*
 * Builds one league row: a favourite star, the league name, an Enter button for the league's group
 * play and a lock icon, with a separator below. Clicking the button opens that group play. Tapping
 * the row opens the league display for leagues in Main_Event or On_Going state, falls back to the
 * group play page under the button's own conditions, or shows the subscription lock alert for
 * locked items. Errors from both handlers go to CommanException.
 */
namespace RenraRix
{
    using System;
    using RenraRix.ViewModels;
    using RenraRix.ViewModels.PopupLayoutModel;
    using RenraRix.Common;
    using RenraRix.Common.Models.Users;
    using RenraRix.Helpers;
    using RenraRix.Views.Community.SubView;
    using Xamarin.Forms;
    using RenraRix.Views.ActivityFinder;

    public class AllActivityPlayerLeagueCell : ContentView
    {
        public EventHandler<string> GetLink_clicked;

        private LoadingView ProgressLoadingView;

        public AllActivityPlayerLeagueCell(LeagueListItem item)
        {
            this.ProgressLoadingView = new LoadingView("Loading");
          
            var L_cellLabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = item.Name, LineBreakMode = LineBreakMode.WordWrap };

            // The text and colours are fixed. Visibility needs both ShowEnterButton and a
            // non-empty GroupPlayId, so a league with ShowEnterButton true but no group play shows
            // no button.
            MyButton enterButton = new MyButton
            {
                Text = "Enter",
                Style = CustomStyles.ThinAdminButtonStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = CustomColors.PrimaryColorHex,
                BorderColor = CustomColors.PrimaryColorHex,
                IsVisible = item.ShowEnterButton && !String.IsNullOrEmpty(item.GroupPlayId),

            };

            enterButton.ClassId = "1";
            enterButton.Clicked += async (sender, e) =>
            {
                try
                {
                    await item.GroupPlayId.OpenGroupPlayDetailPage();
                }
                catch (Exception ex)
                {
                    ex.CommanException();
                }
            };
            // Shown only for items that cannot be opened, matching the tap branch that shows the
            // subscription alert instead of navigating.
            var lock_img = new MyImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = CustomImages.LockBlackImgSource,
                IsVisible = !item.CanOpenItem
            };

            var tapGestureRecognizer = new TapGestureRecognizer();

            var stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8, 0, 8),
                Spacing = 0,
                Children = { L_cellLabel, enterButton, lock_img }
            };
         
            Grid grid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    },
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
                    },
                Style = CustomStyles.NewAllActivityGroupPlayCellGridStyle,
                RowSpacing = 0
            };
            var favSubmanually = new FavoriteSubView();
            // Built once per cell from the current community id with its collection name stripped,
            // the league id and the item's favourite flag, then handed to the star before the grid
            // is assembled.
            var manuallyFavoriteInput = new ManuallyFavoriteInput
            {
                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = item.LeagueId,
                UserName = Settings.UserName,
                ActivityType = ActivityType.Leagues,
                IsFav = item.IsFavourite
            };
            favSubmanually.LoadData(manuallyFavoriteInput);
            favSubmanually.UpdateImageSize(CustomStyles.ActivityListStarHeight);

            var cellSeparator = new SeparatorView();

            grid.Children.Add(favSubmanually, 0, 0);
            grid.Children.Add(stacklayout, 1, 0);
            grid.Children.Add(cellSeparator, 0, 1);
            Grid.SetColumnSpan(cellSeparator, 2);

            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                try
                {
                    if (item.CanOpenItem)
                    {
                        // A league in Main_Event or On_Going state always opens
                        // PlayerLeagueDisplay, even when it also has a group play, and the star's
                        // IsFav is read when the row is tapped. Other states open the group play
                        // only when it has an id and ShowEnterButton is set; otherwise the tap
                        // does nothing.
                        if (item.LeagueState == ActivityState.Main_Event || item.LeagueState == ActivityState.On_Going)
                        {
                            App.Current.MainPage.Navigation.PushAsync(new PlayerLeagueDisplay(item.LeagueId, favSubmanually.IsFav));
                            return;
                        }
                        else if (item.GroupPlayId.IsNotNullAndEmpty() && item.ShowEnterButton)
                        {
                            await item.GroupPlayId.OpenGroupPlayDetailPage();
                            return;
                        }
                    }
                  else
                    {
                        // Locked items get the subscription alert on the current page. For the
                        // casts to succeed, that page must be a CustomContentPage inside a
                        // NavigationPage main page.
                        await ((CustomContentPage)((NavigationPage)(Application.Current.MainPage)).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");

                    }
                }
                catch (Exception ex) {
                    ex.CommanException();
                }
            };

            grid.GestureRecognizers.Add(tapGestureRecognizer);

            Content = grid;

        }
    }
}
