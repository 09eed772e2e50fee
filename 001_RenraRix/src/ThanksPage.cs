/*
 * Builds the onboarding thanks screen in code and sends the user on to the next step. The
 * constructor stacks a header, a centred thanks and description block, and then one action: an
 * add-participant row or an OK button. Both the text and the action depend on the flags in the
 * shared App.OnBoardingDetails. Building the page also clears Settings.IsFirstTime. Each tap
 * handler first resets the shared onboarding state to a non-manager player with a new empty
 * participant list when no participants exist, then pushes the next page onto the main page's
 * navigation stack.
 */
using RenraRix.Helpers;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class ThanksPage : RenraRix.ViewModels.CustomContentPage
    {
        /// <summary>
        /// Backing field for OnBoardingDetails. The property setter raises a change notification
        /// for it under the name "OnBoardingDetails".
        /// </summary>
        private RenraRix.Common.OnBoardingDetailsModel _onBoardingDetails;
        public RenraRix.Common.OnBoardingDetailsModel OnBoardingDetails
        {
            get { return _onBoardingDetails; }  
            set 
            { 
                _onBoardingDetails = value;
                OnPropertyChanged("OnBoardingDetails");
            }
        }

        StackLayout mainLayout, innerStackLayout, participantStackLayout;
        Xamarin.Forms.Image AddButton;
        MyLabel descLabel;
        HeaderView MyHeader;

        public ThanksPage()
        {
            // This fresh model is only a placeholder. Further down, the constructor assigns
            // App.OnBoardingDetails through the property, which also raises the change
            // notification.
            _onBoardingDetails = new  RenraRix.Common.OnBoardingDetailsModel();

            mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(20, 0, 20, 20),
                BackgroundColor = Color.White
            };

            innerStackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 10,
                Padding = new Thickness(0, 50, 0, 80),
            };

            participantStackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = 0
            };

            // Width and height come from the same style constant, so the add icon stays square.
            AddButton = new Xamarin.Forms.Image
            {
                HeightRequest = CustomStyles.RALRINORAddImageSize,
                WidthRequest = CustomStyles.RALRINORAddImageSize,
                Source = CustomImages.CircleAddButtonImageSource,
                HorizontalOptions = LayoutOptions.Start
            };

            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");
            NavigationPage.SetHasNavigationBar(this, false);

            OnBoardingDetails = App.OnBoardingDetails;

            // Android always gets top padding 15. Other platforms ask the IDevice dependency
            // service about a notch: with a notch the top padding is 5, without one it is 20 with
            // a bottom of 5. This means the service is queried only on non-Android platforms.
            MyHeader.Header.Padding = Device.RuntimePlatform== "Android" ? new Thickness(20, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(20, 5, 10, 10) : new Thickness(20, 20, 10, 5);
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;

            // The first-time flag is cleared as soon as the page is built, whether or not the user
            // ever taps an action.
            Settings.IsFirstTime = false;

            var thanksLabel = new MyLabel { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, Text = "THANKS.\nBEFORE WE GET STARTED...", TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
            // This initial text is always overwritten by the if/else chain below. Only that chain
            // adds the manager wording.
            descLabel = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = CustomFonts.RALRINORFontSize12,
                Text = App.OnBoardingDetails.IsAddedByParentOrGuardian ? "Please add a participant and tell us a few details about them. This will help us connect them with the right teams." : "Please tell us a little bit more about yourself. It will help us connect you with the right teams.",
                LineBreakMode = LineBreakMode.WordWrap,
                Style = CustomStyles.RALRINORRegularLabelStyle
            };


            var letsGoButton = new Xamarin.Forms.Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Text = "OK",
                TextColor = Color.Black,
                BackgroundColor = CustomColors.CustomLimeHex,
                BorderColor = CustomColors.CustomLimeHex,
                Style = CustomStyles.RALRINORButtonStyle,
            };
            letsGoButton.Clicked += LetsGoButton_Clicked;


            // The checks run in priority order. If IsAddedByParentOrGuardian and IsManager are
            // both true, the participant wording wins; the manager wording appears only when the
            // parent/guardian flag is false.
            if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                descLabel.Text = "Please add a participant and tell us a few details about them. This will help us connect them with the right teams.";
            }
            else if (App.OnBoardingDetails.IsManager)
            {
                descLabel.Text = "Please tell us a little bit more about yourself. It will help us connect you with the right teams and events.";
            }
            else
            {
                descLabel.Text = "Please tell us a little bit more about yourself. It will help us connect you with the right teams.";
            }


            innerStackLayout.Children.Add(thanksLabel);
            innerStackLayout.Children.Add(descLabel);


            mainLayout.Children.Add(innerStackLayout);

            var addParticipantLabel = new MyLabel { HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, Text = "Add Participants", FontSize = CustomFonts.RALRINORFontSize14, Style = CustomStyles.RALRINORLabelStyle };
            participantStackLayout.Children.Add(AddButton);
            participantStackLayout.Children.Add(addParticipantLabel);

            // The recognizer sits on the whole horizontal row, so tapping either the icon or the
            // "Add Participants" label opens the add-participant flow.
            var aptgr = new TapGestureRecognizer();
            aptgr.Tapped += AddParticipantTGR_Tapped;
            participantStackLayout.GestureRecognizers.Add(aptgr);

            // The same flag that picks the wording decides which single action appears.
            // Parent/guardian users see the add-participant row and never the OK button; everyone
            // else sees only the OK button.
            if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                mainLayout.Children.Add(participantStackLayout);
            } else
            {
                mainLayout.Children.Add(letsGoButton);
            }

            StackLayout stackLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    MyHeader,
                    mainLayout,
                }
            };

           

            // The page never sets Content directly. The assembled layout goes to PageContent, and
            // then UpdateContent is called.
            PageContent = stackLayout;

            UpdateContent();
        }

        private void AddParticipantTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A null or empty list triggers a reset: a new empty collection, role Player and
                // IsManager false. If participants already exist, the role and manager flag are
                // left as they are.
                if (App.OnBoardingDetails.ParticipantList == null || App.OnBoardingDetails.ParticipantList.Count <= 0)
                {
                    App.OnBoardingDetails.ParticipantList = new System.Collections.ObjectModel.ObservableCollection<RenraRix.Common.ParticipantModel>();
                    App.OnBoardingDetails.UserRole = RenraRix.Common.OnBoardingUserRole.Player;
                    App.OnBoardingDetails.IsManager = false;
                }
                // Navigation starts on the application's current main page rather than on this
                // page's own Navigation. The push is not awaited, so the handler returns straight
                // away.
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AddParticipantPage());
            }
            catch (Exception)
            {
            }
        }

        void LetsGoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same reset rule as the add-participant handler. With no participants, the user
                // is treated as a non-manager Player before role selection.
                if (App.OnBoardingDetails.ParticipantList == null || App.OnBoardingDetails.ParticipantList.Count <= 0)
                {
                    App.OnBoardingDetails.ParticipantList = new System.Collections.ObjectModel.ObservableCollection<RenraRix.Common.ParticipantModel>();
                    App.OnBoardingDetails.UserRole = RenraRix.Common.OnBoardingUserRole.Player;
                    App.OnBoardingDetails.IsManager = false;
                }
                // Pushes the role and interest page; as above, the push is not awaited.
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new RoleInterestPage());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Awaits a simple alert dialog. Any exception raised while showing it lands in the empty
        /// catch, so nothing reaches the caller.
        /// </summary>
        async void MaybeLaterTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                await DisplayAlert("Alert", "Maybe Later", "Ok");
            }
            catch (Exception)
            {
            }
        }

    }
}
