/*
 * Shows the last participant in the shared onboarding details and, on Next, builds a
 * UserOnboardingDetails record from it and saves it through OnBoardingServices. The constructor
 * reads App.OnBoardingDetails.ParticipantList, takes its last entry as SelectedParticipant, and
 * lays out the header, progress view, name and Next button. The Next handler copies the list back
 * to the shared details. It then fills the record along one of two paths: a child added by a
 * parent or guardian, named under the signed-in account, or the user's own profile, shaped by
 * role. A usable server reply replaces the main page; any other reply shows an alert.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
	public class ParticipantDetailsPage : CustomContentPage
	{
		/// <summary>
		/// Popup shown while the save call is pending, and closed once it returns or throws.
		/// </summary>
		PopupLayoutModel.LoadingView ProgressLoadingView;

		#region Private Variables

		ObservableCollection<ParticipantModel> _participantList { get; set; } = null;

		ParticipantModel _selectedParticipant { get; set; } = null;

		StackLayout mainLayout, innerStackLayout;
		Grid BackBtnGrid;
		Image BackButton;
		HeaderView MyHeader;

        #endregion

        #region Public Variables
        /// <summary>
        /// Replacing the whole list raises a change notification for this property.
        /// </summary>
        public ObservableCollection<ParticipantModel> ParticipantList
        {
            get { return _participantList; }
			set
			{
				_participantList = value;
				OnPropertyChanged(nameof(ParticipantList));
			}

		}

		public ParticipantModel SelectedParticipant
		{
			get { return _selectedParticipant; }
			set
			{
				_selectedParticipant = value;
				OnPropertyChanged(nameof(SelectedParticipant));
			}

		}

		public string SelectedInterests { get; set; }

		#endregion

		/// <summary>
		/// Shows who is about to be saved, the last participant of App.OnBoardingDetails; Next
		/// saves it.
		/// </summary>
		public ParticipantDetailsPage()
		{
			ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
			// The list must hold at least one participant: on an empty list LastOrDefault yields
			// null, and the name label below reads that participant's fields.
			ParticipantList = App.OnBoardingDetails.ParticipantList;
			SelectedParticipant = ParticipantList.LastOrDefault();

			MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");
			MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
			var progressView = new RegistrationProgressView(5);

			var lblHeading = new MyLabel { Text = "PARTICIPANT DETAILS", HorizontalOptions = LayoutOptions.Fill, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
			var lblName = new MyLabel { Text = SelectedParticipant.FirstName + " " + SelectedParticipant.LastName, HorizontalTextAlignment = TextAlignment.Center, Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 };
			innerStackLayout = new StackLayout { Spacing = 10, Children = { lblHeading, lblName } };

			// EndAndExpand pushes the button to the bottom of mainLayout when the content is
			// short.
			var nextButton = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Text = "Next", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };
			nextButton.Clicked += NextButton_Clicked;

			mainLayout = new StackLayout { Spacing = 30, Padding = new Thickness(20, 40, 20, 20), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { innerStackLayout, nextButton } };

			// Only mainLayout sits in the ScrollView, so the header and progress view stay fixed
			// while the details scroll.
			PageContent = new StackLayout
			{
				Spacing = 0,
				BackgroundColor = Color.White,
				Children = { MyHeader, progressView, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
			};
			UpdateContent();
		}
		/// <summary>
		/// Pops the current page from the main page's navigation stack; any exception is ignored.
		/// </summary>
		private void BackBtnTGR_Tapped(object sender, EventArgs e)
		{
			try
			{
				Application.Current.MainPage.Navigation.PopAsync();
			}
			catch (Exception ex) { }
		}

		private async void NextButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Writes a new collection copied from this page's list back to the shared details,
				// so the steps below and later pages read the same entries.
				App.OnBoardingDetails.ParticipantList = new ObservableCollection<ParticipantModel>(ParticipantList);

				List<string> communitiesId = new List<string>();

				List<string> communitiesName = new List<string>();

				OnBoardingServices onBoardingServices = new OnBoardingServices();
				UserOnboardingDetails userOnboardingDetails = new UserOnboardingDetails();
				
				// Once the popup is shown, each exit must close it. Both reply branches call
				// ClosePopup after the await, and the catch closes it when anything throws.
				ShowPopup(ProgressLoadingView);

				// The last entry of the list just written back, the same participant this page
				// displays.
				var participantModel = App.OnBoardingDetails.ParticipantList.LastOrDefault();

				// Parent or guardian path: the child goes into NewParticipant, while the top-level
				// name comes from the signed-in account and IsChildUser is true.
				if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
				{
					userOnboardingDetails.UserName = Settings.UserName;

					userOnboardingDetails.IsChildUser = true;
					userOnboardingDetails.NewParticipant = new ChildParticipant();
					userOnboardingDetails.NewParticipant.FirstName = participantModel.FirstName;
					userOnboardingDetails.NewParticipant.SecondName = participantModel.LastName;

					// The account name is split on spaces, and only the first two words are used:
					// "Ana Maria Lopez" gives FirstName "Ana" and SecondName "Maria", and a single
					// word gives an empty SecondName.
					string[] array = Settings.FirstName.Split(' ');
					var firstName = array[0];
					var lastName = array.Length > 1 ? array[1] : string.Empty;

					userOnboardingDetails.FirstName = firstName;
					userOnboardingDetails.SecondName = lastName;

					userOnboardingDetails.Role = App.OnBoardingDetails.UserRole;

					userOnboardingDetails.AcceptEmails = participantModel.IsAllowEmails;

					userOnboardingDetails.AcceptNotifications = participantModel.IsAllowNotifications;

					// Only the KID role copies sports, postcode and school here; for any other
					// role the community lists stay empty.
					if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.KID)
					{

						// Sports become two parallel lists, with Id and Name at the same index.
						if (participantModel.SelectedSports != null && participantModel.SelectedSports.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedSports.Count; i++)
							{
								communitiesId.Add(participantModel.SelectedSports[i].Id);
								communitiesName.Add(participantModel.SelectedSports[i].Name);
							}
						}

						// PostCode is filled from the participant's Borough field.
						userOnboardingDetails.PostCode = participantModel.Borough;

						userOnboardingDetails.SchoolName = participantModel.School;

					}

					userOnboardingDetails.Communities = communitiesId;

					userOnboardingDetails.CommunityNames = communitiesName;

					userOnboardingDetails.Gender = participantModel.Gender;

					userOnboardingDetails.DateOfBirth = participantModel.DateOfBirth;

					userOnboardingDetails.IsChildUser = true;

					userOnboardingDetails.AppName = "ralrinor";

					// On success the reply is used as the new child's user id.
					string result = await onBoardingServices.SaveUserDetails(userOnboardingDetails);

					ClosePopup();

					// Any non-empty reply other than that exception message text counts as
					// success. That text, like any other non-empty reply, is shown as-is in an
					// alert, and an empty or null reply shows a generic message.
					if (!string.IsNullOrEmpty(result) && result != "Object reference not set to an instance of an object.")
					{
						// Stores the id on the last participant, so ParticipantListPage can later
						// delete this child with RemoveChildUserDetails.
						App.OnBoardingDetails.ParticipantList.LastOrDefault().ParticipantUserId = result;
						// Setting MainPage starts a new navigation root, so Back cannot return to
						// the onboarding pages.
						Application.Current.MainPage = new NavigationPage(new ParticipantListPage());
					}

					else if (!string.IsNullOrEmpty(result))
					{
						await DisplayAlert("Alert", result, "Cancel");
					}
					else
					{
						await DisplayAlert("Alert", "Something went wrong", "OK");
					}
				}
				else
				{
					// Own-profile path: the participant's own name fills the top-level fields, and
					// IsChildUser is false.
					userOnboardingDetails.UserName = Settings.UserName;
				
					userOnboardingDetails.FirstName = participantModel.FirstName;

					userOnboardingDetails.SecondName = participantModel.LastName;

					userOnboardingDetails.Role = App.OnBoardingDetails.UserRole;

					userOnboardingDetails.AcceptEmails = participantModel.IsAllowEmails;

					userOnboardingDetails.AcceptNotifications = participantModel.IsAllowNotifications;

					// Empty by default; only the COACH branch sets a phone number.
					userOnboardingDetails.PhoneNumber = string.Empty;

					List<string> boroughId = new List<string>();

					List<string> boroughName = new List<string>();

					userOnboardingDetails.Gender = participantModel.Gender;

					userOnboardingDetails.DateOfBirth = participantModel.DateOfBirth;

					// KID sends sports, boroughs, postcode and school. PARENT sends only sports.
					// COACH sends sports, boroughs and phone, and clears gender and date of birth.
					// Any other role sends empty community lists and no boroughs.
					if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.KID)
					{

						if (participantModel.SelectedSports != null && participantModel.SelectedSports.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedSports.Count; i++)
							{
								communitiesId.Add(participantModel.SelectedSports[i].Id);
								communitiesName.Add(participantModel.SelectedSports[i].Name);
							}
						}

						// Each borough entry is a key/value pair: the key goes to Boroughs and the
						// value to BoroughNames, at the same index.
						if (participantModel.SelectedBorough != null && participantModel.SelectedBorough.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedBorough.Count; i++)
							{
								boroughId.Add(participantModel.SelectedBorough[i].key);
								boroughName.Add(participantModel.SelectedBorough[i].value);
							}
						}

						userOnboardingDetails.Boroughs = boroughId;

						userOnboardingDetails.BoroughNames = boroughName;

						userOnboardingDetails.PostCode = participantModel.Borough;
						userOnboardingDetails.SchoolName = participantModel.School;
					}
					else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.PARENT)
					{
						if (participantModel.SelectedSports != null && participantModel.SelectedSports.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedSports.Count; i++)
							{
								communitiesId.Add(participantModel.SelectedSports[i].Id);
								communitiesName.Add(participantModel.SelectedSports[i].Name);
							}
						}
					}
					else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.COACH)
					{

						if (participantModel.SelectedSports != null && participantModel.SelectedSports.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedSports.Count; i++)
							{
								communitiesId.Add(participantModel.SelectedSports[i].Id);
								communitiesName.Add(participantModel.SelectedSports[i].Name);
							}
						}
						if (participantModel.SelectedBorough != null && participantModel.SelectedBorough.Count > 0)
						{
							for (int i = 0; i < participantModel.SelectedBorough.Count; i++)
							{
								boroughId.Add(participantModel.SelectedBorough[i].key);
								boroughName.Add(participantModel.SelectedBorough[i].value);
							}
						}
						userOnboardingDetails.Boroughs = boroughId;

						userOnboardingDetails.BoroughNames = boroughName;

						userOnboardingDetails.PhoneNumber = participantModel.PhoneNumber;
						// These overwrite the gender and date of birth set above, so they must
						// stay after those assignments.
						userOnboardingDetails.Gender = string.Empty;
						userOnboardingDetails.DateOfBirth = string.Empty;
					}

					userOnboardingDetails.Communities = communitiesId;

					userOnboardingDetails.CommunityNames = communitiesName;
					userOnboardingDetails.IsChildUser = false;

					userOnboardingDetails.AppName = "ralrinor";

					string result = await onBoardingServices.SaveUserDetails(userOnboardingDetails);

					ClosePopup();

					if (!string.IsNullOrEmpty(result) && result != "Object reference not set to an instance of an object.")
					{
						// On success this path moves on to NotificationAndEmailUpdatesPage; the
						// reply itself is not stored.
						Application.Current.MainPage = new NavigationPage(new NotificationAndEmailUpdatesPage())
						{
							BarTextColor = MethodExtensions.StatusBarTextColor
						};
						// The status bar colour is applied through the platform service on iOS
						// only.
						if (DeviceInfo.Platform == DevicePlatform.iOS)
						{
							DependencyService.Get<IDevice>().ApplyStatusBarColor();
						}
					}
					else if (!string.IsNullOrEmpty(result))
					{
						await DisplayAlert("Alert", result, "Cancel");
					}
					else
					{
						await DisplayAlert("Alert", "Something went wrong", "OK");
					}
				}
			}
			catch (Exception)
			{
				// Any exception only closes the popup: no message is shown, and the user stays on
				// this page.
				ClosePopup();
			}
			
		}

		
	}
}
