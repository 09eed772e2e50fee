/*
 * Builds a reusable page header as a five-column Grid with a back button on the left, a title
 * label or logo in the middle (or, for one header type, on the left), and a hidden filter button
 * on the right. The constructor chooses which pieces to add based on the header type and the title
 * text. Taps on the back button run backPress, which may clean up the navigation stack and pop a
 * page before raising BackButtonHandler. Taps on the filter button raise FilterButtonHandler.
 * UpdateHeaderTitle and FilterVisibility change the header after it is built.
 */
using RenraRix;
using RenraRix.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using RenraRix.Views.Activities.Events;

namespace RenraRix
{
    public class HeaderView : ContentView
    {
      #region Variables
        MyImage imageBack;
        MyImage imgFilter;
        StackLayout slFilterImage;
        StackLayout slBackImage;

        MyImage imageHeader;
        public MyLabel lblHeader;

        Thickness padding;
        Thickness HeaderPadding;

        public event EventHandler<bool> BackButtonHandler;

        public event EventHandler<bool> HomeButtonHandler;

        public event EventHandler<bool> FilterButtonHandler;

        public Grid Header;

        /// <summary>
        /// Grid column that holds the title label or logo. It stays null for the
        /// BeforeLoginWithOnlyBack and Login types, so those headers get neither a title nor a
        /// logo.
        /// </summary>
        int? colIndex;

        TapGestureRecognizer tgrFilter;
       #endregion

        #region Constructure
        /// <summary>
        /// without any params used for AfterSelectCommunityWithBack header type 
        /// default header will consist of the back button and the app logo
        /// </summary>
        public HeaderView() : this(MyHeaderType.AfterSelectCommunityWithBack)
        {

        }
        /// <summary>
        /// header with the given header type and header text
        /// </summary>    
        public HeaderView(MyHeaderType headertype, string headerText = "")
        {
            //back button image set 
            imageBack = new MyImage
            {
                Style = CustomStyles.HeaderBarButtonStyle,
                Source = "right_arrow.png",
                Rotation = 180,
                HeightRequest = 10,
                WidthRequest = 10,
                TintColor = CustomColors.HeaderTintTextColor,
            };
            // Starts with a fixed 15x15 size. Its container slFilterImage is hidden until
            // FilterVisibility(true) is called.
            imgFilter = new MyImage
            {
                Style = CustomStyles.HeaderBarButtonStyle,
                Source = CustomImages.FilterImageSource,
                HeightRequest = 15,
                WidthRequest = 15,
                TintColor = CustomColors.HeaderTintTextColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            slFilterImage = new StackLayout
            {
                Padding = new Thickness(0, 0, 30, 0),
                Spacing = 0,
                HeightRequest = CustomStyles.HeaderGridHight,
                MinimumHeightRequest = CustomStyles.HeaderGridHight,
                IsVisible = false
            };

            // The 30-unit left padding and the header height enlarge the tap area, because the
            // back recognizer is attached to this layout as well as to the 10x10 arrow image.
            slBackImage = new StackLayout
            {
                Padding = new Thickness(30, 0, 0, 0),
                Spacing = 0,
                HeightRequest = CustomStyles.HeaderGridHight,
                MinimumHeightRequest = CustomStyles.HeaderGridHight,
            };

            imageHeader = new MyImage
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = CustomImages.HeaderLogoImageSource,
                TintColor = CustomColors.HeaderLogoColor,
                Margin = 5,
            };

            lblHeader = new MyLabel
            {
                Style = CustomStyles.MyHeaderViewHeaderLabelStyle
            };

            // The two 50-unit outer columns hold the back and filter buttons. The two equal star
            // columns on either side of the Auto column 2 keep the title or logo centred, whatever
            // its width.
            Header = new Grid
            {

                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(50, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(50, GridUnitType.Absolute)},
                },
                RowDefinitions =
                {

                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                },
                Style = CustomStyles.HeaderBarGridStyle,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = 0,
            };

            tgrFilter = new TapGestureRecognizer();

            //back button add to stack layout                                                
            slBackImage.Children.Add(imageBack);

            //filter button add to stack layout 
            slFilterImage.Children.Add(imgFilter);

            //headertext
            lblHeader.Text = headerText;

            //assign tap gester to back image.
            var backBtnTGR = new TapGestureRecognizer();
            // One recognizer instance serves both the arrow image and its surrounding layout, so a
            // tap on either one runs backPress.
            backBtnTGR.Tapped += BackBtnTGR_Tapped;

            tgrFilter.Tapped += TgrFilter_Tapped;
            imageBack.GestureRecognizers.Add(backBtnTGR);          
            slBackImage.GestureRecognizers.Add(backBtnTGR);
            slFilterImage.GestureRecognizers.Add(tgrFilter);

            // Top padding is 12 on devices with a notch and 20 otherwise, and a dynamic island
            // raises it to 25. Android ignores all of this and always uses 8 at the top and
            // bottom.
            HeaderPadding = DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(0, 12, 0, 5) : new Thickness(0, 20, 0, 5);
            HeaderPadding = DependencyService.Get<IDevice>().deviceHasDynamicIsland() ? new Thickness(0, 25, 0, 5) : HeaderPadding;
            Header.Padding = Device.RuntimePlatform == "Android" ? new Thickness(0, 8, 0, 8) : HeaderPadding;

            switch (headertype)
            {
                case MyHeaderType.BeforeLogin:
                    colIndex = 2;
                    break;
                case MyHeaderType.BeforeLoginWithBack:
                    Header.Children.Add(slBackImage, 0, 0);
                    colIndex = 2;
                    break;
                case MyHeaderType.AfterLogin:
                    colIndex = 2;
                    break;
                case MyHeaderType.AfterLoginWithBack:
                    Header.Children.Add(slBackImage, 0, 0);
                    colIndex = 2;
                    break;           
                case MyHeaderType.AfterSelectCommunityWithBack:
                    Header.Children.Add(slBackImage, 0, 0);
                    colIndex = 2;
                    break;
                // Handled the same way as AfterSelectCommunityWithBack: a back button and the
                // centred title or logo.
                case MyHeaderType.AfterSelectCommunityWithBackButWithoutHome:                    
                    Header.Children.Add(slBackImage, 0, 0);
                    colIndex = 2;
                    break;                
                // The logo or title goes into the narrow 50-unit column 0, and no back button is
                // added.
                case MyHeaderType.BeforeLoginWithLogo:
                    colIndex = 0;
                    break;
                case MyHeaderType.BeforeLoginWithLogoWithBack:
                    Header.Children.Add(slBackImage, 0, 0);
                    colIndex = 2;
                    break;              
                case MyHeaderType.BeforeLoginWithOnlyBack:
                // The back button is added but tinted transparent on a white bar, so it cannot be
                // seen but still responds to taps. colIndex stays null, so no title or logo is
                // shown.
                case MyHeaderType.Login:
                    Header.Children.Add(slBackImage, 0, 0);
                    Header.BackgroundColor = Color.White;
                    imageBack.TintColor = Color.Transparent;
                    break;
                default:
                    colIndex = 2;
                    break;
            }

            // When the text passes IsNotNullAndEmpty, the label is shown. Otherwise the logo takes
            // the same column. For example, new HeaderView(AfterLogin, "Events") puts the label in
            // column 2 with column spacing 10, while an empty text puts the logo there.
            if (colIndex.IsNotNull())
            {
                if (lblHeader.Text.IsNotNullAndEmpty())
                {
                    Header.ColumnSpacing = 10;
                    Header.Children.Add(lblHeader, colIndex.Value, 0);
                }
                else
                {
                    Header.Children.Add(imageHeader, colIndex.Value, 0);
                }
            }

            // The filter layout is added for every header type, but it only appears after
            // FilterVisibility(true).
            Header.Children.Add(slFilterImage, 4, 0);

            Content = Header;
      }
        #endregion

        /// <summary>
        /// Raises FilterButtonHandler with true when a listener is attached. Exceptions from the
        /// listener go to ExceptionHelper.
        /// </summary>
        private void TgrFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (FilterButtonHandler.IsNotNull())
                {
                    FilterButtonHandler(this, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #region EventsHandlers
        /// <summary>
        /// backPress is async void and catches its own errors. This try block only covers
        /// exceptions thrown before its first await.
        /// </summary>
        public void BackBtnTGR_Tapped(object sender, EventArgs e)
        {
           try
           {
                backPress();
	        }
	       catch (Exception exp)
	       {
	         }
        }

         public async void backPress()
        {
            try
            {
                // Pages are matched by simple type name, so a page type with the same name in
                // another namespace is treated the same way.
                var lastPage = Application.Current.MainPage.Navigation.NavigationStack.Last();

                // Leaving one of the result-entry pages first awaits RemoveResultScreen. Any
                // failure there is ignored, so the back navigation below still runs.
                if (lastPage.GetType().Name == typeof(AddPlayerLeagueMatchResultPage).Name || lastPage.GetType().Name == typeof(ScoreCardPage).Name || lastPage.GetType().Name == typeof(AddTeamLeagueMatchResultPage).Name)
                {
                    try
                    {
                        await MethodExtensions.RemoveResultScreen();
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // When an invitation-confirmation flow has reached SignupDetailPage, the
                // Registration or LoginView pages underneath it are removed so that popping does
                // not land on them.
                if (lastPage.GetType().Name == typeof(SignupDetailPage).Name && App.ConfirmInvitationUrl.IsNotNullOrEmpty())
                {
                	try
                    {
                        int count = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                        // Both positions are computed from the count taken before any page is
                        // removed. If the stack has fewer than three pages, the index is out of
                        // range. The exception is logged, and the URL is still cleared and the
                        // page still popped.
                        var popupPage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[(count - 2)];
                        if(popupPage.GetType().Name == typeof(Registration).Name || popupPage.GetType().Name == typeof(LoginView).Name)
                            (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(popupPage);
                        popupPage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[(count - 3)];
                        if(popupPage.GetType().Name == typeof(LoginView).Name)
                            (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(popupPage);
                    }
    				catch (Exception e)
    				{
    					ExceptionHelper.CommanException(e);
    				}

    				// Clearing the invitation URL and GPDate keeps the next back press on
    				// SignupDetailPage from repeating this cleanup.
    				App.ConfirmInvitationUrl = null;
      				App.GPDate = null;

                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else if (lastPage.GetType().Name != typeof(LoginView).Name && lastPage.GetType().Name != typeof(BEActivityListPage).Name && lastPage.GetType().Name != typeof(RenraRix.Views.ActivityFinder.SynorexFinderAutoLoginWebViewPage).Name && lastPage.GetType().Name != typeof(RenraRix.Views.Activities.Events.EventContainerListPage).Name && lastPage.GetType().Name != typeof(CommunityDetailPage).Name && lastPage.GetType().Name != typeof(MyCommunitiesPage).Name && lastPage.GetType().Name != typeof(RenraRix.Views.Activities.Leaderboards.NewLeaderboardsList).Name)
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }

                // Raised after any pop has completed, and raised even when no pop was done, with
                // true as the argument.
                if (BackButtonHandler != null)
                {
                    BackButtonHandler(this, true);
                }

                
            }
            
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void HomeBtnTGR_Tapped(object sender, EventArgs e)
        {
           try
           {
                MethodExtensions.OpenNetworkCommunityHome(true);
	        }
	        catch (Exception exp)
	        {
	         
	        }


        }
       #endregion

        #region Methods
         /// <summary>
         /// Clears the stored user and community settings and resets the community theme before
         /// opening the login screen, so the login screen starts without the previous session's
         /// values. Errors are passed to ExceptionHelper.
         /// </summary>
         public void LogoutCalled(object sender, EventArgs ea)
        {
            try
            {
                Helpers.Settings.UserName = null;
                Helpers.Settings.FirstName = null;
                Helpers.Settings.SelectedCountry = null;
                Helpers.Settings.CurrentCommunityId = null;
                Helpers.Settings.CurrentCommunityName = null;
                Helpers.Settings.CurrentCommunitySlug = null;
                Helpers.Settings.ProfilePhoto = null;
                CommunityUtility.SetCommunityTheme(null);
                MethodExtensions.OpenLoginScreen(false);

            }
            catch (Exception exp)
            {
                ExceptionHelper.CommanException(exp);
            }

        }

        /// <summary>
        /// Swaps between logo and title after construction. Setting a non-empty title removes the
        /// logo and adds the label in colIndex's column. An empty title puts the logo back. If
        /// colIndex is null, only the label's text changes and nothing is placed.
        /// </summary>
        public void UpdateHeaderTitle(string title)
        {
            try
            {
                lblHeader.Text = title;
                // The logo is removed first so it does not share the same cell with the label.
                if (Header.Children.Contains(imageHeader))
                {
                    Header.Children.Remove(imageHeader);
                }
                if (colIndex.IsNotNull())
                {
                    if (lblHeader.Text.IsNotNullAndEmpty())
                    {
                        Header.ColumnSpacing = 10;
                        Header.Children.Add(lblHeader, colIndex.Value, 0);
                    }
                    else
                    {
                        Header.Children.Add(imageHeader, colIndex.Value, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Shows or hides the filter button in column 4. While it is hidden, its tap recognizer
        /// cannot fire FilterButtonHandler.
        /// </summary>
        public void FilterVisibility(bool visibility)
        {
            slFilterImage.IsVisible = visibility;
        }
        #endregion
    }
}
