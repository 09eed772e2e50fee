/*
 * Builds a list row that shows a circular profile photo, a user name and a radio indicator, all
 * filled by bindings against the row's BindingContext. The constructor creates each view. Inside
 * one try block it then nests the photo in a fixed-size box, attaches the bindings, places the
 * three views in grid columns 0 to 2 and wraps the grid in a white horizontal stack that becomes
 * the cell's View. Unlike the other role cells here, it attaches no tap commands and keeps an
 * empty 5-unit column plus 5 units of right padding.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace RenraRix
{
    public class CaptainRoleCellView : ViewCell
    {
        /// <summary>
        /// Four columns: photo (Auto), name (Star, takes the remaining width), radio (Auto) and an
        /// empty 5-unit gutter, with three 10-unit gaps from ColumnSpacing. Example: a 300-unit row
        /// minus 5 right padding leaves 295, of which 35 + 20 + 5 + 30 = 90 is fixed, so the name
        /// gets about 205 and longer names are cut off with an ellipsis.
        /// </summary>
        readonly Grid grdMainSectionGrid;
        readonly MyLabel lblUserName;
        readonly MyImage radioImage;

        readonly CachedImage profileImage;
        readonly Xamarin.Forms.StackLayout slProfileImage;

        public CaptainRoleCellView()
        {
            grdMainSectionGrid = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (5, GridUnitType.Absolute) }
                        },
                Padding = 0,
                ColumnSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            lblUserName = new MyLabel
            {
                Style = CustomStyles.GroupPlayListLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
               
            };

            // The unchecked image is only the initial value; once a BindingContext is set, the
            // SelectedImageSource binding replaces it.
            radioImage = new MyImage
            {
                Source = CustomImages.RadioUncheckImageSource,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                HeightRequest = 20
            };

            // Loads ProfilePhoto through FFImageLoading: it caches for one hour, retries up to 3
            // times 500 ms apart and decodes at the 35-unit view size. It shows the person icon
            // while loading or on error, and that icon is also cut to a circle because
            // TransformPlaceholders is set.
            profileImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 35,
                MinimumHeightRequest = 35,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                LoadingPlaceholder = CustomImages.PersonIconSource,
                ErrorPlaceholder = CustomImages.PersonIconSource,
                Transformations = new List<ITransformation> { new CircleTransformation() }
            };

            slProfileImage = new StackLayout()
            {
                HeightRequest = 35,
                MinimumHeightRequest = 35,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
            };

            try
            {
                slProfileImage.Children.Add(profileImage);

                profileImage.SetBinding(CachedImage.SourceProperty, new Binding("ProfilePhoto"));
                radioImage.SetBinding(Image.SourceProperty, new Binding("SelectedImageSource"));
                lblUserName.SetBinding(Label.TextProperty, new Binding("Text"));
                radioImage.SetBinding(Image.IsVisibleProperty, "ShowCheckBox");

                grdMainSectionGrid.Children.Add(slProfileImage, 0, 0);
                grdMainSectionGrid.Children.Add(lblUserName, 1, 0);
                grdMainSectionGrid.Children.Add(radioImage, 2, 0);

                var stackView = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0,0,5,0),
                    Orientation = StackOrientation.Horizontal
                };

                stackView.Children.Add(grdMainSectionGrid);
                stackView.BackgroundColor = Color.White;
                View = stackView;
            }
            catch(Exception)
            {
            }
        }
    }
}
