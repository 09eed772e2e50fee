/*
 * Lists the participants held in App.OnBoardingDetails and lets the user add another, delete one,
 * or move on. The constructor builds the fixed layout. The rows are drawn into ParticListMainStack
 * by BindView, once on the first OnAppearing (guarded by IsLoaded) and again through RefreshView
 * after a delete. A delete asks for confirmation and removes the participant on the server by its
 * ParticipantUserId. On success it rebuilds the list, renumbers ParticipantId from 1 and writes a
 * copy back to the shared details. Next requires at least one participant.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
	public class ParticipantListPage : CustomContentPage
	{
		PopupLayoutModel.LoadingView ProgressLoadingView;

		#region Private Variables

		/// <summary>
		/// Starts empty, but the constructor replaces it with the shared list, which may be null.
		/// </summary>
		ObservableCollection<ParticipantModel> _participantList { get; set; } = new ObservableCollection<ParticipantModel>();

		StackLayout mainLayout, innerStackLayout, AddPartMainStackLayout,AddParticipantStackLayout, ParticListMainStack;

        ScrollView ParticListSV;
        Image AddButton;
		/// <summary>
		/// True until the first OnAppearing draws the rows; it is then cleared, so later
		/// appearances do not append a second copy of them.
		/// </summary>
		bool _IsLoaded;
		BoxView SepratorView;
		HeaderView MyHeader;
        #endregion

        #region Public Variables
        public ObservableCollection<ParticipantModel> ParticipantList
		{
			get { return _participantList; }
			set
			{
				_participantList = value;
				OnPropertyChanged(nameof(ParticipantList));
			}
		}

		public bool IsLoaded
		{
			get
			{
				return _IsLoaded;
			}
			set
			{
				_IsLoaded = value;
				OnPropertyChanged(nameof(IsLoaded));
			}
		}

		#endregion

		/// <summary>
		/// The participants added so far (App.OnBoardingDetails), the row to add another and Next;
		/// the rows are drawn on the first OnAppearing.
		/// </summary>
		public ParticipantListPage()
		{
			ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
			ParticipantList = App.OnBoardingDetails.ParticipantList;
			IsLoaded = true;

			MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");
			MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;

			var lblHeading = new MyLabel { Text = "YOUR PARTICIPANTS", HorizontalOptions = LayoutOptions.Fill, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
			innerStackLayout = new StackLayout { Spacing = 10, Children = { lblHeading } };

			ParticListMainStack = new StackLayout { Spacing = 10 };
			ParticListSV = new ScrollView { Content = ParticListMainStack };
			// The separator shows only when participants exist at build time; RefreshView updates
			// it after deletes.
			SepratorView = new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#BCBCBC"), IsVisible = ParticipantList != null && ParticipantList.Count > 0 };

			AddButton = new Image { Source = CustomImages.CircleAddButtonImageSource, HeightRequest = CustomStyles.RALRINORAddImageSize, WidthRequest = CustomStyles.RALRINORAddImageSize };
			var lblAdd = new MyLabel { Text = "Add another participant", VerticalOptions = LayoutOptions.Center, Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 };
			AddParticipantStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Children = { AddButton, lblAdd } };
			var addParticipantTGR = new TapGestureRecognizer();
			addParticipantTGR.Tapped += AddParticipantTGR_Tapped;
			// The whole row, icon and label, is the tap target.
			AddParticipantStackLayout.GestureRecognizers.Add(addParticipantTGR);
			AddPartMainStackLayout = new StackLayout { Spacing = 15, Children = { ParticListSV, SepratorView, AddParticipantStackLayout } };

			var nextButton = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Text = "Next", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };
			nextButton.Clicked += NextButton_Clicked;

			mainLayout = new StackLayout { Spacing = 30, Padding = new Thickness(20, 40, 20, 20), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { innerStackLayout, AddPartMainStackLayout, nextButton } };

			PageContent = new StackLayout
			{
				Spacing = 0,
				BackgroundColor = Color.White,
				Children = { MyHeader, mainLayout }
			};
			UpdateContent();
		}

		/// <summary>
		/// Appends one row per participant without clearing first, so a second call needs the stack
		/// cleared (as RefreshView does) or the rows repeat. Each row is a grid: a 40-unit tick
		/// column, a star-sized name column and a 50-unit delete column.
		/// </summary>
		public void BindView()
		{
			if (ParticipantList != null && ParticipantList.Count > 0)
			{
				foreach (var particpantModel in ParticipantList)
				{
					var ParticipantLabel = new MyLabel()
					{
						HorizontalOptions=LayoutOptions.StartAndExpand,
						HorizontalTextAlignment=TextAlignment.Start,
						VerticalOptions=LayoutOptions.Center,
						VerticalTextAlignment=TextAlignment.Center,
						Text = particpantModel.FirstName+" "+particpantModel.LastName,
						FontSize = CustomFonts.RALRINORFontSize14,
						Style = CustomStyles.RALRINORCondensedBoldLabelStyle,
					};

					var DeleteButton = new Image()
					{
						Source = CustomImages.BlackCrossImageSource,
						HorizontalOptions = LayoutOptions.End
					};

					TapGestureRecognizer DeleteBtnTgr = new TapGestureRecognizer();
					DeleteBtnTgr.Tapped += DeleteBtnTGR_Tapped;
					// The participant rides on the recognizer, and the delete handler reads it
					// back from TappedEventArgs.Parameter.
					DeleteBtnTgr.CommandParameter = particpantModel;
					DeleteButton.GestureRecognizers.Add(DeleteBtnTgr);

					var tickImage = new Image()
					{
						HeightRequest = CustomStyles.RALRINORCheckCircleImageSize,
						WidthRequest = CustomStyles.RALRINORCheckCircleImageSize,
						Source = CustomImages.CheckAddButtonImageSource,
						HorizontalOptions= LayoutOptions.Center
					};

					var Viewbox = new Grid
					{
						ColumnDefinitions =
							   {
							   new ColumnDefinition{Width = new GridLength(40, GridUnitType.Absolute) },
							   new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
							   new ColumnDefinition { Width = new GridLength(50,GridUnitType.Absolute)}
						   },
						RowDefinitions =
									{
							   new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }
						   },
						BackgroundColor = Color.Transparent,
						Padding = new Thickness(0, 0, 0, 0),
						ColumnSpacing = 0,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						RowSpacing = 5,
					};
					Viewbox.Children.Add(tickImage, 0, 0);
					Viewbox.Children.Add(ParticipantLabel, 1, 0);
					Viewbox.Children.Add(DeleteButton, 2, 0);
					
					ParticListMainStack.Children.Add(Viewbox);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The constructor sets IsLoaded to true, so only the first appearance binds.
			if (IsLoaded)
			{
				IsLoaded = false;

				BindView();
			}
		}

		public void RefreshView()
		{
			ParticListMainStack.Children.Clear();

			BindView();

			// Visibility follows the rebuilt row count: deleting the last participant leaves 0
			// rows and hides the separator.
			if (ParticListMainStack.Children != null && ParticListMainStack.Children.Count > 0)
			{
				SepratorView.IsVisible = true;
			}
			else
			{
				SepratorView.IsVisible = false;
			}
		}
		private async void AddParticipantTGR_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Pushes onto the main page's navigation stack; any exception is ignored.
				await Application.Current.MainPage.Navigation.PushAsync(new AddParticipantPage());
				
			}
			catch (Exception ex) { }
		}

		private async void NextButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				// A null or empty list blocks Next with an alert.
				if (ParticipantList != null && ParticipantList.Count > 0)
				{
					Application.Current.MainPage = new NavigationPage(new NotificationAndEmailUpdatesPage())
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
					await DisplayAlert("Alert", "Please add atleast one participant", "Ok");
				}
			}
			catch (Exception ex) { }
			
		}

		private async void DeleteBtnTGR_Tapped(object sender, EventArgs e)
		{
			try
			{
				var tappedEventArgs = (e as TappedEventArgs);
				// A missing parameter, or one that is not a ParticipantModel, gives null and skips
				// the delete.
				var model = (tappedEventArgs.Parameter as ParticipantModel);
				if (model != null)
				{
					var isDeleteApproved = await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure to delete this participant?", "Yes", "No");

					if (isDeleteApproved)
					{
						ShowPopup(ProgressLoadingView);

						// Removes the participant on the server by the ParticipantUserId that the
						// details page stored from its save reply.
						var result = await new OnBoardingServices().RemoveChildUserDetails(model.ParticipantUserId, "ralrinor");
						ClosePopup();

						// Only the exact reply "success" removes the participant locally; any
						// other non-empty reply is shown as-is.
						if (!string.IsNullOrEmpty(result) && result == "success")
						{
							// Removal works on a copy, and the result is assigned as a new
							// collection, so the ParticipantList setter raises its change
							// notification.
							var participantCollection = new ObservableCollection<ParticipantModel>(ParticipantList);

							participantCollection.Remove(model);

							ParticipantList = new ObservableCollection<ParticipantModel>(participantCollection);

							// Renumbers from 1 in list order: with ids 1, 2, 3, deleting 2 leaves
							// the remaining two as 1 and 2. The lambda always returns true, so All
							// visits every entry.
							int tempId = 1;

							ParticipantList.All(arg =>
							{
								arg.ParticipantId = tempId++;

								return true;

							});

							// Writes a copy back, so the shared details match what this page
							// shows.
							App.OnBoardingDetails.ParticipantList = new ObservableCollection<ParticipantModel>(ParticipantList);

							RefreshView();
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
			}
			catch(Exception ex)
			{
				// Closes the popup if anything throws; nothing is shown to the user.
				ClosePopup();
			}
			
		}
	}
}
