/*
 * Builds one row of a ranked player list in code: the rank, a picture or an initials badge, the
 * name with the team beneath it, and the score. The constructor creates the controls and binds
 * each one to a property of the row's BindingContext, named as a string. It then lays them out in
 * a four-column grid with a thin separator underneath and makes that grid the view's content. The
 * controls are never set directly; their values change only through the bindings.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public class PlayerListDataTemplate : ContentView
    {

        /// <summary>
        /// The controls are created once for each row in the constructor and kept as fields, and
        /// only the constructor uses them.
        /// </summary>
        MyLabel lblRank;
        CircleImage imgLogo;
        MyLabel PlayerShortNameImage;
        PancakeView PlayerShotyNameFrame;
        MyLabel lblName;
        MyLabel lblTeamName;
        MyLabel lblScore;
        Grid gridPlayerDetail;
        BoxView boxView;

        public PlayerListDataTemplate()
        {
            lblRank = new MyLabel {VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Style = CustomStyles.FeatureBoldLabelStyle, TextColor=Color.Black, FontSize= CustomFonts.H1 };
            imgLogo = new CircleImage { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest=40, WidthRequest=40, Aspect=Aspect.AspectFill, BackgroundColor = Color.Transparent};


            PlayerShortNameImage = new MyLabel { Style = CustomStyles.FeatureBoldLabelStyle, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor=Color.White, FontSize=CustomFonts.H4 };
            // A 40 by 40 view with a corner radius of 20 and clipping turned on forms a circular
            // badge, and the label inside fills it so the initials sit in the centre.
            PlayerShotyNameFrame = new PancakeView { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 40, WidthRequest = 40, CornerRadius = 20, IsClippedToBounds = true, Margin=0,Padding=0, BackgroundColor=Color.Red };

            lblName = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Style = CustomStyles.FeatureBoldLabelStyle, TextColor = Color.Black, FontSize = CustomFonts.H1 };
            lblTeamName = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H3 };
            lblScore = new MyLabel { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Style = CustomStyles.FeatureBoldLabelStyle, TextColor = Color.Black ,FontSize = CustomFonts.H1 };

            gridPlayerDetail = new Grid();
            // The star columns share whatever width is left after the Auto name column and the
            // three 10-unit gaps, in a 1:40:1 ratio. With 420 units left, the rank, picture and
            // score columns get 10, 400 and 10.
            gridPlayerDetail.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) });
            gridPlayerDetail.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(40, GridUnitType.Star) });
            gridPlayerDetail.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto) });
            gridPlayerDetail.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) });
            gridPlayerDetail.RowDefinitions.Add(new RowDefinition {Height = new GridLength(40, GridUnitType.Auto) });
            gridPlayerDetail.ColumnSpacing = 10;
            gridPlayerDetail.Margin = new Thickness(0, 0, 0, 5); 
            gridPlayerDetail.VerticalOptions = LayoutOptions.FillAndExpand;
            gridPlayerDetail.HorizontalOptions = LayoutOptions.FillAndExpand;


            boxView = new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.LightGray };

            try
            {
                // Binding paths are plain strings resolved against the inherited BindingContext,
                // so a misspelt path gives no compile error and simply leaves the control at its
                // default value.
                lblRank.SetBinding(Label.TextProperty, "Rank");
                imgLogo.SetBinding(CircleImage.SourceProperty, "ParticipantImageUrl");

                // The picture and the initials badge share cell (1,0), and each takes its
                // visibility from a separate property, so the data decides which one shows. If
                // both are visible, the badge is drawn on top because it is added later.
                imgLogo.SetBinding(BoxView.IsVisibleProperty, "ParticipantImageUrlVisible");
                PlayerShortNameImage.SetBinding(Label.TextProperty, "Initials");
                PlayerShortNameImage.SetBinding(Label.BackgroundColorProperty, "InitialsBackgroundColor");

                PlayerShotyNameFrame.Content = PlayerShortNameImage;
                PlayerShotyNameFrame.SetBinding(PancakeView.IsVisibleProperty, "InitialsVisible");

                lblName.SetBinding(Label.TextProperty, "ParticipantName");
                lblTeamName.SetBinding(Label.TextProperty, "SubParticipantName");
                lblScore.SetBinding(Label.TextProperty, "TotalValue");



                StackLayout stackLayoutName = new StackLayout {Spacing = 0, HorizontalOptions = LayoutOptions.Fill };
                stackLayoutName.Children.Add(lblName);
                stackLayoutName.Children.Add(lblTeamName);


                // The separator gets row 1 and a span of all four columns before it is added,
                // because the Add overload used for it takes no position.
                Grid.SetRow(boxView, 1);
                Grid.SetColumnSpan(boxView, 4);

                gridPlayerDetail.Children.Add(lblRank, 0, 0);
                gridPlayerDetail.Children.Add(imgLogo, 1, 0);
                gridPlayerDetail.Children.Add(PlayerShotyNameFrame, 1, 0);
                gridPlayerDetail.Children.Add(stackLayoutName, 2, 0);
                gridPlayerDetail.Children.Add(lblScore, 3, 0);
                gridPlayerDetail.Children.Add(boxView);

                // Content is set last so the finished grid is what shows. Once the row's
                // BindingContext is set, it flows down to every bound control.
                this.Content = gridPlayerDetail;

            }
            catch (Exception)
            {

            }
        }
    }
}
