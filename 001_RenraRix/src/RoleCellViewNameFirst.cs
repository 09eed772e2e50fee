/*
 * Builds a list row with the user name first, then a circular profile photo and a radio indicator,
 * all bound to the row's BindingContext. Construction follows RoleCellView step for step: the same
 * views, bindings and tap commands, and a white horizontal stack as the cell's View. The
 * difference is that the name sits in the Star column 0 and the photo moves to the Auto column 1.
 * Tapping the name or photo runs MemberNameTapped; tapping the radio runs CheckBoxTapped.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace RenraRix
{
    public class RoleCellViewNameFirst : ViewCell
    {
        readonly Grid grdMainSectionGrid;
        readonly MyLabel lblUserName;
        readonly MyImage radioImage;

        readonly CachedImage profileImage;
        readonly Xamarin.Forms.StackLayout slProfileImage;

        private TapGestureRecognizer memberNameTGR;
        private TapGestureRecognizer checkBoxTGR;

        public RoleCellViewNameFirst()
        {
            // Column 0 (Star) takes the width left after the photo column (Auto, 35), the radio
            // column (Auto, 20) and the two 10-unit gaps. The grid itself asks to sit at the end
            // of the row.
            grdMainSectionGrid = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                        },
                Padding = 0,
                ColumnSpacing = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // EndAndExpand right-aligns the name inside its wide column, so it sits next to the
            // photo; long names still truncate at the tail.
            lblUserName = new MyLabel
            {
                Style = CustomStyles.GroupPlayListLabelStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            radioImage = new MyImage
            {
                Source = CustomImages.RadioUncheckImageSource,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                HeightRequest = 20
            };

            // Same FFImageLoading setup as the other role cells: a one-hour cache, 3 retries 500
            // ms apart, and the person icon as a circular loading and error placeholder.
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

                // Both commands resolve against the BindingContext the recognizers get from the
                // views they are attached to below.
                memberNameTGR.SetBinding(TapGestureRecognizer.CommandProperty, "MemberNameTapped");
                checkBoxTGR.SetBinding(TapGestureRecognizer.CommandProperty, "CheckBoxTapped");      
                profileImage.SetBinding(CachedImage.SourceProperty, new Binding("ProfilePhoto"));
                radioImage.SetBinding(Image.SourceProperty, new Binding("SelectedImageSource"));
                lblUserName.SetBinding(Label.TextProperty, new Binding("Text"));
                radioImage.SetBinding(Image.IsVisibleProperty, "ShowCheckBox");

                // The column order differs from the add order: the photo goes to column 1 and the
                // name to column 0, which is what puts the name first.
                grdMainSectionGrid.Children.Add(slProfileImage, 1, 0);
                grdMainSectionGrid.Children.Add(lblUserName, 0, 0);
                grdMainSectionGrid.Children.Add(radioImage, 2, 0);

                profileImage.GestureRecognizers.Add(memberNameTGR);
                lblUserName.GestureRecognizers.Add(memberNameTGR);
                // Only the radio image carries the checkbox recognizer, so it stops responding
                // when ShowCheckBox hides it.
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
