/*
 * Builds a login screen from an email entry, a password entry, a forgot-password link, login and
 * register buttons and a logo, laid out in a grid inside a scroll view beneath a header. Colours,
 * padding and logo size change depending on ServiceHelper.AppName. Tapping Login checks
 * connectivity and validates the input locally. It then refreshes app configuration into Settings
 * and sends a LoginModel to the user service. On success the user details go into Settings and the
 * page either follows a pending invitation or opens the community home.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Controls;
using Plugin.DeviceInfo;

namespace RenraRix
{
	/// <summary>
	/// The layout is handed to the base page through PageContent, and UpdateContent is called
	/// before Content is read at the end of the constructor.
	/// </summary>
	public class LoginViewFinder : CustomContentPage
	{
		/// <summary>
		/// One loading view is reused for every popup shown during a login attempt.
		/// </summary>
		LoadingView ProgressLoadingView;
		HeaderView MyHeader = null;
		/// <summary>
		/// The two entries are kept as fields so LoginCalled can read their Text at tap time rather
		/// than at construction.
		/// </summary>
		MyEntry userName;
		MyEntry password;
		Grid mainGrid;

		public LoginViewFinder()
		{
			ProgressLoadingView = new LoadingView("Loading");

			MyHeader = new HeaderView(MyHeaderType.Login, "");

			userName = new MyEntry
			{
				Placeholder = "EMAIL ADDRESS",
				Style = CustomStyles.LoginMyEntryStyle,
				Keyboard = Keyboard.Email,
				Radius = 10,
				CustomFontSize = CustomFonts.H4,
				bgColor = CustomColors.CustomScreenBackGroundColorHex
			};

			password = new MyEntry
			{
				Placeholder = "PASSWORD",
				IsPassword = true,
				Radius = 10,
				CustomFontSize = CustomFonts.H4,
				Style = CustomStyles.LoginMyEntryStyle,
				bgColor = CustomColors.CustomScreenBackGroundColorHex
			};

			// Six rows: the logo goes in row 1, the entries in row 3 and the buttons in row 4, all
			// Auto-sized. Rows 0, 2 and 5 are star spacers weighted 0.5, 1.5 and 1.5. Leftover
			// height is split into 3.5 parts, about 14% above the logo and about 43% in each of
			// the other two gaps.
			mainGrid = new Grid()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent,
				ColumnDefinitions =
				{
					new ColumnDefinition{Width = new GridLength (1, GridUnitType.Star)},
				},
				RowDefinitions =
				{
					new RowDefinition {Height = new GridLength (0.5, GridUnitType.Star) }, // Row top space
					new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) }, //  Row HeaderImage
					new RowDefinition {Height = new GridLength (1.5, GridUnitType.Star) },
					new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
					new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
					new RowDefinition {Height = new GridLength (1.5, GridUnitType.Star) }
				},
				Padding = new Thickness(40, 0, 40, 0)
			};

			BackgroundColor = Color.White;
			MyHeader.BackButtonHandler += MyHeader_BackButtonHandler;
			// The first-time flag is cleared as soon as the page is built, before any login
			// succeeds.
			Settings.IsFirstTime = false;

			MyLabel ForgotPassword = new MyLabel
			{
				Text = "FORGOT PASSWORD?",
				HorizontalOptions = LayoutOptions.EndAndExpand,
				TextColor = Color.Black,
				Style = CustomStyles.MyLabelStyle
			};


			// A label has no Clicked event, so a tap gesture recognizer routes taps to
			// ForgotPassword_Clicked.
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += ForgotPassword_Clicked;
			ForgotPassword.GestureRecognizers.Add(tapGestureRecognizer);


			StackLayout wraper = new StackLayout
			{
                Spacing = 20,
                Padding = new Thickness(0,0,0,15),
				Children = {
					userName,
					password,
					ForgotPassword
				},
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			MyButton buttonLogin = new MyButton
			{
				Text = "Login",
				Style = CustomStyles.BELoginScreenButtonStyle,
				BackgroundColor = CustomColors.SecondaryColorHex,
				BorderColor = Color.Transparent,
				TextColor = Color.White,
				FontSize = CustomFonts.H3
			};
			buttonLogin.Clicked += LoginCalled;
			MyButton registerButton = new MyButton
			{
				Text = "Register",
				Style = CustomStyles.BELoginScreenButtonStyle,

				BackgroundColor = CustomColors.PrimaryColorHex,
				BorderColor = Color.Transparent,
				TextColor = Color.White,
				FontSize = CustomFonts.H3
			};
			registerButton.Clicked += RegisterCalled;


			StackLayout buttonWraper = new StackLayout
			{
                Spacing = 20,
				Children = {
					buttonLogin,registerButton
				},
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			MyImage image = new MyImage
			{
				Aspect = Aspect.AspectFit,
				Source = CustomImages.HeaderLargeLogoImageSource,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// AppName is lowercased before comparing, so casing in the configured name does not
			// matter.
			if (ServiceHelper.AppName.ToLower().Equals("synorex") || ServiceHelper.AppName.ToLower().Equals("valvalix"))
			{
				image.TintColor = CustomColors.CustomBlueHex;
			}



			StackLayout WraperLabelFindCaddy = new StackLayout
			{
				Children = {
					image
				},
				Padding = 0,
				Spacing = 0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};


			MyScrollView scrollview = new MyScrollView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};

			// Exactly one branch runs. The first app name gets a coloured scroll background, black
			// and white buttons and white link text. The names passed to CheckCurrentApp pin the
			// logo to the top. Every other app fixes the logo height at 100.
			if (ServiceHelper.AppName.ToLower().Equals("ixvodex"))
			{
				scrollview.BackgroundColor = CustomColors.PrimaryColorHex;
				registerButton.BackgroundColor = Color.Black;
				registerButton.BorderColor = Color.Black;
				registerButton.TextColor = Color.White;

				buttonLogin.BackgroundColor = Color.White;
				buttonLogin.BorderColor = Color.White;
				buttonLogin.TextColor = Color.Black;

				ForgotPassword.TextColor = Color.White;

				WraperLabelFindCaddy.Padding = new Thickness(0, 0, 0, 30);

			}
			else if (MethodExtensions.CheckCurrentApp("rennedor,dorvavik"))
			{
				image.VerticalOptions = LayoutOptions.StartAndExpand;
			}
			else
			{
				image.HeightRequest = 100;
			}

			// Arguments are column then row, matching the row plan of mainGrid.
			mainGrid.Children.Add(WraperLabelFindCaddy, 0, 1);
			mainGrid.Children.Add(wraper, 0, 3);
			mainGrid.Children.Add(buttonWraper, 0, 4);

			scrollview.Content = mainGrid;
			// On notched iOS devices the status bar colour is applied here, and the main layout
			// below gets a 40-unit top margin for the same condition.
			if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<IDevice>().deviceHasNotch())
			{
				DependencyService.Get<IDevice>().ApplyStatusBarColor();
			}


			StackLayout mainLayout = new StackLayout
			{
				Children =
				{
					MyHeader,
					scrollview
				},
				Margin = Device.RuntimePlatform == Device.iOS && DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(0, 40, 0, 0) : 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,

			};

			PageContent = mainLayout;
			UpdateContent();
			// Each time the content resizes, its width and height are written to Settings as
			// strings.
			Content.SizeChanged += (sender, e) =>
			{
				Settings.ContentWidth = Content.Width.ToString();
				Settings.ContentHeight = Content.Height.ToString();
			};

		}

		private void ForgotPassword_Clicked(object sender, EventArgs e)
		{
			MethodExtensions.OpenForgotPasswordScreen();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// The handler is async void, so failures are handled inside it: the second try block turns
		/// any exception into a busy-server alert.
		/// </summary>
		public async void LoginCalled(object sender, System.EventArgs ea)
		{

			// Only full Internet access proceeds; any other network state shows a connection
			// message and nothing is sent.
			if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
			{
				UserModel usermodel = new UserModel();
				string message = usermodel.IsValidUserLoginDetails(userName.Text, password.Text, "");
				// Validation signals a pass with the literal "Success"; any other returned string
				// is shown to the user as the error.
				if (message == "Success")
				{
					// Configuration loading has its own try block, so an exception here is
					// swallowed and the login request below still runs.
					try
					{
						ShowPopup(ProgressLoadingView, true);

						ReturnAppConfigResult result = await ApplicationServiceUrlService.GetServiceURL_V1();
						// Configuration values are copied only when the result and its Result are
						// non-null and the server URL does not contain "192.168.1.".
						if (result != null && result.Result != null && !ServiceHelper.ServerUrl.Contains("192.168.1."))
						{
							Settings.MyCommunityBannerImageUrl = result.Result.BannerImage;
							Settings.MyCommunityHeaderImageUrl = result.Result.CommunityHeaderImage;
							Settings.MyCommunityTextColor = result.Result.BannerColor;
							Settings.AppThemeColor1 = result.Result.ThemeColor1;
							Settings.AppThemeColor2 = result.Result.ThemeColor2;
							Settings.GoogleApiKey = result.Result.GoogleLocationApiKey;
							MethodExtensions.PayOfflineMessage = result.Result.PayOfflineMessage;
							MethodExtensions.AwaitingApprovalMessage = result.Result.AwaitingApprovalMessage;
							MethodExtensions.FCRRequestMessage = result.Result.FCRRequestMessage;
						}
						ClosePopup();
					}
					catch (Exception)
					{
					}

					try
					{
						LoginModel loginModel = new LoginModel();
						loginModel.UserName = userName.Text;
						loginModel.Password = password.Text;
						// When no push token has been saved, the placeholder "No Device" is sent
						// instead.
						if (!string.IsNullOrEmpty(Settings.DeviceToken))
						{
							loginModel.DeviceToken = Settings.DeviceToken;
						}
						else
						{
							loginModel.DeviceToken = "No Device";
						}
						loginModel.DeviceUDID = CrossDeviceInfo.Current.Id;

						// The OS type sent to the server is one of four fixed strings, with "Not
						// Found" for any other platform.
						if (Device.OS == TargetPlatform.Android)
						{
							loginModel.DeviceOSType = "Android";
						}
						else if (Device.OS == TargetPlatform.iOS)
						{
							loginModel.DeviceOSType = "iOS";
						}
						else if (Device.OS == TargetPlatform.WinPhone)
						{
							loginModel.DeviceOSType = "WinPhone";
						}
						else
						{
							loginModel.DeviceOSType = "Not Found";
						}

						loginModel.ApplicationID = ServiceHelper.AppName;
						var UserService = new Common.UserServices();
						UserDetailsInput userdetailInput = new UserDetailsInput();
						ShowPopup(ProgressLoadingView, true);
						userdetailInput = await UserService.Login(loginModel);
						ClosePopup();
						// An empty Errors list counts as success, but a null Name is still treated
						// as wrong credentials.
						if (userdetailInput.Errors.Count < 1)
						{
							if (userdetailInput.Name != null)
							{

								// Username, first name, the entered password, linked-account flag,
								// profile photo URL and the whole user object are stored in
								// Settings for later screens.
								Settings.UserName = userdetailInput.Username;
								Settings.FirstName = userdetailInput.Name;
								Settings.Password = password.Text;
								Settings.HasLinkedAC = userdetailInput.HasLinkedAccounts;
								Settings.CurrentUser = userdetailInput;
								if (userdetailInput.ProfilePhoto != null)
								{
									Settings.ProfilePhoto = userdetailInput.ProfilePhoto.Url;
								}
								else
								{
									Settings.ProfilePhoto = "DefaultUser.png";
								}
								// On iOS the page registers for notifications and subscribes to
								// two messages. Both handlers call Notificationservice, and only
								// once a device token exists.
								if (Device.RuntimePlatform == "iOS")
								{
									DependencyService.Get<IDevice>().RegisteredForNotifications();
									MessagingCenter.Subscribe<Object>(this, "Noti", (sender1) =>
									{
										if (!string.IsNullOrEmpty(Settings.DeviceToken))
										{
											MethodExtensions.Notificationservice();
										}
									});
									MessagingCenter.Subscribe<Object>(this, "FailtoregisterNoti", (sender1) =>
									{
										if (!string.IsNullOrEmpty(Settings.DeviceToken))
										{
											MethodExtensions.Notificationservice();
										}
									});
								}

								// if confirm invitation link available , api call from here 
								if (MethodExtensions.IsNotNullOrEmpty(App.ConfirmInvitationUrl))
								{
									ShowPopup(ProgressLoadingView, true);

									var result = await MethodExtensions.getConfirmInvitation(false, "");
									ClosePopup();
									if (MethodExtensions.IsNotNullOrEmpty(result.ActivityId))
									{

										// The play date defaults to now. App.GPDate, when present,
										// is parsed as day-month-year in invariant culture, and a
										// parse failure keeps the default.
										DateTime GamePlayDate = DateTime.Now;
										if (MethodExtensions.IsNotNullAndEmpty(App.GPDate))
										{
											try
											{
												GamePlayDate = DateTime.ParseExact(App.GPDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
											}
											catch (Exception c)
											{
												c.CommanException();
											}
										}
										await MethodExtensions.OpenGroupPlayDetailPage(result.ActivityId, GamePlayDate);

									}
									else
									{
										MethodExtensions.ErrorMessage();
									}
								}
								else
								{
									// Without a pending invitation, the privacy opt-in, policy URL
									// and message from the login response are passed on to the
									// community home.
									MethodExtensions.OpenNetworkCommunityHome(userdetailInput.PrivacyOptin, userdetailInput.PrivacyPolicyUrl, userdetailInput.PrivacyPolicyMessage);
								}
							}
							else
							{
								await DisplayAlert("Login", "Username or password does not matched", "Cancel");
							}
						}
						else
						{
							await MethodExtensions.ErrorMessage(userdetailInput.Errors);
						}
					}
					catch (Exception ex)
					{
						// The popup is closed here because an exception may skip the ClosePopup
						// call that follows the awaited login.
						ClosePopup();
						await DisplayAlert("Login", "Sorry!! server is busy.", "Cancel");
					}
				}
				else
				{
					await MethodExtensions.ErrorMessage(null, message);
				}
			}
			else
			{
				await MethodExtensions.ErrorMessage(null, "Please check your internet Connection!!");
			}
		}

		/// <summary>
		/// Registration opening is wrapped so any exception is ignored and the page stays as it is.
		/// </summary>
		public async void RegisterCalled(object sender, System.EventArgs ea)
		{
			try
			{
				MethodExtensions.OpenRegistrationScreen();
			}
			catch (Exception)
			{
			}
		}



		protected override bool OnBackButtonPressed()
		{

			return base.OnBackButtonPressed();
		}



		/// <summary>
		/// The header's back action replaces the application's root with a new navigation page
		/// rather than popping this page. On notched iOS devices it then makes the status bar
		/// transparent, and any exception is ignored.
		/// </summary>
		void MyHeader_BackButtonHandler(object sender, bool e)
		{
            try
            {
                Application.Current.MainPage = new NavigationPage (new BEActivityFinderHomePage()){BarTextColor=MethodExtensions.StatusBarTextColor };
                if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<IDevice>().deviceHasNotch())
                {
                    DependencyService.Get<IDevice>().TransparentStatusBarColor();
                }
			}
			catch (Exception)
			{
			}
        }

    }
}
