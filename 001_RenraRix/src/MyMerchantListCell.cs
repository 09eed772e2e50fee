/*
 * A list cell that shows a name and a balance side by side, bound to the Text and Balance
 * properties of the row's BindingContext; the grid keeps 5-unit margins and gives the balance a
 * fixed 40-unit column.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class MyMerchantListCell : ViewCell
    {
        Grid grdMainSectionGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width=new GridLength(5, GridUnitType.Absolute)},
                new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width=new GridLength(40, GridUnitType.Absolute)},
                new ColumnDefinition{Width=new GridLength(5, GridUnitType.Absolute)},
            },
            Padding = 0,
            ColumnSpacing = 5,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        MyLabel lblUserName = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle };

        MyLabel lblBalance = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
        };
        /// <summary>
        /// Neither bound nor set by the cell itself.
        /// </summary>
        public string Value { get; set; }

        public MyMerchantListCell()
        {
            // These bindings resolve against whatever item the list assigns as this cell's
            // BindingContext, so they update only if that item raises change notifications for
            // Text and Balance.
            lblUserName.SetBinding(Label.TextProperty, new Binding("Text"));
            lblBalance.SetBinding(Label.TextProperty, new Binding("Balance"));
            grdMainSectionGrid.Children.Add(lblUserName, 1, 0);
            grdMainSectionGrid.Children.Add(lblBalance, 2, 0);

            View = new StackLayout
            {
                Children = { grdMainSectionGrid },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Orientation = StackOrientation.Horizontal
            };
        }
    }
}
