/*
 * Builds a list cell that shows a circular profile photo, a header-styled name and a small status
 * image side by side in one grid row, all filled by data binding. The photo binds to ProfilePhoto
 * and the name to Text. The image's source and tint bind to SelectedImageName and
 * SelectedImageTintColor on the cell's binding context.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using RenraRix.Common;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;

namespace RenraRix
{
    public class GroupListCell : ViewCell
    {
        Grid grdMainSectionGrid;
        MyLabel lblUserName;
        MyImage img;
        CachedImage ProfileImage;
        public string Value { get; set; }


        public GroupListCell()
        {

            // There are five columns with 5 spacing between them, and the two outer 5-wide columns
            // stay empty as margins. The fixed widths total 90, plus four gaps of 5, so the star
            // column gets whatever is left: a 375-wide cell gives the name 265.
            grdMainSectionGrid = new Grid()
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                        new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                    },
                Padding = 0,
                ColumnSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            lblUserName = new MyLabel()
            {
                Style = CustomStyles.MyHeaderLabelStyle
            };

            img = new MyImage()
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.InactiveWizardImageSource
            };

            // Loaded images are cut to a circle, and with TransformPlaceholders the default user
            // image shown while loading or after a failure is cut the same way. A failed load is
            // retried up to three times, 500 ms apart, and results are cached for one hour.
            ProfileImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 100,
                DownsampleToViewSize = true,
                Aspect = Aspect.Fill,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                LoadingPlaceholder = CustomImages.DefaultUserImageSource,
                ErrorPlaceholder = CustomImages.DefaultUserImageSource,
                Transformations = new List<FFImageLoading.Work.ITransformation>() { new CircleTransformation() }

            };

            // The 10 padding on every side leaves the photo 40 wide inside its 60-wide column.
            Frame profilePhotoFrame = new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
                Content = ProfileImage,
                HasShadow = false,
                BackgroundColor = Color.White,
                OutlineColor = Color.Transparent
            };

            ProfileImage.SetBinding(CachedImage.SourceProperty, new Binding("ProfilePhoto"));
            // The theme tint is only a starting value, because the binding set next replaces it
            // with SelectedImageTintColor from the binding context.
            img.TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex);
            img.SetBinding(MyImage.TintColorProperty, new Binding("SelectedImageTintColor"));
            img.SetBinding(MyImage.SourceProperty, new Binding("SelectedImageName"));
            lblUserName.SetBinding(Label.TextProperty, new Binding("Text"));

            grdMainSectionGrid.Children.Add(profilePhotoFrame, 1, 0);
            grdMainSectionGrid.Children.Add(lblUserName, 2, 0);
            grdMainSectionGrid.Children.Add(img, 3, 0);

            StackLayout MainLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                Children = { grdMainSectionGrid }
            };

            View = MainLayout;
        }
    }
}
