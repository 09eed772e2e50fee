/*
 * Builds a code-only Xamarin.Forms sign-up page: first and last name, email and password entries,
 * a parent-or-guardian switch, three tappable checkbox rows and a create-account button, all in a
 * scroll view below a header. When the page is constructed it loads app configuration and
 * registration details into Settings, showing a loading popup while it waits. Taps on the checkbox
 * rows and the switch only swap image sources and set flags. The first row enables the button, the
 * second and third set the notification properties, and the switch writes the parent-or-guardian
 * flag on App.OnBoardingDetails. The button validates the fields and fills a RegisterUserModel
 * with those flags and device data, then sends it. When the response carries a name, it stores the
 * credentials in Settings and replaces the main page with ThanksPage.
 */
using System;

using Xamarin.Forms;
using Plugin.DeviceInfo;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using RenraRix.ViewModels;
using RenraRix.Controls;
using RenraRix.Common;



namespace RenraRix
{
	public class RegistrationRALRINOR : CustomContentPage
    {
		/// <summary>
		/// One loading view is shared by both loading phases in LoadDetails and by
		/// Registration_Call, each time through ShowPopup and ClosePopup.
		/// </summary>
		LoadingView ProgressLoadingView = new LoadingView("Loading");

		HeaderView MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo,"");
		/// <summary>
		/// Attached to the Email entry in the constructor. Its IsValid value is passed to the field
		/// validator in Registration_Call, so the email check depends on this behavior and not on
		/// the text alone.
		/// </summary>
		public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();


		StackLayout mainLayout, InnerEntryStackLayout, CreateAcctxtStackLayout,AcctxtStackLayout, CreateAccountBtnStackLayout, TermsofServiceStackLayout  ,Checkboxdata1StackLayout,Checkboxdata2StackLayout, Checkboxdata3StackLayout, MainCheckboxStackLayout;
        Grid NameGrid;

		MyLabel HaveAccountTxtlbl, CheckboxLabel, Checkbox1Label ,Checkbox2Label,Checkbox3Label, createAccountLabel,AgreementLabel;
		MyLabelWithUnderLine SignInTxtLabel, TermsOfServieLabel;

		public MyEntry FirstName , LastName;
		MyEntry Email, Password;

        RenraRix.Controls.CheckBox Registartioncheckbox; 
		Image ParentorGardianSwitch,CheckboxIcon1, CheckboxIcon2, CheckboxIcon3;
		Button CreateAccountBtn;
		 


        /// <summary>
        /// Set only by the second checkbox row's tap handler and copied into the registration model
        /// as EventsNotifications. It starts false, so an untouched row registers no opt-in.
        /// </summary>
        public bool IsEventsNotifications { get; set; }
        /// <summary>
        /// Set only by the third checkbox row's tap handler and sent as PartnerNotifications. It is
        /// false unless the row has been tapped an odd number of times.
        /// </summary>
        public bool IsPartnerNotifications { get; set; }

        /// <summary>
        /// Two columns: a star column for the label and a fixed 100-unit column for the switch
        /// image, so the label wraps while the switch keeps its width.
        /// </summary>
        Grid ParentorGardianGrid;
       
        #region Constructor
        /// <summary>
        /// Creates every view, wires the gesture and entry handlers, assembles the tree, then calls
        /// UpdateContent and starts LoadDetails without awaiting it, so the page can appear before
        /// the service calls return.
        /// </summary>
        public RegistrationRALRINOR ()
		{
			#region Initialization

			#region Stacklayout
			mainLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 20,
				BackgroundColor = Color.White
			};

			InnerEntryStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 10,
				Padding = 0
			};

			CreateAcctxtStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Padding = new Thickness(0,40,0,0)
			};

			AcctxtStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Padding = new Thickness(0,30,0,30)
			};
			
			 

			CreateAccountBtnStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Padding = 0
			};

			
			TermsofServiceStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Spacing = 5,
				Padding = 0
			};


			Checkboxdata1StackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Spacing = 2,
				Padding = new Thickness(0, 0, 0, 0)
			};

			Checkboxdata2StackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Spacing =2,
				Padding = new Thickness(0, 0, 0, 0)
			};

			Checkboxdata3StackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Spacing = 2,
				Padding = new Thickness(0, 0, 0, 0)
			};

			MainCheckboxStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Padding = new Thickness(0, 0, 0, 50)
			};

			#endregion

			// Two equal star columns split the row evenly between the first and last name entries,
			// with 10 units between them.
			NameGrid = new Grid
			{
              	ColumnDefinitions =
				{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				},
				ColumnSpacing = 10,
				RowSpacing=0
			};

			HaveAccountTxtlbl = new MyLabel
			{
				Text = "Already have an account? ",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.RALRINORFontSize14
			};

			SignInTxtLabel = new MyLabelWithUnderLine
            {
				Text = "Sign in",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.RALRINORFontSize14
			};

			createAccountLabel = new MyLabel
			{
				Text = "CREATE YOUR \n ACCOUNT",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = CustomColors.CustomMaroonRGB,
				FontSize = CustomFonts.RALRINORFontSize20,
				Style = CustomStyles.RALRINORBoldLabelStyle
			};



			AgreementLabel = new MyLabel
			{
				Text = "By creating your account, you agree to our",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = CustomStyles.RALRINORLabelStyle,
				FontSize = CustomFonts.RALRINORFontSize12
			};

			CheckboxLabel = new MyLabel
			{
				Text = "I'm a parent or guardian registering for my children",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.H9
			};
			Checkbox1Label = new MyLabel
			{
				Text = "I agree to RALRINOR",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.H9
			};
			Checkbox2Label = new MyLabel
			{
				Text = "Keep me informed about RALRINOR events that might be of interest",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.H9
			};
			Checkbox3Label = new MyLabel
			{
				Text = "Let me know about events and offers from RALRINOR members and partners",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.H9
			};
			TermsOfServieLabel = new MyLabelWithUnderLine
			{
				Text = "Terms of Service",
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = CustomStyles.RALRINORRegularLabelStyle,
				FontSize = CustomFonts.H9
			};

			#region Username Entry

			FirstName = new MyEntry
			{
				Style = CustomStyles.MyEntryStyle,
				Placeholder = "First name",
				ReturnType = ReturnType.Next,
				Keyboard = Keyboard.Text
			};
			// The Completed handlers chain keyboard focus in order: first name, last name, email,
			// password. Password uses Done and has no handler, so the chain stops there.
			FirstName.Completed += (sender, e) => LastName.Focus();

			LastName = new MyEntry
			{
				Style = CustomStyles.MyEntryStyle,
				Placeholder = "Last name",
				ReturnType = ReturnType.Next,
				Keyboard = Keyboard.Text
			}; LastName.Completed += (sender, e) => Email.Focus();

			Email = new MyEntry
			{
				Style = CustomStyles.MyEntryStyle,
				Keyboard = Keyboard.Email,
				Placeholder = "Email",
				ReturnType = ReturnType.Next,
			};
			Email.Completed += (sender, e) => Password.Focus();

			Password = new MyEntry
			{
				IsPassword = true,
				Style = CustomStyles.MyEntryStyle,
				Placeholder = "Password",
				ReturnType = ReturnType.Done,
			};
			#endregion

			#region CheckBox
			Registartioncheckbox = new RenraRix.Controls.CheckBox
			{
				Style = CustomStyles.MyCheckBoxStyle,
				DefaultText = "I'm a parent or guardian registering for my children",
				Margin = new Thickness(0, 10, 0, 0)
			};
			
			#endregion

			#region Image
			// The switch is an image whose current source is its only on/off state.
			// ParentorGardianTGR_Tapped reads that source to decide which way to flip.
			ParentorGardianSwitch = new Image
			{
				Source = CustomImages.SwicthOffImageSource,
				HorizontalOptions = LayoutOptions.End,
			};

			// All three checkbox icons start on the shared unchecked source. The tap handlers test
			// for that exact source to tell checked from unchecked.
			CheckboxIcon1 = new Image
			{
				HeightRequest = 20,
				Margin = new Thickness(0, 10, 10, 10),
				Source = CustomImages.UnCheckedBlackChekboxIconImageSource
			};
			CheckboxIcon2 = new Image
			{
				HeightRequest = 20,
				Margin = new Thickness(0, 10, 10, 10),
				Source = CustomImages.UnCheckedBlackChekboxIconImageSource
			};
			CheckboxIcon3 = new Image
			{
				HeightRequest = 20,
				Margin = new Thickness(0, 10, 10, 10),
				Source = CustomImages.UnCheckedBlackChekboxIconImageSource
			};
			#endregion

			#region Button
			// Starts disabled. Only the first checkbox row's handler enables it, so the user must
			// tick that row before registration can be sent.
			CreateAccountBtn = new Button
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				TextColor = Color.Black,
				Text = "Create your account",
				BackgroundColor = CustomColors.CustomLimeHex,
				Style = CustomStyles.RALRINORButtonStyle,
				BorderColor = CustomColors.CustomLimeHex,
				IsEnabled = false
			};
			#endregion

			#region Grid
			ParentorGardianGrid = new Grid
			{
				ColumnDefinitions =
				{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(100,GridUnitType.Absolute) },
				},
				RowDefinitions =
				{
				new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
				},
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 0, 0, 30),
				ColumnSpacing = 10
			};
			#endregion
			#endregion

			#region Properties
			NavigationPage.SetHasNavigationBar(this, false);
            // Header padding depends on the device. Android gets (20,15,10,10). A device reporting
            // a notch through the IDevice dependency service gets (20,5,10,10). Any other device
            // gets (20,20,10,5).
            MyHeader.Header.Padding = Device.RuntimePlatform == "Android" ? new Thickness(20, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(20, 5, 10, 10) : new Thickness(20, 20, 10, 5);
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
			#endregion

			#region Tap Gesture Recognizer

			TapGestureRecognizer LoginTxtTGR = new TapGestureRecognizer();
			LoginTxtTGR.Tapped += LoginTxtTGR_Tapped;

			SignInTxtLabel.GestureRecognizers.Add(LoginTxtTGR);
			#endregion

			#region Adding Views To StackLayout

			CreateAcctxtStackLayout.Children.Add(createAccountLabel);

			AcctxtStackLayout.Children.Add(HaveAccountTxtlbl);
			AcctxtStackLayout.Children.Add(SignInTxtLabel);
			
			NameGrid.Children.Add(FirstName,0, 0);
			NameGrid.Children.Add(LastName, 1, 0);

			ParentorGardianGrid.Children.Add(CheckboxLabel, 0, 0);
			ParentorGardianGrid.Children.Add(ParentorGardianSwitch,1,0);
			
			// The icon must be the first child of each row. The checkbox tap handlers read
			// Children[0] as the Image to toggle.
			Checkboxdata1StackLayout.Children.Add(CheckboxIcon1);

			TermsofServiceStackLayout.Children.Add(Checkbox1Label);
			TermsofServiceStackLayout.Children.Add(TermsOfServieLabel);
			

			// The first row nests the terms label group after its icon. The whole row carries a
			// tap recognizer (added below), and the terms label has its own link recognizer.
			Checkboxdata1StackLayout.Children.Add(TermsofServiceStackLayout);
			Checkboxdata2StackLayout.Children.Add(CheckboxIcon2);
			Checkboxdata2StackLayout.Children.Add(Checkbox2Label);
			
			Checkboxdata3StackLayout.Children.Add(CheckboxIcon3);
			Checkboxdata3StackLayout.Children.Add(Checkbox3Label);
			
			MainCheckboxStackLayout.Children.Add(Checkboxdata1StackLayout);
			MainCheckboxStackLayout.Children.Add(Checkboxdata2StackLayout);
			MainCheckboxStackLayout.Children.Add(Checkboxdata3StackLayout);

			InnerEntryStackLayout.Children.Add(NameGrid);
			InnerEntryStackLayout.Children.Add(Email);
			InnerEntryStackLayout.Children.Add(Password);
			InnerEntryStackLayout.Children.Add(ParentorGardianGrid);

			TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();
			LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
			TermsOfServieLabel.GestureRecognizers.Add(LinkTapGestureRecognizer);

			CreateAccountBtnStackLayout.Children.Add(MainCheckboxStackLayout);
			CreateAccountBtnStackLayout.Children.Add(CreateAccountBtn);
			CreateAccountBtn.Clicked += CreateAccountBtn_Clicked;

			TapGestureRecognizer ParentorGardianTGR = new TapGestureRecognizer();
			ParentorGardianTGR.Tapped += ParentorGardianTGR_Tapped;
			ParentorGardianSwitch.GestureRecognizers.Add(ParentorGardianTGR);

			TapGestureRecognizer Checkbox1GestureRecognizer = new TapGestureRecognizer();
			Checkbox1GestureRecognizer.Tapped += Checkbox1GestureRecognizer_Tapped;
			// Recognizers go on the row layouts, not the icons, so a tap anywhere on a row toggles
			// it and the handler receives the StackLayout as sender.
			Checkboxdata1StackLayout.GestureRecognizers.Add(Checkbox1GestureRecognizer);

			TapGestureRecognizer Checkbox2GestureRecognizer = new TapGestureRecognizer();
			Checkbox2GestureRecognizer.Tapped += Checkbox2GestureRecognizer_Tapped;
			Checkboxdata2StackLayout.GestureRecognizers.Add(Checkbox2GestureRecognizer);

			TapGestureRecognizer Checkbox3GestureRecognizer = new TapGestureRecognizer();
			Checkbox3GestureRecognizer.Tapped += Checkbox3GestureRecognizer_Tapped;
			Checkboxdata3StackLayout.GestureRecognizers.Add(Checkbox3GestureRecognizer);
			#endregion

			#region MainLayout Adding View

			mainLayout.Children.Add(CreateAcctxtStackLayout);
			mainLayout.Children.Add(AcctxtStackLayout);
			mainLayout.Children.Add(InnerEntryStackLayout);
			mainLayout.Children.Add(CreateAccountBtnStackLayout);
			#endregion

			Email.Behaviors.Add(EmailBehav);

			#region ScrollView


			var scrollView = new ScrollView
			{
				Content = mainLayout,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// The header stays outside the scroll view, so it stays fixed while the form content
			// scrolls.
			PageContent = new StackLayout
			{
				Children =
				{
					MyHeader,
					scrollView
				},
				Spacing = 0,
				Padding = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};
			#endregion

			UpdateContent();
			LoadDetails();
        }

		/// <summary>
		/// Runs in two phases, each behind the loading popup. First it fetches app configuration
		/// into Settings and MethodExtensions. Then it fetches registration details for
		/// ServiceHelper.AppName. A failure in the first phase is swallowed, so the second phase
		/// still runs. Being async void, it is started from the constructor and never awaited.
		/// </summary>
		public async void LoadDetails()
		{
			UserServices CS = new UserServices();
			try
			{
				try
				{
                    ShowPopup(ProgressLoadingView);
                    //Setting app configurations
                    var AppConfigResult = await ApplicationServiceUrlService.GetServiceURL_V1();
					// Settings change only when both the wrapper and its Result are present.
					// Otherwise the previous stored values stay.
					if (AppConfigResult != null && AppConfigResult.Result!=null)
					{
						Settings.MyCommunityBannerImageUrl = AppConfigResult.Result.BannerImage;
						Settings.MyCommunityHeaderImageUrl = AppConfigResult.Result.CommunityHeaderImage;
						Settings.MyCommunityTextColor = AppConfigResult.Result.BannerColor;
						Settings.AppThemeColor1 = AppConfigResult.Result.ThemeColor1;
						Settings.AppThemeColor2 = AppConfigResult.Result.ThemeColor2;
						Settings.GoogleApiKey = AppConfigResult.Result.GoogleLocationApiKey;
						MethodExtensions.PayOfflineMessage = AppConfigResult.Result.PayOfflineMessage;
						MethodExtensions.AwaitingApprovalMessage = AppConfigResult.Result.AwaitingApprovalMessage;
						MethodExtensions.FCRRequestMessage = AppConfigResult.Result.FCRRequestMessage;
					}
					ClosePopup();
				}
				catch (Exception ex)
				{
				}

				// The new instance is replaced at once by the service result. Only the returned
				// object is inspected below.
				var GetDetail = new RegisterUserModel();

                ShowPopup(ProgressLoadingView);
                GetDetail = await CS.GetDetailForRegistration(ServiceHelper.AppName);
                ClosePopup();

                if (GetDetail != null)
				{
					// An empty Errors list means success. In that case the Google API key from
					// this call overwrites any key stored by the configuration phase above, and
					// the privacy policy link is kept in the terms label's ClassId.
					if (GetDetail.Errors.Count < 1)
					{
						Settings.GoogleApiKey = GetDetail.GoogleLocationApiKey;
						TermsOfServieLabel.ClassId = GetDetail.PrivacyPolicyLink;
					}
					else
					{
						// Only the first error is shown, even if the service returned several.
						await this.DisplayAlert("Error", GetDetail.Errors[0].ToString(), "Cancel");
					}
				}

			}
			catch (Exception ex)
			{
				// Any exception from the registration-detail fetch closes the popup and shows the
				// exception message.
				ClosePopup();
				await this.DisplayAlert("Error", ex.Message, "Cancel");
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Starts Registration_Call without awaiting it. The click returns at once while the async
		/// work continues.
		/// </summary>
		private void CreateAccountBtn_Clicked(object sender, EventArgs e)
		{
            try
            {
				Registration_Call();
			}
			catch (Exception ex)
            {
            }
		}

		/// <summary>
		/// Reads the entries into a RegisterUserModel and validates them with the email behavior's
		/// state. Only the exact string "Success" lets it continue. Otherwise the returned text is
		/// shown as the message. A valid model is enriched with the device token, UDID, OS, app id
		/// and the checkbox and switch flags, then sent. A returned name leads to stored
		/// credentials and navigation to ThanksPage.
		/// </summary>
		async public void Registration_Call()
		{
			var registrationModel = new RegisterUserModel();
            // Name joins both entries with a single space; for example, "Ana" and "Lee" give "Ana
            // Lee". Both parts are also sent separately as FirstName and SecondName.
            registrationModel.Name = FirstName.Text + " " + LastName.Text;
            registrationModel.FirstName = FirstName.Text;
            registrationModel.SecondName = LastName.Text;
            // The email address serves as the user name. The same Email text is saved to
            // Settings.UserName after registration succeeds.
            registrationModel.UserName = Email.Text;

            registrationModel.Password = Password.Text;

            string checkRegistrationDetails = RALRINORRegisterUserUtility.IsValidRegisterUserDetail(registrationModel, EmailBehav.IsValid);

			if (checkRegistrationDetails == "Success")
			{
				try
				{
					// An empty or missing stored token is replaced by the literal "No Device", so
					// the model never carries a null token from this branch.
					if (!string.IsNullOrEmpty(Settings.DeviceToken))
					{
						registrationModel.DeviceToken = Settings.DeviceToken;
					}
					else
					{
						registrationModel.DeviceToken = "No Device";
					}

					registrationModel.DeviceUDID = (CrossDeviceInfo.Current.Id);

					// The OS type is a fixed string per platform. Any platform other than Android,
					// iOS or WinPhone is sent as "Not Found".
					if (Device.OS == TargetPlatform.Android)
					{
						registrationModel.DeviceOSType = "Android";
					}
					else if (Device.OS == TargetPlatform.iOS)
					{
						registrationModel.DeviceOSType = "iOS";
					}
					else if (Device.OS == TargetPlatform.WinPhone)
					{
						registrationModel.DeviceOSType = "WinPhone";
					}
					else
					{
						registrationModel.DeviceOSType = "Not Found";
					}
					registrationModel.ApplicationID = ServiceHelper.AppName;
					// CommunityCode is always cleared here and the request is marked as coming
					// from onboarding.
					registrationModel.CommunityCode = null; registrationModel.IsFromOnBoarding = true;
					registrationModel.EventsNotifications = IsEventsNotifications;
					registrationModel.PartnerNotifications = IsPartnerNotifications;
					// The parent flag comes from the shared App.OnBoardingDetails object, written
					// by the switch tap handler. It reflects that object's current value, not the
					// switch image directly.
					if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
					{ registrationModel.IsParentUser = true; }
					else
					{ registrationModel.IsParentUser = false; }

					var userDetailClass = new RegisterUserDetailClass();
					userDetailClass.RegisterUserDetail = registrationModel;

					var userService = new UserServices();
					var serverResponse = new UserDetailsInput();

					// The popup is closed right after the call returns, before the response
					// branches. The catch block also closes it if the call throws.
					ShowPopup(ProgressLoadingView);
					serverResponse = await userService.Registration(userDetailClass);

					ClosePopup();

                    // The response branches on two conditions: whether Errors is empty and whether
                    // Name is set. In both branches a non-null Name leads to saving the user and
                    // moving on to ThanksPage.
                    if (serverResponse.Errors.Count < 1)
                    {
						if (serverResponse.Name != null)
						{
							if (!string.IsNullOrEmpty(registrationModel.CommunityCode))
							{
								await DisplayAlert("Information", "Your community code was submitted. Please wait for a community administrator to approve your request.", "OK");
							}
							// The user name and password saved here are taken from the entries,
							// not from the response. The display name comes from the server's
							// Name.
							Settings.UserName = Email.Text;
							Settings.FirstName = serverResponse.Name;

							Settings.Password = Password.Text;
							Settings.HasLinkedAC = serverResponse.HasLinkedAccounts;
						
							// The photo is stored only when a ProfilePhoto object exists. An empty
							// Url falls back to "DefaultUser.png". A null ProfilePhoto leaves the
							// previous Settings value unchanged in this branch.
							if (serverResponse.ProfilePhoto != null)
							{
								if (!string.IsNullOrEmpty(serverResponse.ProfilePhoto.Url))
								{
									Settings.ProfilePhoto = serverResponse.ProfilePhoto.Url;
								}
                                else
                                {
									Settings.ProfilePhoto = "DefaultUser.png";
								}
							}


							// Replacing MainPage discards this page and its navigation stack
							// instead of pushing onto it. The bar text color comes from
							// MethodExtensions.
							Application.Current.MainPage = new NavigationPage(new ThanksPage())
							{
								BarTextColor = MethodExtensions.StatusBarTextColor
							};
							// The status bar color is applied again through the platform IDevice
							// service only on iOS, after the new main page is set.
							if (DeviceInfo.Platform == DevicePlatform.iOS)
							{
								DependencyService.Get<IDevice>().ApplyStatusBarColor();
							}
						}
						else
						{
							await DisplayAlert("Registration", serverResponse.Errors[0].ToString(), "Cancel");
						}
					}
					else
					{
						// When errors come back but a name is still present, the first error is
						// shown and awaited. The user is then saved and sent to ThanksPage just as
						// in the success branch.
						if (serverResponse.Name != null)
						{
							await DisplayAlert("Registration", serverResponse.Errors[0].ToString(), "Cancel");
							
							Settings.UserName = Email.Text;
							Settings.FirstName = serverResponse.Name;
							Settings.Password = Password.Text;

							// Unlike the success branch, a null ProfilePhoto here sets
							// "DefaultUser.png". A non-null photo is stored with its Url as is,
							// even when that Url is empty.
							if (serverResponse.ProfilePhoto != null)
							{
								Settings.ProfilePhoto = serverResponse.ProfilePhoto.Url;
							}
							else
							{
								Settings.ProfilePhoto = "DefaultUser.png";
							}

							Settings.HasLinkedAC = serverResponse.HasLinkedAccounts;
							
							Application.Current.MainPage = new NavigationPage(new ThanksPage())
							{
								BarTextColor = MethodExtensions.StatusBarTextColor
							};
							if (DeviceInfo.Platform == DevicePlatform.iOS)
							{
								DependencyService.Get<IDevice>().ApplyStatusBarColor();
							}
						}
						else
						{
							await DisplayAlert("Registration", serverResponse.Errors[0].ToString(), "Cancel");
						}
					}
					serverResponse = null;
				}
				catch (Exception ex)
				{
					// Any exception during sending or handling the response closes the popup and
					// shows the exception message under the "Registration" title.
					ClosePopup();
					await DisplayAlert("Registration", ex.Message, "Cancel");
				}
			}
			else
			{
				await DisplayAlert("Registration", checkRegistrationDetails, "Cancel");
			}
		}

		private void LoginTxtTGR_Tapped(object sender, EventArgs e)
		{
            try
            {
				// Opening the login screen is delegated to MethodExtensions. Exceptions from it
				// are swallowed here.
				MethodExtensions.OpenLoginScreen();
			}
			catch (Exception ex)
            {
            }
		}

		private void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
            try
            {
				// Pushes a web view for a fixed terms address onto the current main page's
				// navigation stack. The ClassId set in LoadDetails is not read here. The push is
				// not awaited.
				Application.Current.MainPage.Navigation.PushAsync(new RALRINORWebviewPage("https://app.sportsportal.example/termsofservice"));
			}
			catch (Exception ex)
            {
            }
		}
		/// <summary>
		/// Flips the switch image between the off and on sources and mirrors the result into
		/// App.OnBoardingDetails.IsAddedByParentOrGuardian, which Registration_Call later reads. A
		/// source other than the off source counts as on, so the next tap turns it off.
		/// </summary>
		private void ParentorGardianTGR_Tapped(object sender, EventArgs e)
		{
            try
            {
				Image image = sender as Image;


				// With a null source neither the image nor the flag changes.
				if (image.Source != null)
				{
					if (image.Source == CustomImages.SwicthOffImageSource)
					{
						image.Source = CustomImages.SwicthOnImageSource;
						App.OnBoardingDetails.IsAddedByParentOrGuardian = true;
					}
					else
					{
						image.Source = CustomImages.SwicthOffImageSource;
						App.OnBoardingDetails.IsAddedByParentOrGuardian = false;
					}
				}
			}
			catch (Exception ex)
            {
            }
		}

		/// <summary>
		/// Toggles the first row's icon and ties CreateAccountBtn.IsEnabled to it. When the icon
		/// holds the shared unchecked source, it switches to "check_black.png" and enables the
		/// button. Any other source is treated as checked, so the next tap restores the unchecked
		/// source and disables the button again.
		/// </summary>
		private void Checkbox1GestureRecognizer_Tapped(object sender, EventArgs e)
		{
            try
            {
				StackLayout CheckboxdataStackLayout = sender as StackLayout;

				// The row's first child is assumed to be its icon, as the constructor adds it
				// first. An empty row skips the toggle.
				if (CheckboxdataStackLayout.Children != null && CheckboxdataStackLayout.Children.Count > 0)
				{
					Image image = CheckboxdataStackLayout.Children[0] as Image;

					if (image.Source != null)
					{
						if (image.Source == CustomImages.UnCheckedBlackChekboxIconImageSource)
						{
							image.Source = "check_black.png";
							CreateAccountBtn.IsEnabled = true;
						}
						else
						{
							image.Source = CustomImages.UnCheckedBlackChekboxIconImageSource;
							CreateAccountBtn.IsEnabled = false;
						}
					}
				}
			}
			catch (Exception ex)
            {
            }
		}

		/// <summary>
		/// Works like the first row's handler, except that it drives IsEventsNotifications instead
		/// of the button's enabled state.
		/// </summary>
		private void Checkbox2GestureRecognizer_Tapped(object sender, EventArgs e)
		{
            try
            {
				StackLayout CheckboxdataStackLayout = sender as StackLayout;

				if (CheckboxdataStackLayout.Children != null && CheckboxdataStackLayout.Children.Count > 0)
				{
					Image image = CheckboxdataStackLayout.Children[0] as Image;

					if (image.Source != null)
					{
						if (image.Source == CustomImages.UnCheckedBlackChekboxIconImageSource)
						{
							image.Source = "check_black.png";
							// The flag is only read when Registration_Call builds the model, so
							// the last tap before the button press decides the value sent.
							IsEventsNotifications = true;
						}
						else
						{
							image.Source = CustomImages.UnCheckedBlackChekboxIconImageSource;
							IsEventsNotifications = false;
						}
					}
				}
			}
			catch (Exception ex)
            {
            }
		}
		/// <summary>
		/// Works like the second row's handler, but toggles IsPartnerNotifications, which is sent
		/// as PartnerNotifications.
		/// </summary>
		private void Checkbox3GestureRecognizer_Tapped(object sender, EventArgs e)
		{
            try
            {
				StackLayout CheckboxdataStackLayout = sender as StackLayout;

				if (CheckboxdataStackLayout.Children != null && CheckboxdataStackLayout.Children.Count > 0)
				{
					Image image = CheckboxdataStackLayout.Children[0] as Image;

					if (image.Source != null)
					{
						// Checked is detected as "not the shared unchecked source", so the
						// "check_black.png" source set below always reads as checked on the next
						// tap.
						if (image.Source == CustomImages.UnCheckedBlackChekboxIconImageSource)
						{
							image.Source = "check_black.png";
							IsPartnerNotifications = true;
						}
						else
						{
							image.Source = CustomImages.UnCheckedBlackChekboxIconImageSource;
							IsPartnerNotifications = false;
						}
					}
				}
			}
			catch (Exception ex)
            {
            }
		}
        #endregion
    }
}
