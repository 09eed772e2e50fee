/*
 * Three list cells each build a white, one-row grid that shows one points-table entry from the
 * cell's binding context. PointTableCellView and PointTableTeamCellView show rank, name and points
 * in fixed, flexible and fixed columns. PointTableSportCellView leaves out the rank column. Each
 * cell wraps its labels in StackLayouts styled from CustomStyles, places them in the grid, binds
 * their Text by property name, and sets the outer StackLayout as View.
 */
using RenraRix;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Three-column cell (rank, name, points) that uses PointsTablesStyle for every column stack.
    /// </summary>
    public class PointTableCellView : ViewCell
    {
        public PointTableCellView()
        {
            var BLabelRank = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            // Only the rank stack gets a HeightRequest, set to CustomStyles.RoundButtonHeight; the
            // other two stacks set no height.
            StackLayout BPointslayout = new StackLayout { Children = { BLabelRank }, Style = CustomStyles.PointsTablesStyle, HeightRequest = CustomStyles.RoundButtonHeight };

            // The name may be long, so it wraps to at most two lines and is then cut off with an
            // ellipsis at the end.
            var BkeyNamelayout = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
            };


            #region Header Points rows

            StackLayout BNamelayout = new StackLayout { Children = { BkeyNamelayout }, Padding = new Thickness(5, 0, 0, 0), Style = CustomStyles.PointsTablesStyle };


            var BPointsLabel = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            StackLayout BScorelayout = new StackLayout { Children = { BPointsLabel }, Style = CustomStyles.PointsTablesStyle };


            // The 60-unit columns on either side hold rank and points, and the star column takes
            // what is left. For example, a 360-wide cell minus 10 of padding and two gaps of 2
            // leaves 346, and 226 of that goes to the name.
            var BPointmainlayout = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },

                },
                ColumnSpacing = 2,
                Padding = new Thickness(5, 0, 5, 0)
            };


            // Children.Add takes the column first and then the row, so all three stacks sit in row
            // 0.
            BPointmainlayout.Children.Add(BPointslayout, 0, 0);
            BPointmainlayout.Children.Add(BNamelayout, 1, 0);
            BPointmainlayout.Children.Add(BScorelayout, 2, 0);

            #endregion


            #region header point rows Bindings 

            // The binding paths are plain strings, so renaming a property on the bound item leaves
            // the label empty without any error.
            BLabelRank.SetBinding(Label.TextProperty, "RankForApp");
            BkeyNamelayout.SetBinding(Label.TextProperty, "TeamCategoryName");
            BPointsLabel.SetBinding(Label.TextProperty, "PointsForApp");


            #endregion

            // The grid is wrapped so the whole row fills the cell width on a white background.
            var bll = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Children = { BPointmainlayout }, BackgroundColor = Color.White };

            View = bll;
        }
    }

    /// <summary>
    /// Two-column version with name and points only, for rows that have no rank.
    /// </summary>
    public class PointTableSportCellView : ViewCell
    {
        public PointTableSportCellView()
        {

            var BkeyNamelayout = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
            };


            #region Header Points rows

            StackLayout BNamelayout = new StackLayout { Children = { BkeyNamelayout }, Padding = new Thickness(5, 0, 0, 0), Style = CustomStyles.PointsTablesStyle };


            var BPointsLabel = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            StackLayout BScorelayout = new StackLayout { Children = { BPointsLabel }, Style = CustomStyles.PointsTablesStyle };


            // With no rank stack to carry a HeightRequest, the single row is given an explicit
            // fixed height of CustomStyles.RoundButtonHeight instead.
            var BPointmainlayout = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(CustomStyles.RoundButtonHeight, GridUnitType.Absolute) },
                },
                ColumnSpacing = 2,
                Padding = new Thickness(5, 0, 5, 0)
            };


            // The name goes in column 0 and the points in column 1, so on a 360-wide cell the name
            // column gets 360 − 10 − 2 − 60 = 288.
            BPointmainlayout.Children.Add(BNamelayout, 0, 0);
            BPointmainlayout.Children.Add(BScorelayout, 1, 0);

            #endregion


            #region header point rows Bindings 

            BkeyNamelayout.SetBinding(Label.TextProperty, "TeamCategoryName");
            BPointsLabel.SetBinding(Label.TextProperty, "PointsForApp");


            #endregion

            var bll = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Children = { BPointmainlayout }, BackgroundColor = Color.White };

            View = bll;
        }
    }
    /// <summary>
    /// Same three columns as PointTableCellView, but it uses PointsTablesInnerSLStyle and leaves
    /// the name label untruncated.
    /// </summary>
    public class PointTableTeamCellView : ViewCell
    {
        public PointTableTeamCellView()
        {
            var BLabelRank = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            StackLayout BPointslayout = new StackLayout { Children = { BLabelRank }, Style = CustomStyles.PointsTablesInnerSLStyle, HeightRequest = CustomStyles.RoundButtonHeight };

            // No MaxLines or LineBreakMode is set here, so long names are not held to two lines as
            // in the other cells.
            var BkeyNamelayout = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
            };


            #region Header Points rows

            StackLayout BNamelayout = new StackLayout { Children = { BkeyNamelayout }, Padding = new Thickness(5, 0, 0, 0), Style = CustomStyles.PointsTablesInnerSLStyle };


            var BPointsLabel = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };


            StackLayout BScorelayout = new StackLayout { Children = { BPointsLabel }, Style = CustomStyles.PointsTablesInnerSLStyle };


            // The top padding of 2 is the only padding difference from the first cell's grid.
            var BPointmainlayout = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                },
                ColumnSpacing = 2,
                Padding = new Thickness(5, 2, 5, 0)
            };


            BPointmainlayout.Children.Add(BPointslayout, 0, 0);
            BPointmainlayout.Children.Add(BNamelayout, 1, 0);
            BPointmainlayout.Children.Add(BScorelayout, 2, 0);

            #endregion

            #region header point rows Bindings 

            BLabelRank.SetBinding(Label.TextProperty, "RankForApp");
            BkeyNamelayout.SetBinding(Label.TextProperty, "TeamCategoryName");
            BPointsLabel.SetBinding(Label.TextProperty, "PointsForApp");


            #endregion

            var bl = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Children = { BPointmainlayout }, BackgroundColor = Color.White };


            View = bl;
        }
    }
}
