/*
 * Builds one leaderboard row: a favourite star in the first column, the name and a lock icon in
 * the second, and a separator across a second row. The star is loaded from a ManuallyFavoriteInput
 * built from settings and the leaderboard id. Tapping the row opens one of two result pages,
 * chosen by LeaderboardType. When the item cannot be opened, the tap shows the subscription lock
 * alert instead.
 */
namespace RenraRix
{
    using System;
    using RenraRix.Common;
    using RenraRix.Common.Models.Users;
    using RenraRix.Helpers;
    using RenraRix.ViewModels;
    using RenraRix.Views.Community.SubView;
    using Xamarin.Forms;

    public class AllActivityLeaderboardCellView : ContentView
    {
        public AllActivityLeaderboardCellView(ListLeaderboardItem.DisplayLeaderboardView item)
        {
            var L_cellLabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = item.Name, LineBreakMode = LineBreakMode.WordWrap };

            // The lock shows exactly when the tap is refused, because its visibility and the tap
            // branch both read CanOpenItem.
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

            var stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8, 0, 8),
                Spacing = 0,
                Children = { L_cellLabel, lock_img }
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

            var manuallyFavoriteInput = new ManuallyFavoriteInput
            {
                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = item.Id,
                UserName = Settings.UserName,
                ActivityType = ActivityType.Leaderboard,
                IsFav = item.IsFavourite
            };
            favSubmanually.LoadData(manuallyFavoriteInput);

            favSubmanually.UpdateImageSize(CustomStyles.ActivityListStarHeight);

            var cellSeparator = new SeparatorView();

            grid.Children.Add(favSubmanually, 0, 0);
            grid.Children.Add(stacklayout, 1, 0);
            grid.Children.Add(cellSeparator, 0, 1);
            // Spanning both columns draws the separator under the star as well as the label.
            Grid.SetColumnSpan(cellSeparator, 2);

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                try
                {
                    if (item.CanOpenItem)
                    {
                        // Only the exact, case-sensitive string "MultipleRows" picks the
                        // multi-target page. Any other value, such as "multiplerows" or
                        // "SingleRow", goes to the single-row page, and a null type throws into
                        // the catch. The favourite flag passed on is read from the star when the
                        // row is tapped.
                        if (item.LeaderboardType.Equals("MultipleRows"))
                            App.Current.MainPage.Navigation.PushAsync(new LeaderboardMultiTargetResult(item.Id, item.Name, favSubmanually.IsFav));
                        else
                            App.Current.MainPage.Navigation.PushAsync(new LeaderboardSingleRowResult(item.Id, item.Name, favSubmanually.IsFav));
                    }
                    else
                    {
                        // This needs the main page to be a NavigationPage whose current page is a
                        // CustomContentPage; otherwise the cast throws and the alert is skipped.
                        await ((CustomContentPage)((NavigationPage)(Application.Current.MainPage)).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");

                    }
                }
                catch (Exception) { }
            };

            grid.GestureRecognizers.Add(tapGestureRecognizer);

            Content = grid;
        }
    }
}
