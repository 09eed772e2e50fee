/*
 * Builds a points table row from a SelectListItem, with the favourite star in an auto-width column
 * and the table's Text in the remaining width. The grid has a single row and no separator. Value
 * serves as both the favourite activity id and the innerId of the report page that a tap opens in
 * an auto-login web view.
 */
namespace RenraRix
{
    using RenraRix.Common;
    using RenraRix.Common.Models.Users;
    using RenraRix.Helpers;
    using RenraRix.Views.ActivityFinder;
    using RenraRix.Views.Community.SubView;
    using System;
    using Xamarin.Forms;

    public class AllActivityPointsTablesCellView : ContentView
    {
        /// <summary>
        /// Keeps the item for the tap handler, which builds the report URL from its Value.
        /// </summary>
        SelectListItem PointTables { get; set; }

        public AllActivityPointsTablesCellView(SelectListItem item)
        {
            PointTables = item;
            var itemTextLabel = new MyLabel
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                Text = PointTables.Text,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            var stacklayout = new StackLayout
            {
                Padding = new Thickness(10, 8, 0, 8),
                Spacing = 0,
                Children = { itemTextLabel }
            };

            var favSubmanually = new FavoriteSubView();
            var manuallyFavoriteInput = new ManuallyFavoriteInput
            { 
                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = PointTables.Value,
                UserName = Settings.UserName,
                ActivityType = ActivityType.PointsTable,
                IsFav = PointTables.IsFavourite
            };
            favSubmanually.LoadData(manuallyFavoriteInput);
            favSubmanually.UpdateImageSize(CustomStyles.ActivityListStarHeight);

            Grid Cell = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    },
                Style = CustomStyles.NewAllActivityGroupPlayCellGridStyle
            };


            Cell.Children.Add(favSubmanually, 0, 0);
            Cell.Children.Add(stacklayout, 1, 0);

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                try
                {
                    // The URL is plain concatenation. With slug "club", community id "42" and
                    // Value "7", it becomes ServerUrl followed by
                    // "club/42/report-displaypointtable?innerId=7", so ServerUrl supplies any
                    // separator before the slug and Value goes in unencoded. Every tap opens the
                    // page, with no CanOpenItem check.
                    await App.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage
                    (ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/" + "report-displaypointtable" + "?innerId=" + PointTables.Value));
                   
                }
                catch (Exception ex)
                {
                    // Any failure, including navigation, shows the generic error message instead
                    // of throwing out of the async handler.
                    await MethodExtensions.ErrorMessage();
                }
            };

            Cell.GestureRecognizers.Add(tapGestureRecognizer);
            Content = Cell;
        }
    }
}
