/*
 * A tappable checkbox built from an image and a label in a two-column grid. The state lives in
 * _checked and shows only through the image tint: transparent when unchecked, a filter or theme
 * colour when checked. A tap anywhere on the grid flips the state, re-tints the image and raises
 * CheckChanged with the new value. Setting Checked in code re-tints without raising the event.
 * Until one of these runs, the image keeps its default tint, even though _checked starts false.
 */
using RenraRix.Common;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    public class RoundCheckbox : ContentView
    {
        private MyImage checkUncheckImage;
        private MyLabel controlLabel;
        private TapGestureRecognizer checkTGR;
        public EventHandler<bool> CheckChanged { get; set; }

        private bool _checked { get; set; }
        /// <summary>
        /// Setting Checked in code updates the tint but does not raise CheckChanged. Only a tap
        /// raises it.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _checked;
            }

            set
            {
                _checked = value;
                if (!_checked)
                    checkUncheckImage.TintColor = Color.Transparent;
                else
                {
                    // The colour comes from the finder home page's static FilterActionColour when
                    // one is set. Otherwise it uses AppThemeColor1, with PrimaryColorHex as the
                    // fallback for that string.
                    if (BEActivityFinderHomePage.FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour != null)
                        checkUncheckImage.TintColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour);
                    else
                        checkUncheckImage.TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.PrimaryColorHex);
                }

            }
        }
        public RoundCheckbox(string label)
        {
            // The image source never changes. Checked and unchecked differ only by TintColor.
            checkUncheckImage = new MyImage
            {
                Source = CustomImages.RadioUncheckImageSource,
                HeightRequest = 20,
                WidthRequest = 20
            };
            controlLabel = new MyLabel
            {                
                Style = CustomStyles.ActivityFinderFilterLabelStyle,                
                Margin = 0
            };
            controlLabel.Text = label;
            // A fixed 30-unit first column holds the 20 by 20 image, and the label takes the rest
            // of the width.
            Grid grid = new Grid
            {
                Padding = 0,
                ColumnSpacing = 5,
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
            };
            grid.Children.Add(checkUncheckImage, 0, 0);
            grid.Children.Add(controlLabel, 1, 0);
            checkTGR = new TapGestureRecognizer();
            checkTGR.Tapped +=CheckTGR_Tapped;
            // The recognizer is on the grid, so taps on the label toggle the box too.
            grid.GestureRecognizers.Add(checkTGR);
            Content = grid;
        }
        /// <summary>
        /// Flips the state directly and repeats the setter's tint logic. A tap from unchecked gives
        /// true, sets the filter or theme tint, then calls subscribers with true.
        /// </summary>
        void CheckTGR_Tapped(object sender, EventArgs e) 
        {
            _checked = !_checked;
            if (_checked)
            {
                if (BEActivityFinderHomePage.FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour != null)
                    checkUncheckImage.TintColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour);
                else
                    checkUncheckImage.TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.PrimaryColorHex);
            }
            else
                checkUncheckImage.TintColor = Color.Transparent;
            CheckChanged?.Invoke(this, _checked);
        }        
    }
}
