/*
 * Builds a list row showing a circular profile photo, a user name and a radio indicator, with two
 * tap commands taken from the row's BindingContext. The constructor creates the views and two
 * TapGestureRecognizers. In one try block it then binds the display properties and commands,
 * places the photo, name and radio in grid columns 0 to 2, attaches the recognizers and wraps the
 * grid in a white horizontal stack set as the cell's View. Tapping the photo or the name runs
 * MemberNameTapped; tapping the radio runs CheckBoxTapped.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace RenraRix
{
    public class RoleCellView : ViewCell
    {
        readonly Grid grdMainSectionGrid;
        readonly MyLabel lblUserName;
        readonly MyImage radioImage;

        readonly CachedImage profileImage;
        readonly Xamarin.Forms.StackLayout slProfileImage;

        /// <summary>
        /// One recognizer instance is added to both the photo and the name, so both run the same
        /// MemberNameTapped command.
        /// </summary>
        private TapGestureRecognizer memberNameTGR;
        private TapGestureRecognizer checkBoxTGR;

        public RoleCellView()
        {
            // Three columns: photo (Auto), name (Star, fills what is left) and radio (Auto), with
            // 10 units between columns. In a 300-unit row the fixed parts are 35 + 20 + 20 spacing
            // = 75, leaving about 225 for the name.
            grdMainSectionGrid = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) }
                        },
                Padding = 0,
                ColumnSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            lblUserName = new MyLabel
            {
                Style = CustomStyles.GroupPlayListLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            radioImage = new MyImage
            {
                Source = CustomImages.RadioUncheckImageSource,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                HeightRequest = 20
            };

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
                Transformations = new System.Collections.Generic.List<FFImageLoading.Work.ITransformation> { new CircleTransformation() }
            };

            // Fixed 35 by 35 box around the photo, so column 0 is sized by this box.
            slProfileImage = new StackLayout()
            {
                HeightRequest = 35,
                MinimumHeightRequest = 35,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
            };

            // Create Recognizers and bind
            memberNameTGR = new TapGestureRecognizer();
            checkBoxTGR = new TapGestureRecognizer();

            try
            {
                slProfileImage.Children.Add(profileImage);

                // Command bindings name no source of their own. They resolve against the
                // BindingContext the recognizers inherit from the views they are added to below,
                // so the bound item must expose MemberNameTapped and CheckBoxTapped as ICommand
                // values.
                memberNameTGR.SetBinding(TapGestureRecognizer.CommandProperty, "MemberNameTapped");
                checkBoxTGR.SetBinding(TapGestureRecognizer.CommandProperty, "CheckBoxTapped");      
                profileImage.SetBinding(CachedImage.SourceProperty, new Binding("ProfilePhoto"));
                radioImage.SetBinding(Image.SourceProperty, new Binding("SelectedImageSource"));
                lblUserName.SetBinding(Label.TextProperty, new Binding("Text"));
                radioImage.SetBinding(Image.IsVisibleProperty, "ShowCheckBox");

                grdMainSectionGrid.Children.Add(slProfileImage, 0, 0);
                grdMainSectionGrid.Children.Add(lblUserName, 1, 0);
                grdMainSectionGrid.Children.Add(radioImage, 2, 0);

                // The recognizer is on profileImage, not on the surrounding slProfileImage box, so
                // only taps on the image itself reach the command.
                profileImage.GestureRecognizers.Add(memberNameTGR);
                lblUserName.GestureRecognizers.Add(memberNameTGR);
                // The recognizer sits on radioImage itself, so it only fires while ShowCheckBox
                // keeps the image visible.
                radioImage.GestureRecognizers.Add(checkBoxTGR);

                var stackView = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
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
