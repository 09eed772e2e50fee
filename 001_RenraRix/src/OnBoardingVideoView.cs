/*
 * Builds the onboarding carousel page that plays a video: a VideoPlayerView filling the layout,
 * header text bound to a CarouselModel over it, and Sign In and Create Account buttons pinned to
 * the bottom. The layout is a proportional AbsoluteLayout exposed as View, stacked in the order
 * video, text, buttons. SetupView caches the bound CarouselModel on each binding-context change.
 * ManageVideo later reads that cached model's StopVideo flag to pause or resume the player, so it
 * does nothing until a CarouselModel is bound.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using RenraRix.Common;
using Rg.Plugins.Popup.Services;

namespace RenraRix
{
    public class OnBoardingVideoView : ContentView
    {
        CarouselModel context = null;
        public AbsoluteLayout View;
        VideoPlayerView player;
        bool playstatus;
        public OnBoardingVideoView()
        {
            View = new AbsoluteLayout();
            player = new VideoPlayerView();
            #region Feed Image Stack
            var bgImage = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding=new Thickness(0)
            };

            // The player runs with no on-screen controls, full screen and autoplaying, and takes
            // its file from the bound VideoUrl.
            player.VideoPlayer.AddVideoController = false;
            player.VideoPlayer.SetBinding(
                MyVideoPlayer.FileSourceProperty, nameof(CarouselModel.VideoUrl));
            player.ClassId = "vplayer";
            player.VideoPlayer.FullScreen = true;
            player.VideoPlayer.AutoPlay = true;
            // The player is wrapped in a zero-spacing, zero-padding stack, so that the stack
            // receives the full-page bounds set below.
            bgImage.Children.Add(player);
            #endregion

            var headerLabel = new MyLabel
            {
                Style = CustomStyles.IntroductionLabelStyle
            };
            headerLabel.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.Header));

            var subHeaderLabel = new MyLabel
            {
                Style = CustomStyles.IntroductionLabelStyle
            };
            subHeaderLabel.SetBinding(MyLabel.TextProperty, nameof(CarouselModel.SubHeader));


            AbsoluteLayout.SetLayoutFlags(bgImage, AbsoluteLayoutFlags.All);

            AbsoluteLayout.SetLayoutBounds(bgImage, new Rectangle(0, 0, 1, 1));

            var topStackLayout = new StackLayout
            {
                Spacing = 20,
                Children = {
                    headerLabel,subHeaderLabel
                },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout.SetLayoutFlags(topStackLayout, AbsoluteLayoutFlags.All);
            // Same bounds as on the image page: 35% of the height, top at 0.0975 of it, full
            // width.
            AbsoluteLayout.SetLayoutBounds(topStackLayout, new Rectangle(0.5, 0.15, 1, 0.35));

            View.Children.Add(bgImage);
            View.Children.Add(topStackLayout);

            #region Login And Register Button
            #region Sign In
            var RegisterBtn = new MyButton()
            {
                Text = "Sign In",
                BackgroundColor = Color.Gray,
                TextColor = Color.White
            };
            // RegisterBtn holds the Sign In button; its click goes to LoginButton_Clicked and so
            // to the login screen.
            RegisterBtn.Clicked += LoginButton_Clicked;
            #endregion
            #region Create Account
            var LoginBtn = new MyButton()
            {
                Text = "Create Account",
                BackgroundColor = Color.Silver,
                TextColor = Color.White
            };
            // LoginBtn holds the Create Account button, which is routed to registration.
            LoginBtn.Clicked += RegisterButton_Clicked;
            #endregion
            var btnStackLayout = new StackLayout
            {
                Spacing = 12,
                Children = { RegisterBtn,LoginBtn },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(70,0,70,0)
            };
            AbsoluteLayout.SetLayoutFlags(btnStackLayout, AbsoluteLayoutFlags.All);
            // A proportional y of 1 pins the block's bottom to the layout's bottom, so on 800 high
            // it is 176 tall and starts at 624.
            AbsoluteLayout.SetLayoutBounds(btnStackLayout, new Rectangle(0.5, 1, 1, 0.22));
            #endregion

            View.Children.Add(btnStackLayout);
            this.Content = View;
        }

        /// <summary>
        /// Reads StopVideo only when called; nothing here watches the flag, so a change takes
        /// effect at the next call.
        /// </summary>
        public  void ManageVideo()
        {
            if (context != null)
            {
                if (context.StopVideo)
                {
                     player.VideoPlayer.PlayerAction = VideoState.PAUSE;
                }
                else
                {
                     // Resumes only from PAUSE, so a player in any other state is left untouched
                     // rather than forced to PLAY.
                     if (player.VideoPlayer.PlayerAction == VideoState.PAUSE)
                    {
                        player.VideoPlayer.PlayerAction = VideoState.PLAY;
                    }
                }
            }
        }


        void RegisterButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenRegistrationScreen();
        }
        void LoginButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenLoginScreen(false);
        }

        protected override void OnBindingContextChanged()
        {
            SetupView();
            base.OnBindingContextChanged();
        }
        public void SetupView()
        {
            // Null when the context is not a CarouselModel, which makes ManageVideo a no-op.
            context = this.BindingContext as CarouselModel;
            if (context != null)
            { }
        }
    }
}
