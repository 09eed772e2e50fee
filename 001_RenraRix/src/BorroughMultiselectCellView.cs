/*
 * Renders one selectable borough row in a list: a title and a selection image, with a thin
 * separator under them. Text, text colour, image and the tap command all come from bindings on the
 * cell's BindingContext. The tap hands that same context object to the bound command, so selection
 * logic lives in the item, not in this cell.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class BorroughMultiselectCellView : ViewCell
    {
        private Grid grdMainSectionGrid;
        private MyLabel Title;
        private MyImage img;
        private BoxView seperator;
        public string Value { get; set; }

        public BorroughMultiselectCellView()
        {
            // Columns are 5px margin, flexible title, 20px image and 5px margin. The 1px second
            // row holds the separator line.
            grdMainSectionGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                },
                Padding = 0,
                ColumnSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            Title = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
            };

            img = new MyImage()
            {
                Source = CustomImages.InactiveWizardImageSource,
            };

            seperator = new BoxView()
            {
                HeightRequest = 1,
                WidthRequest = 0,
               BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                Margin = new Thickness(5,0,0,0)
            };
            // These paths resolve against the BindingContext the list assigns to each cell, so the
            // item type must expose SelectedImageName, value and SelectedTextColor.
            img.SetBinding(Image.SourceProperty, new Binding("SelectedImageName"));
            Title.SetBinding(Label.TextProperty, new Binding("value"));
            Title.SetBinding(Label.TextColorProperty, new Binding("SelectedTextColor"));

            grdMainSectionGrid.Children.Add(Title, 1, 0);
            grdMainSectionGrid.Children.Add(img, 2, 0);
            grdMainSectionGrid.Children.Add(seperator, 0, 1);
            // The span of 3 starting at column 0 stops short of the last 5px column, leaving a
            // right margin. The 5px left Margin also insets the line from the left edge.
            Grid.SetColumnSpan(seperator, 3);

            TapGestureRecognizer gr = new TapGestureRecognizer();
            gr.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBoroughCommand");
            // Path "." passes the whole bound item as the command parameter.
            gr.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            grdMainSectionGrid.GestureRecognizers.Add(gr);

            StackLayout stackLaoyt = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding =0,
                Orientation = StackOrientation.Horizontal,
                Children = {grdMainSectionGrid}
            };

            View = stackLaoyt;
        }
    }
}
