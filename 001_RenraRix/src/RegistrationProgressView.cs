/*
 * Draws a six-segment horizontal progress strip. The constructor builds a one-row grid of six
 * equal-width columns, puts one box in each, and then calls BindProgress to colour the boxes for
 * the step passed in. BindProgress reads ProgressStep, paints the first ProgressStep boxes with
 * CustomMaroonHex and paints the rest with CustomTransMaroonHex. Changing ProgressStep later does
 * not repaint anything by itself, so BindProgress has to be called again afterwards.
 */
using System;
using Xamarin.Forms;

namespace RenraRix
{
    public class RegistrationProgressView : ContentView
    {
        /// <summary>
        /// The six segments, left to right. BindProgress repaints them after construction, so they
        /// are kept as fields rather than locals.
        /// </summary>
        BoxView ProgressBox1;
        BoxView ProgressBox2;
        BoxView ProgressBox3;
        BoxView ProgressBox4;
        BoxView ProgressBox5;
        BoxView ProgressBox6;

        /// <summary>
        /// The expected range is 1 to 6. Any other value, such as 0 or 7, matches no branch in
        /// BindProgress and leaves the boxes with whatever colour they already had. Right after
        /// construction that colour is transparent.
        /// </summary>
        public int ProgressStep { get; set; }

        public RegistrationProgressView(int Progress)
        {
            this.ProgressStep = Progress;

            var ContainerStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
            };

            // Star widths of 1 split the available width evenly, so each segment takes one sixth.
            // Zero column spacing makes the filled segments read as one continuous bar. The single
            // row is a fixed 4 units tall on phones and 6 units on other devices.
            Grid progressLayer = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength ( (Device.Idiom == TargetIdiom.Phone ? 4 :  6), GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
            };


            // Each box starts transparent and gets its real colour only from BindProgress. Its
            // height request uses the same phone-or-other choice as the grid row, so the box fills
            // the row exactly.
            ProgressBox1 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ProgressBox2 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ProgressBox3 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ProgressBox4 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ProgressBox5 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ProgressBox6 = new BoxView
            {
                HeightRequest = (Device.Idiom == TargetIdiom.Phone ? 4 : 6),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The column index equals the segment's position from the left, and the row is always
            // 0.
            progressLayer.Children.Add(ProgressBox1, 0, 0);
            progressLayer.Children.Add(ProgressBox2, 1, 0);
            progressLayer.Children.Add(ProgressBox3, 2, 0);
            progressLayer.Children.Add(ProgressBox4, 3, 0);
            progressLayer.Children.Add(ProgressBox5, 4, 0);
            progressLayer.Children.Add(ProgressBox6, 5, 0);
            ContainerStackLayout.Children.Add(progressLayer);

            // This call must come after all six boxes are created, because BindProgress
            // dereferences every one of them.
            BindProgress();

            this.Content = ContainerStackLayout;
        }

        public void BindProgress()
        {
            // Each branch fills boxes 1 through ProgressStep with the strong colour and the rest
            // with the lighter one. For example, at step 3 boxes 1 to 3 become CustomMaroonHex and
            // boxes 4 to 6 become CustomTransMaroonHex.
            if (ProgressStep == 1)
            {
                ProgressBox1.BackgroundColor = CustomColors.CustomMaroonHex;
                // A chained assignment evaluates right to left, so all five boxes receive the same
                // colour value.
                ProgressBox2.BackgroundColor = ProgressBox3.BackgroundColor = ProgressBox4.BackgroundColor = ProgressBox5.BackgroundColor = ProgressBox6.BackgroundColor = CustomColors.CustomTransMaroonHex;


                
            }
            else if (ProgressStep == 2)
            {
                ProgressBox1.BackgroundColor = ProgressBox2.BackgroundColor = CustomColors.CustomMaroonHex;
                ProgressBox3.BackgroundColor = ProgressBox4.BackgroundColor = ProgressBox5.BackgroundColor = ProgressBox6.BackgroundColor = CustomColors.CustomTransMaroonHex;

            }
            else if (ProgressStep == 3)
            {
                ProgressBox1.BackgroundColor = ProgressBox2.BackgroundColor = ProgressBox3.BackgroundColor = CustomColors.CustomMaroonHex;
                ProgressBox4.BackgroundColor = ProgressBox5.BackgroundColor = ProgressBox6.BackgroundColor = CustomColors.CustomTransMaroonHex;

            }
            else if (ProgressStep == 4)
            {
                ProgressBox1.BackgroundColor = ProgressBox2.BackgroundColor = ProgressBox3.BackgroundColor = ProgressBox4.BackgroundColor = CustomColors.CustomMaroonHex;
                ProgressBox5.BackgroundColor = ProgressBox6.BackgroundColor = CustomColors.CustomTransMaroonHex;

            }
            else if (ProgressStep == 5)
            {
                ProgressBox1.BackgroundColor = ProgressBox2.BackgroundColor = ProgressBox3.BackgroundColor = ProgressBox4.BackgroundColor = ProgressBox5.BackgroundColor = CustomColors.CustomMaroonHex;
                ProgressBox6.BackgroundColor = CustomColors.CustomTransMaroonHex;
            }
            else if (ProgressStep == 6)
            {
                // The last step fills every segment, so no box is given the lighter colour.
                ProgressBox1.BackgroundColor = ProgressBox2.BackgroundColor = ProgressBox3.BackgroundColor = ProgressBox4.BackgroundColor = ProgressBox5.BackgroundColor = ProgressBox6.BackgroundColor = CustomColors.CustomMaroonHex;
            }
        }
    }
}
