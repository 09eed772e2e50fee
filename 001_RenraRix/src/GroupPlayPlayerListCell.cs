/*
 * Builds a list row for a group-play player: a label bound to the item's Title and an image bound
 * to its SelectedImageName, placed in a grid that is wrapped in a horizontal stack and set as the
 * cell's View. Both bindings resolve against the BindingContext the list gives each row.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class GroupPlayPlayerListCell : ViewCell
    {
        public string Value { get; set; }

        Grid grdMainSectionGrid;

        MyLabel PlayerName;
        MyImage img;

        public GroupPlayPlayerListCell()
        {
            // Columns are a 5-unit margin, a star column that takes the remaining width, a 20-unit
            // image slot and a closing 5-unit margin.
            grdMainSectionGrid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Absolute) },
                        new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Absolute) },
                        new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Absolute) },
                    },
                Padding = 0,
                ColumnSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            PlayerName = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle };
            img = new MyImage() { Source = CustomImages.InactiveWizardImageSource };
            // Once the row's BindingContext supplies SelectedImageName, this binding replaces the
            // inactive image set above.
            img.SetBinding(Image.SourceProperty, new Binding("SelectedImageName"));
            PlayerName.SetBinding(Label.TextProperty, new Binding("Title"));
            // Children.Add takes column then row, so the name goes in star column 1 and the image
            // in fixed column 2, both in row 0.
            grdMainSectionGrid.Children.Add(PlayerName, 1, 0);
            grdMainSectionGrid.Children.Add(img, 2, 0);
            // Set the View
            View = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                Children ={
                    grdMainSectionGrid
                }
            };
        }
    }
}
