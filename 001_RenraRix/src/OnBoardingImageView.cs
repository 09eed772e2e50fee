/*
 * Builds one onboarding carousel page: a full-size background image with two text blocks laid over
 * it. Each element is bound by property name to a CarouselModel, so the page fills in once such a
 * model becomes its BindingContext. All pieces live in a proportional AbsoluteLayout exposed as
 * View, where children added later draw above the image. A binding-context change re-caches the
 * model through SetupView, and each size allocation copies the allocated width onto View.
 */
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public class OnBoardingImageView : ContentView
    {
        /// <summary>
        /// Current BindingContext as a CarouselModel; null before binding or when the context is
        /// another type.
        /// </summary>
        CarouselModel context = null;
        public AbsoluteLayout View=new AbsoluteLayout();

        public OnBoardingImageView()
        {
#region Feed Image Stack
            var bgImage = new Image()
            {
                Style = CustomStyles.IntroductionImageStyle
            };
            bgImage.SetBinding(Image.SourceProperty, nameof(CarouselModel.ImageUrl));

            var headerLabel = new MyLabel {
                Style = CustomStyles.IntroductionLabelStyle
            };
            headerLabel.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.Header));

            var subHeaderLabel = new MyLabel
            {
                Style = CustomStyles.IntroductionLabelStyle
            };
            subHeaderLabel.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.SubHeader));

            var topStackLayout = new StackLayout
            {
                Spacing = 20,
                Children = {
                    headerLabel,subHeaderLabel
                },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            #endregion

            // Flag All makes x, y, width and height proportions of the layout, so (0, 0, 1, 1)
            // stretches the image over the whole page.
            AbsoluteLayout.SetLayoutFlags(bgImage, AbsoluteLayoutFlags.All);

            AbsoluteLayout.SetLayoutBounds(bgImage, new Rectangle(0, 0, 1, 1));


            AbsoluteLayout.SetLayoutFlags(topStackLayout, AbsoluteLayoutFlags.All);
            // Proportional y puts the top at (H - 0.35H) x 0.15, so on an 800-high layout the
            // block is 280 high and starts at 78; a width of 1 makes it span edge to edge.
            AbsoluteLayout.SetLayoutBounds(topStackLayout, new Rectangle(0.5, 0.15, 1, 0.35));

            View.Children.Add(bgImage); 
            View.Children.Add(topStackLayout);


            var headerText = new MyLabel
            {
                Style = CustomStyles.IntroductionLabelStyle
            };
            headerText.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.Title));

            var subHeaderText = new MyLabel
            {
                Style = CustomStyles.IntroductionLabelStyle,
                FontSize=14
            };
            subHeaderText.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.TitleDesc));

            var labelStack = new StackLayout
            {
                Spacing = 15,
                Children = {
                    headerText,subHeaderText
                },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding=new Thickness(70,0,70,0)
            };

            AbsoluteLayout.SetLayoutFlags(labelStack, AbsoluteLayoutFlags.All);
            // The top lands at (H - 0.25H) x 0.6 = 0.45H, so on 800 high the block spans 360 to
            // 560, below the header block that ends at 358.
            AbsoluteLayout.SetLayoutBounds(labelStack, new Rectangle(0.5, 0.6, 1, 0.25));
             View.Children.Add(labelStack);
            this.Content = View;
        }

        protected override void OnBindingContextChanged()
        {
            SetupView();
            base.OnBindingContextChanged();
        }
        public void SetupView()
        {
            context = this.BindingContext as CarouselModel;
            if (context != null)
            { }
        }

        /// <summary>
        /// Opens the registration screen through the shared helper when invoked as a Clicked
        /// handler.
        /// </summary>
        void RegisterButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenRegistrationScreen();
        }
        void LoginButton_Clicked(object sender, EventArgs e)
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Keeps View's requested width equal to the width this view was given.
            View.WidthRequest = width;
            base.OnSizeAllocated(width, height);
        }
    }
}
