/*
 * Shows a community's signup activities (group plays, courses or volunteering) fetched from
 * GroupPlayServices, either grouped by category in a list or by date under a calendar. The
 * constructor picks the activity type from the name it is given and builds a layout whose list,
 * calendar and sort panels are switched by visibility. OnAppearing and app resume call LoadData,
 * which may first read the device location and then rebuilds or extends the category lists. Load
 * more buttons step a per-category page counter kept in the static CategoryWiseCountList and call
 * LoadData again for that category. Location is cached in MethodExtensions.Lat/Lng so later calls
 * can reuse it.
 */
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix
{
	public class SignupListPage : CustomContentPage
	{
		/// <summary>
		/// Replaced by LoadData only when a response carries at least one entry. It holds each
		/// category's server total and the catpageCount counter that load more steps. Being static,
		/// it is shared by every instance of this page.
		/// </summary>
		public static List<CategoryWiseCount> CategoryWiseCountList { get; set; }
		/// <summary>
		/// Shown while a service call runs and closed on both the success and failure paths.
		/// </summary>
		private LoadingView progressLoadingView = new LoadingView("Loading");
		HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
		FooterView MyFooterView = new FooterView();
		/// <summary>
		/// Offers the list and calendar tabs. The constructor hides it for courses and
		/// volunteering, so those types only get the list view.
		/// </summary>
		TabView tabView = new TabView(true, false, true);
		/// <summary>
		/// Lets OnAppearing load data only on the first appearance, unless the favourite-changed
		/// flag asks for a reload.
		/// </summary>
		bool isFirstTime = true;
		/// <summary>
		/// Set when the user agrees to open location settings. The next app resume then makes
		/// LoadData look up the location again.
		/// </summary>
		bool isFromEnableLocation = false;
		List<TabBindings> tabBindings = new List<TabBindings>();
		public List<SignupItem> SignupItems = new List<SignupItem>();
		/// <summary>
		/// Holds the latest device position. A latitude or longitude of 0 counts as unknown when
		/// the request is built.
		/// </summary>
		Position UserCurrentLocation;
		bool isFirstForLocation = true;

		/// <summary>
		/// ClassId of the radio button last checked ("A-Z" or "Date"), sent to the service as
		/// DisplayOrder. Empty makes the load methods fall back to "Date".
		/// </summary>
		string strSelectedDisplayOrder = string.Empty;

		/// <summary>
		/// Null until the Calendar tab is first selected. LoadCalendarData writes its date list, so
		/// it depends on this having been created, and it is only called from this view's own
		/// events.
		/// </summary>
		FixtureCalendarView signupCalendarView = null;
		TapGestureRecognizer tgrSort = new TapGestureRecognizer();
		TapGestureRecognizer tgrSortClose = new TapGestureRecognizer();
		TapGestureRecognizer tgrCategory = new TapGestureRecognizer();
		string lastSelectedDate = string.Empty;

		MyLabel lblSUListHeader = new MyLabel
		{
			Style = CustomStyles.MyTabHeaderLabelStyle,
			FontSize = CustomFonts.H0,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			HorizontalTextAlignment = TextAlignment.Start
		};
		MyLabel lblSort = new MyLabel
		{
			Style = CustomStyles.MyTabHeaderLabelStyle,
			Text = "Sort",
			TextColor = Color.Black,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			HorizontalTextAlignment = TextAlignment.Start,
			FontSize = CustomFonts.H2
		};
		MyImage imgSort = new MyImage
		{
			Source = CustomImages.FilterImageSource,
			HeightRequest = 25,
			MinimumHeightRequest = 25,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			TintColor = Color.Black
		};
		MyImage imgSortClose = new MyImage
		{
			Source = CustomImages.RedCrossImageSource,
			HeightRequest = 25,
			MinimumHeightRequest = 25,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			TintColor = Color.Black,
			Margin = new Thickness(0, 0, 5, 10),
			IsVisible = false
		};
		MyImage shadowImageForTab = new MyImage
		{
			Aspect = Aspect.AspectFill,
			VerticalOptions = LayoutOptions.End,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Source = CustomImages.HorizontalShadowImgImageSource,
			HeightRequest = 7,
			MinimumHeightRequest = 7
		};
		/// <summary>
		/// Only column 0 is filled (the page title). The star column takes the remaining width.
		/// </summary>
		Grid gridSUHeader = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
			},
			Padding = new Thickness(15, 15, 15, 5),
			ColumnSpacing = 5
		};
		/// <summary>
		/// The sort icon, label and close icon go in columns 1 to 3. The star column 0 pushes them
		/// to the right edge.
		/// </summary>
		Grid gridSUSortHeader = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
			},
			Padding = new Thickness(10, 10, 10, 0),
			ColumnSpacing = 5
		};
		/// <summary>
		/// For each category this holds a title stack (ClassId = category), a list view (ClassId
		/// "list" + category) and, optionally, a load more stack (ClassId "loadMore" + category).
		/// Later pages and category taps find these views by those ClassIds.
		/// </summary>
		StackLayout slSUList = new StackLayout
		{
			Padding = new Thickness(17, 0, 17, 17),
			Spacing = 10
		};
		/// <summary>
		/// Gets the calendar and its result scroll view on the first Calendar tab selection.
		/// </summary>
		StackLayout slSUCalendar = new StackLayout
		{
			Padding = new Thickness(0),
			Spacing = 0,
			IsVisible = false
		};
		/// <summary>
		/// Sits inside suCalendarScrollView. LoadCalendarData clears it and refills it with a
		/// single list on each call.
		/// </summary>
		StackLayout slSUCalendarList = new StackLayout
		{
			Padding = new Thickness(17, 0, 17, 0),
			Spacing = 17,
			Orientation = StackOrientation.Horizontal
		};
		StackLayout slSUSortItems = new StackLayout
		{
			Padding = new Thickness(0),
			Spacing = 5,
			VerticalOptions = LayoutOptions.Fill
		};
		/// <summary>
		/// Sort panel that takes the list's place while it is open.
		/// </summary>
		StackLayout slSUSort = new StackLayout
		{
			Padding = new Thickness(17, 0, 17, 17),
			Spacing = 0,
			IsVisible = false,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		MyScrollView suCalendarScrollView = new MyScrollView
		{
			BackgroundColor = Color.Transparent,
			VerticalOptions = LayoutOptions.FillAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = new Thickness(0)
		};
		MyLabel lblSortByHeader = new MyLabel
		{
			Text = "Sort by",
			Style = CustomStyles.FixtureFilterMyHeaderLabelStyle,
			VerticalOptions = LayoutOptions.StartAndExpand,
			FontSize = 21
		};
		Button btnSort = new Button
		{
			Text = "Sort",
			BackgroundColor = CustomColors.IXVODEXDarkBlueV2,
			BorderColor = CustomColors.IXVODEXDarkBlueV2,
			Style = CustomStyles.SaveButtonStyle,
			TextColor = Color.White,
			HeightRequest = CustomStyles.SaveButtonHeight - 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
			FontSize = CustomFonts.H2,
			FontFamily = "Nunito-SemiBold",
			CornerRadius = 10,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.EndAndExpand,
			Margin = new Thickness(40, 0, 40, 0)
		};

		/// <summary>
		/// Each radio's ClassId is the DisplayOrder value sent to the service when sorting.
		/// </summary>
		RoundRadioButton radioAtoZ = new RoundRadioButton("A-Z", 0)
		{
			ClassId = "A-Z"
		};
		/// <summary>
		/// Checked by default, which matches the "Date" fallback used when no order has been
		/// chosen.
		/// </summary>
		RoundRadioButton radioDate = new RoundRadioButton("Date/Time", 0)
		{
			ClassId = "Date",
			Checked = true
		};

		/// <summary>
		/// Default for the "Signups" case. The constructor switches it for courses and
		/// volunteering.
		/// </summary>
		private GpType gpType = GpType.MultiPlay;
		const string ListViewText = "List view";
		const string CalenderViewText = "Calendar view";
		/// <summary>
		/// Page requested by the last load more click. It is overwritten with the tapped category's
		/// own counter.
		/// </summary>
		int PageNo = 1;
		private ActivityType _activityType = ActivityType.GroupPlayManager;
		/// <summary>
		/// Set during LoadData to the existing list view of the category being processed (null when
		/// none is found), so new page results can be appended to it.
		/// </summary>
		CustomListView listData;
		public SignupListPage(string activityName)
		{
			try
			{
				#region 1.0 Pre detail
				// A null or empty name becomes "Signups", shown as the header with the MultiPlay
				// type.
				if (activityName.IsNullOrEmpty())
				{
					activityName = "Signups";
					gpType = GpType.MultiPlay;
					_activityType = ActivityType.GroupPlayManager;
				}
				// The match ignores case and surrounding spaces, so " Courses " selects the course
				// type. Any other name keeps MultiPlay and is shown as given.
				if (activityName.ToLower().Trim() == "courses")
				{
					gpType = GpType.Course;
					tabView.IsVisible = false;
					_activityType = ActivityType.Course;
				}
				else if (activityName.ToLower().Trim() == "volunteering")
				{
					gpType = GpType.Volunteering;
					tabView.IsVisible = false;
					_activityType = ActivityType.Volunteering;
				}
				lblSUListHeader.Text = activityName;
				gridSUHeader.Children.Add(lblSUListHeader, 0, 0);
				gridSUSortHeader.Children.Add(imgSort, 1, 0);
				gridSUSortHeader.Children.Add(lblSort, 2, 0);
				gridSUSortHeader.Children.Add(imgSortClose, 3, 0);
				tabView.TabBackgroundColor = Color.White;
				tabView.TextColor = CustomColors.IXVODEXDarkGray;
				tabView.SelectedTabBoxColor = CustomColors.PrimaryColorHex;
				tabView.TabFontSize = CustomFonts.H4;
				tabView.IsBold = true;
				// The handler receives the tab's name and compares it with ListViewText and
				// CalenderViewText.
				tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;
				imgSort.GestureRecognizers.Add(tgrSort);
				// The icon and label share one recognizer, so tapping either opens the sort panel.
				lblSort.GestureRecognizers.Add(tgrSort);
				imgSortClose.GestureRecognizers.Add(tgrSortClose);
				tgrSort.Tapped += TgrSort_Tapped;
				tgrSortClose.Tapped += TgrSortClose_Tapped;
				tgrCategory.Tapped += TgrCategory_Tapped;

				// Both radios use one handler, which tells them apart by the sender's ClassId.
				radioAtoZ.CheckChanged += radioAtoZ_CheckChanged;
				radioDate.CheckChanged += radioAtoZ_CheckChanged;
				slSUSortItems.Children.Add(lblSortByHeader);
				slSUSortItems.Children.Add(radioAtoZ);
				slSUSortItems.Children.Add(radioDate);
				slSUSort.Children.Add(slSUSortItems);
				slSUSort.Children.Add(btnSort);
				btnSort.Clicked += BtnSort_Clicked;
				suCalendarScrollView.Content = slSUCalendarList;
				// Header, a scrolling body and a footer. The list, calendar and sort panels are
				// all stacked in the body, and visibility decides which one shows.
				PageContent = new StackLayout
				{
					Children =
					{
						MyHeader,
						new ContentView
						{
							Content = new ScrollView
							{
								Content = new StackLayout
								{
									Children =
									{
										gridSUHeader,
										tabView,
										shadowImageForTab,
										gridSUSortHeader,
										slSUList,
										slSUCalendar,
										slSUSort
									},
									Spacing = 0,
									VerticalOptions = LayoutOptions.FillAndExpand,
									BackgroundColor = Color.White
								},
								Padding = new Thickness(0),
								VerticalOptions = LayoutOptions.FillAndExpand
							},
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand
						},
						MyFooterView
					},
					Spacing = 0,
					BackgroundColor = Color.White
				};
				#endregion

				// Only the tabs are bound here. The signup data is first loaded from OnAppearing.
				LoadTab();
				UpdateContent();
			}
			catch (Exception ex)
			{
				// Handle exception that may have occurred in this function
				ExceptionHelper.CommanException(ex);
			}
		}

		protected override void OnAppearing()
		{
			// Removing the handler before adding it keeps exactly one subscription, however often
			// the page appears.
			base.OnAppearing();
			// Ref.2 Subscribe the event of AppContinueWorkingInRefresh after assigned to handler
			App.AppOnResume -= App_AppOnResume;
			App.AppOnResume += App_AppOnResume;
			// LoadData runs without being awaited. Its finally block clears
			// FavouriteActivityChanged, so the flag triggers a single reload.
			if (isFirstTime || MethodExtensions.FavouriteActivityChanged)
			{
				isFirstTime = false;
				LoadData(displayorder: strSelectedDisplayOrder);
			}
		}
		private void App_AppOnResume()
		{
			try
			{
				// Reloads page 1 with the current sort. isFromAppResume lets LoadData redo the
				// location lookup if the user was sent to location settings.
				LoadData(displayorder: strSelectedDisplayOrder, isFromAppResume: true);
			}
			catch (Exception ex)
			{
				// Handle exception that may have occurred in this function
				ExceptionHelper.CommanException(ex);
			}
		}
		/// <summary>
		/// Fetches the activities around the given day, month and year, marks the returned dates on
		/// the calendar, and shows every returned item in one ungrouped list. No paging or category
		/// grouping is used here.
		/// </summary>
		public async Task LoadCalendarData(string displayorder = null, string day = null, string month = null, string year = null)
		{
			try
			{
				// Clearing first means only the list built by this call is shown.
				slSUCalendarList.Children.Clear();
				GroupPlayServices g = new GroupPlayServices();
				ShowPopup(progressLoadingView);
				// Keeps the part after the first "/". For example, "communities/abc" gives "abc".
				// With no "/", IndexOf returns -1, so the whole id is kept.
				var CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
				if (string.IsNullOrEmpty(displayorder))
				{
					displayorder = "Date";
				}
				var inputModal = new GetSignupListInputModel()
				{
					CommunityId = CommunityId,
					Username = Settings.UserName,
					GPTypeFilter = gpType,
					DisplayOrder = displayorder,
					Day = day,
					Month = month,
					Year = year
				};
				// For the MultiPlay type, asks for both single and multiple plays.
				if (gpType == GpType.MultiPlay)
				{
					inputModal.IsSingleAndMultipleBoth = true;
				}
				// added location to api 
				if (UserCurrentLocation.IsNotNull() && UserCurrentLocation.Latitude != 0 && UserCurrentLocation.Longitude != 0)
				{
					inputModal.Lat = MethodExtensions.Lat = UserCurrentLocation.Latitude;
					inputModal.Lng = MethodExtensions.Lng = UserCurrentLocation.Longitude;
				}
				// in case of if resume again and api call wich captured location stored in helper class
				else if (MethodExtensions.Lat != 0 && MethodExtensions.Lng != 0)
				{
					inputModal.Lat = MethodExtensions.Lat;
					inputModal.Lng = MethodExtensions.Lng;
				}

				var data = await g.GetMonthWiseGroupPlays(inputModal);
				if (data != null)
				{
					// Update dates
					if (data.ListofDates.IsNotNullOrEmpty())
					{
						// Each '/' in a returned date is turned into '-' before the calendar uses
						// it. An empty date list leaves the previous marks in place.
						signupCalendarView.myDateList = data.ListofDates.Select(x => x.Replace('/', '-')).ToList();
					}
					ObservableCollection<SignUpNewSubView> adds = new ObservableCollection<SignUpNewSubView>();
					CustomListView myListData = new CustomListView
					{
						ItemTemplate = new DataTemplate(typeof(SignupSubViewCell)),
						GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader)),
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						SeparatorVisibility = SeparatorVisibility.None,
						HasUnevenRows = true,
						IsEnableScroll = false,
						IsEnableVerticalScrollIndicator = false
					};
					slSUCalendarList.Children.Add(myListData);
					foreach (var item in data.SignupItems)
					{
						// Assigning hasUpgradedFeature property to canNotOpenItem property
						bool canNotOpenItem = true;

						//Check if user has any premium feature assigned or not and also check if item has free instance or not
						if (data.HasUpgradedFeature || (data.FreeInstanceIds.IsNotNull() && data.FreeInstanceIds.Contains(item.GroupPlayManagerId.StripCollectionName())))
						{
							canNotOpenItem = false;
						}


						adds.Add(new SignUpNewSubView()
						{
							Title = item.Name,
							AttendingCount = item.AttendingCount,
							RemainingSport = item.RemainingSpot,
							Price = item.Price,
							DeadLineTime = item.Deadline,
							Location = item.Location,
							Category = item.Category,
							Distance = item.Distance,
							BackgroundImagesource = item.ImageUrl,
							GroupPlayId = item.GroupPlayId,
							GroupPlayManagerId = item.GroupPlayManagerId,
							Date = item.Date,
							Time = item.Time,
							GroupPlayDate = item.GroupPlayDate,
							CurrencySymbol = item.CurrencySymbol,
							CanNotOpenItem = canNotOpenItem,
							ManuallyFavoriteInput = new Common.Models.Users.ManuallyFavoriteInput
							{
								CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
								ActivityId = item.GroupPlayManagerId,
								UserName = Settings.UserName,
								ActivityType = item.ActivityType,
								IsFav = item.IsFavourite
							}
						});
					}
					myListData.ItemsSource = adds;
					if (Settings.ContentWidth.IsNotNullOrEmpty())
					{
						// The list has scrolling turned off inside the page's ScrollView, so it is
						// sized for all rows. Each row is (int)ContentWidth * 4.5 / 10 + 17. For a
						// width of "360": 1620 / 10 + 17 = 179, so 3 items give 537.
						myListData.HeightRequest = myListData.MinimumHeightRequest = (double)((((int)Convert.ToDouble(Settings.ContentWidth) * 4.5) / 10) + 17) * adds.Count;
					}
				}
				ClosePopup();
			}
			catch (Exception ex)
			{
				ClosePopup();
				// Handle exception that may have occurred in this function
				ExceptionHelper.CommanException(ex);
			}

		}
		/// <summary>
		/// Has three phases: an optional location lookup, building the request, then grouping the
		/// returned items by category. Page 1 rebuilds the whole list. Higher pages, requested by
		/// load more with a category name, append to that category's existing list.
		/// </summary>
		public async Task LoadData(int pageNo = 1, string displayorder = null, bool isFromAppResume = false, string categoryName = null)
		{
			try
			{
				// The location is looked up again when resuming after the user was sent to
				// location settings, or when no coordinates are cached yet.
				if ((isFromAppResume && isFromEnableLocation) || (MethodExtensions.Lat == null && MethodExtensions.Lng == null))
				{
					// Reset so that later resumes skip the lookup unless the user is sent to
					// settings again.
					isFromEnableLocation = false;

					ShowPopup(progressLoadingView);

					// If permission is refused, no lookup happens, and the request uses whatever
					// position is already known.
					var isLocationPermission = await MethodExtensions.AskLocationPermission();
					if (isLocationPermission)
					{
						for (int i = 0; i < 2; i++)
						{
							try
							{
								GeolocationRequest request = new GeolocationRequest();
								// Android asks for best accuracy with the default timeout. Other
								// platforms limit the wait to 3 seconds.
								if (Device.RuntimePlatform == Device.Android)
								{
									request = new GeolocationRequest(GeolocationAccuracy.Best);
								}
								else
								{
									request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(3));
								}

								var location = await Geolocation.GetLocationAsync(request);
								// A null result leaves UserCurrentLocation unchanged, so an
								// earlier or cached position is still used.
								if (location != null)
								{
									var position = new Position(location.Latitude, location.Longitude);
									UserCurrentLocation = position;
								}

							}
							catch (FeatureNotSupportedException )
							{
							}
							catch (FeatureNotEnabledException)
							{
								// Location services are off. The loading popup is closed first so
								// the alert can be seen. If the user agrees, isFromEnableLocation
								// is set and settings are opened, so the next resume retries the
								// lookup.
								ClosePopup();
								if (Device.RuntimePlatform == Device.Android)
								{
									var goToSettingsLocation = await Application.Current.MainPage.DisplayAlert(null, "To continue, turn on device location, which uses Google's location service", "Ok", "Cancel");
									if (goToSettingsLocation)
									{
										isFromEnableLocation = true;
										// Handle not enabled on device exception
										DependencyService.Get<ILocSettings>().OpenSettings();
										break;
									}
								}
								else
								{
									var goToSettingsLocation = await Application.Current.MainPage.DisplayAlert("Set location access to While usign the app", "1) Tap on iOS Settings \n2) Tap Location \n3) Tap While Usign the App", "Settings", "Cancel");
									if (goToSettingsLocation)
									{
										isFromEnableLocation = true;
										// Handle not enabled on device exception
										DependencyService.Get<ILocSettings>().OpenSettings();
										break;
									}
								}
							}
							catch (PermissionException )
							{
								// Shows a message and carries on without a new location.
								MethodExtensions.ErrorMessage(null, "Please give location permission");
								// Handle permission exception
							}
							catch (Exception)
							{
								// Unable to get location
							}
							break;
						}
					}

				}
				// Only page 1 clears the list. Later pages need the existing views so they can
				// append to them.
				if (pageNo == 1)
				{
					slSUList.Children.Clear();
				}
				GroupPlayServices g = new GroupPlayServices();
				// Shown again because the location branch may already have closed it.
				ShowPopup(progressLoadingView);
				var CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
				if (string.IsNullOrEmpty(displayorder))
				{
					displayorder = "Date";
				}
				// Category is null for a full load. Load more passes one category name, so the
				// response covers that category only.
				var inputModal = new GetSignupListInputModel()
				{
					CommunityId = CommunityId,
					Username = Settings.UserName,
					GPTypeFilter = gpType,
					DisplayOrder = displayorder,
					PageNumber = pageNo,
					Category=categoryName
				};
				if (gpType == GpType.MultiPlay)
				{
					inputModal.IsSingleAndMultipleBoth = true;
				}
				// added location to api 
				if (UserCurrentLocation.IsNotNull() && UserCurrentLocation.Latitude != 0 && UserCurrentLocation.Longitude != 0)
				{
					inputModal.Lat = MethodExtensions.Lat = UserCurrentLocation.Latitude;
					inputModal.Lng = MethodExtensions.Lng = UserCurrentLocation.Longitude;
				}
				// in case of if resume again and api call wich captured location stored in helper class
				else if (MethodExtensions.Lat != 0 && MethodExtensions.Lng != 0)
				{
					inputModal.Lat = MethodExtensions.Lat;
					inputModal.Lng = MethodExtensions.Lng;
				}

				var data = await g.GetGroupPlayListByUsernameAndId_OrderBy_V1(inputModal);
				if (data != null)
				{
					try
					{
						if (data.SignupItems != null && data.SignupItems.Count > 0)
						{
							// Collects each returned item's category. Distinct keeps first-seen
							// order, so categories A, B, A give A, B, and that order sets the
							// sections on page 1.
							var myCategoryLen = data.SignupItems.Count;
							string[] myCategory = new string[myCategoryLen];

							int i = 0;
							foreach (var item in data.SignupItems)
							{
								myCategory[i] = item.Category;
								i++;

							}
							string[] Category = myCategory.Distinct().ToArray();
							// On an empty list, the previous static list and its page counters are
							// kept.
							if (data.CategoryWiseCountList.Count > 0)
							{
								CategoryWiseCountList = data.CategoryWiseCountList;
							}

							// Shared across the categories of one call. It is pointed at the
							// existing collection when a category's list already exists.
							ObservableCollection<SignUpNewSubView> adds = new ObservableCollection<SignUpNewSubView>();
							adds.Clear();
							foreach (var cat in Category)
							{
								// Items whose category is null get no section.
								if (!cat.IsNull())
								{
									ObservableCollection<SignUpNewSubView> myadds = new ObservableCollection<SignUpNewSubView>();
									// A fresh list view is made for every category. It is only
									// added to the page on page 1.
									CustomListView myListData = new CustomListView
									{
										ItemTemplate = new DataTemplate(typeof(SignupSubViewCell)),
										GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader)),
										VerticalOptions = LayoutOptions.FillAndExpand,
										HorizontalOptions = LayoutOptions.FillAndExpand,
										SeparatorVisibility = SeparatorVisibility.None,
										HasUnevenRows = true,
										IsEnableScroll = false,
										IsEnableVerticalScrollIndicator = false,
										ClassId = "list" + cat.ToString()
									};
									MyButton btnLoadMore= new MyButton
									{
										Text = "Load more",
										Style = CustomStyles.LoadMoreButtonStyle,
										HorizontalOptions = LayoutOptions.CenterAndExpand,
									};
									var myloadMoreStack = new StackLayout
									{
										 HorizontalOptions=LayoutOptions.Fill,
										Children =
										{
											btnLoadMore
										},
										ClassId = "loadMore" + cat.ToString()
									};
									// Load more only has a handler while this stack is in the
									// page. Its button's ClassId is set below to the category
									// name, which the handler reads.
									if (slSUList.Children.Contains(myloadMoreStack))
									{
										slSUList.Children.Remove(myloadMoreStack);
									} 
										btnLoadMore.Clicked += LoadMoreButton_Clicked;
									var categotyTitle = new MyLabel
									{
										Text = cat.ToString(),
										Style = CustomStyles.MyHeaderLabelStyle,
										TextColor = CustomColors.IXVODEXLightBlackV2,
										HorizontalOptions = LayoutOptions.StartAndExpand,
										HorizontalTextAlignment = TextAlignment.Start,
										FontSize = 21
									};

									// Uses the bare category name as ClassId. TgrCategory_Tapped
									// adds "list" or "loadMore" to it to find the matching views.
									var stckCategoryTitle = new StackLayout
									{
										Children =
										{
											categotyTitle
										},
										HorizontalOptions = LayoutOptions.FillAndExpand,
										ClassId = cat.ToString()
									};
									// Stays 0 unless an existing list with items is found. Then it
									// is the existing count plus the count of all returned items.
									// For example, 10 existing and 5 returned give 15.
									int totalCountData = 0;
									if (slSUList != null)
									{
										if (slSUList.Children != null && slSUList.Children.Count > 0)
										{
											// Finds this category's list from an earlier page.
											// After the page 1 clear there is none.
											listData = slSUList.Children.Where(x => x.ClassId == "list" + cat.ToString()).FirstOrDefault() as CustomListView;
											if (listData != null)
											{
												totalCountData = 0;
												if (listData.ItemsSource != null)
												{
													var existingItemsData = listData.ItemsSource;
													// Existing items are copied first, so new items are
													// appended after them.
													foreach (SignUpNewSubView item in existingItemsData)
													{
														myadds.Add(item);
													}
													// finding total count of data bind from each category existing data + new come data
													totalCountData = (myadds.Count + data.SignupItems.Count);

													if (myadds != null && myadds.Count > 0)
													{
														adds = myadds;
													}
												}
											}
											// checking whether any categories already bind with load more item and remove the total was matched.
											var existStackLayoutLoadMore = slSUList.Children.Where(y => y.ClassId == "loadMore" + cat).FirstOrDefault() as StackLayout;
											if (existStackLayoutLoadMore != null && existStackLayoutLoadMore.Children!=null)
											{
												int totalCountLoadMore = 0;
												foreach (var item in CategoryWiseCountList)
												{
													if (item.CategoryName == cat)
													{
														totalCountLoadMore = item.TotalCount;

													}
													
												}
												if (totalCountData == totalCountLoadMore)
												{
													slSUList.Children.Remove(existStackLayoutLoadMore);
												}
											}

										}

									}
									// Title and list are added only on page 1. Later pages reuse
									// the views that already exist.
									if (pageNo == 1)
									{
										stckCategoryTitle.GestureRecognizers.Add(tgrCategory);
										slSUList.Children.Add(stckCategoryTitle);
										slSUList.Children.Add(myListData);
									}
									// An item is added only when its category also has an entry in
									// CategoryWiseCountList. Items of a category without such an
									// entry are not listed.
									foreach (var item in data.SignupItems)
									{
										foreach (var item2 in CategoryWiseCountList)
										{
											if (cat.Equals(item.Category) && cat.Equals(item2.CategoryName))
											{
												// Assigning hasUpgradedFeature property to canNotOpenItem property
												bool canNotOpenItem = true;

												//Check if user has any premium feature assigned or not and also check if item has free instance or not
												if (data.HasUpgradedFeature || (data.FreeInstanceIds.IsNotNull() && data.FreeInstanceIds.Contains(item.GroupPlayManagerId.StripCollectionName())))
												{
													canNotOpenItem = false;
												}


												myadds.Add(new SignUpNewSubView()
												{
													Title = item.Name,
													AttendingCount = item.AttendingCount,
													RemainingSport = item.RemainingSpot,
													Price = item.Price,
													DeadLineTime = item.Deadline,
													Location = item.Location,
													Category = item.Category,
													Distance = item.Distance,
													BackgroundImagesource = item.ImageUrl,
													GroupPlayId = item.GroupPlayId,
													GroupPlayManagerId = item.GroupPlayManagerId,
													Date = item.Date,
													Time = item.Time,
													GroupPlayDate = item.GroupPlayDate,
													CurrencySymbol = item.CurrencySymbol,
													CanNotOpenItem = canNotOpenItem,
													ManuallyFavoriteInput = new Common.Models.Users.ManuallyFavoriteInput
													{
														CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
														ActivityId = item.GroupPlayManagerId,
														UserName = Settings.UserName,
														ActivityType = item.ActivityType,
														IsFav = item.IsFavourite
													}
												});
												// On page 1, totalCountData is 0, so a load more
												// button is added once for any category whose server
												// total is at least 10.
												if (item2.TotalCount >= 10 && totalCountData != item2.TotalCount && pageNo==1 && !slSUList.Children.Contains(myloadMoreStack))
												{
													btnLoadMore.ClassId = item2.CategoryName;
													slSUList.Children.Add(myloadMoreStack);
												}

											}
										}


									}
									// don't move this code before myadds.Add
									if (adds != null && adds.Count > 0)
									{
										// When an existing list was found, adds refers to the same
										// collection as myadds, so the items appended above are
										// included.
										listData.ItemsSource = adds;
									}
									else
									{
										// On page 1 the new list gets its own collection.
										myListData.ItemsSource = myadds;
									}

									if (Settings.ContentWidth.IsNotNullOrEmpty())
									{
										// Both the new list and any existing one are sized for the
										// combined item count, using the same per-row formula as
										// the calendar list.
										myListData.HeightRequest = myListData.MinimumHeightRequest = (double)((((int)Convert.ToDouble(Settings.ContentWidth) * 4.5) / 10) + 17) * myadds.Count;

										if (listData != null)
											listData.HeightRequest = listData.MinimumHeightRequest = (double)((((int)Convert.ToDouble(Settings.ContentWidth) * 4.5) / 10) + 17) * myadds.Count;
									}

								}
							}


						}
					}
					catch (Exception ex)
					{

						// Handle exception that may have occurred in this function
						ExceptionHelper.CommanException(ex);
					}

				}
				ClosePopup();
			}
			catch (Exception ex)
			{
				ClosePopup();
				// Handle exception that may have occurred in this function
				ExceptionHelper.CommanException(ex);
			}
			finally
			{
				// Runs on every exit, so OnAppearing won't reload again until the flag is set
				// anew.
				MethodExtensions.FavouriteActivityChanged = false;
			}
		}

		private void LoadTab()
		{
			// These tab names are the values that TabView_SelectedIndexChanged switches on.
			tabBindings.Add(new TabBindings { TabName = ListViewText });
			tabBindings.Add(new TabBindings { TabName = CalenderViewText });
			tabView.Bindings = tabBindings;
			tabView.Bind();
		}

		private async void TabView_SelectedIndexChanged(object sender, string e)
		{
			try
			{
				switch (e)
				{
					case ListViewText:
						// List view
						slSUCalendar.IsVisible = false;
						slSUList.IsVisible = true;
						gridSUSortHeader.IsVisible = true;
						break;
					case CalenderViewText:
						// Calendar view
						if (signupCalendarView.IsNull())
						{
							signupCalendarView = new FixtureCalendarView(false);
							slSUCalendar.Children.Add(signupCalendarView);
							signupCalendarView.DateChanged += SignupCalendarView_DateChanged;
							signupCalendarView.MonthYearChanged += SignupCalendarView_MonthYearChanged;
							slSUCalendar.Children.Add(suCalendarScrollView);
							signupCalendarView.Todaydate = DateTime.Now;
							signupCalendarView.UserSelectedDate = DateTime.Now;
							signupCalendarView.UpdateCalendar(DateTime.Now);
						}
						// The calendar replaces the list, the sort header and any open sort panel.
						slSUCalendar.IsVisible = true;
						slSUList.IsVisible = false;
						gridSUSortHeader.IsVisible = false;
						slSUSort.IsVisible = false;
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		private void TgrSort_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Swaps the sort icon and label for the close icon, and shows the sort panel in
				// the list's place.
				imgSort.IsVisible = false;
				lblSort.IsVisible = false;
				imgSortClose.IsVisible = true;
				slSUSort.IsVisible = true;
				slSUList.IsVisible = false;
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		private void TgrSortClose_Tapped(object sender, EventArgs e)
		{
			try
			{
				imgSort.IsVisible = true;
				lblSort.IsVisible = true;
				imgSortClose.IsVisible = false;
				slSUSort.IsVisible = false;
				slSUList.IsVisible = true;
				// Clearing the chosen order makes later loads use "Date". The list itself is not
				// reloaded here.
				strSelectedDisplayOrder = string.Empty;
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}
		private async void SignupCalendarView_DateChanged(object sender, EventArgs<DateTime> e)
		{
			try
			{

				// An empty order means "Date". Day and month are two-digit strings and the year
				// has four digits. The calendar is redrawn at the chosen date after the data
				// arrives.
				await LoadCalendarData("", e.Value.ToString("dd"), e.Value.ToString("MM"), e.Value.ToString("yyyy"));
				signupCalendarView.UpdateCalendar(e.Value);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}
		private async void SignupCalendarView_MonthYearChanged(object sender, DateTime e)
		{
			try
			{
				await LoadCalendarData("", e.Date.ToString("dd"), e.Date.ToString("MM"), e.Date.ToString("yyyy"));
				// Moves the calendar's reference date to the new month before it is redrawn.
				signupCalendarView.Todaydate = e.Date;
				signupCalendarView.UpdateCalendar(e);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}
		private async void BtnSort_Clicked(object sender, EventArgs e)
		{
			try
			{
				imgSort.IsVisible = true;
				lblSort.IsVisible = true;
				imgSortClose.IsVisible = false;
				slSUSort.IsVisible = false;
				slSUList.IsVisible = true;
				// Reloads from page 1 with the order chosen by the radios.
				await LoadData(displayorder: strSelectedDisplayOrder);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}
		private void TgrCategory_Tapped(object sender, EventArgs e)
		{
			try
			{
				var lblSender = sender as StackLayout;
				// Toggles the list whose ClassId is "list" plus the tapped title's ClassId.
				var categoryList = slSUList.Children.Where(x => !x.ClassId.IsNullOrEmpty() && x.ClassId.Equals("list" + lblSender.ClassId)).FirstOrDefault();
				if (categoryList.IsNotNull())
				{
					categoryList.IsVisible = !categoryList.IsVisible;
				}
				// A category with no load more button only has its list toggled.
				var categoryLoadMore = slSUList.Children.Where(x => !x.ClassId.IsNullOrEmpty() && x.ClassId.Equals("loadMore" + lblSender.ClassId)).FirstOrDefault();
				if (categoryLoadMore.IsNotNull())
				{
					categoryLoadMore.IsVisible = !categoryLoadMore.IsVisible;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}


		private async void radioAtoZ_CheckChanged(object sender, bool e)
		{
			try
			{
				RoundRadioButton srtRadioButton = sender as RoundRadioButton;
				// The sender's ClassId becomes the pending sort order, which is only applied when
				// Sort is pressed.
				strSelectedDisplayOrder = srtRadioButton.ClassId;
				switch (srtRadioButton.ClassId)
				{
					case "A-Z":
						// Keeps exactly one option checked by unchecking the other radio.
						radioAtoZ.Checked = true;
						radioDate.Checked = false;
						break;
					case "Date":
						radioDate.Checked = true;
						radioAtoZ.Checked = false;
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}


		/// <summary>
		/// Steps the tapped category's catpageCount and requests that page for that category only.
		/// For example, a counter of 1 becomes 2 and page 2 is fetched. If no category matches,
		/// PageNo keeps its previous value. LoadData runs without being awaited.
		/// </summary>
		void LoadMoreButton_Clicked(object sender, EventArgs e)
		{
			var cat = (sender as MyButton).ClassId;
			foreach (var item in CategoryWiseCountList)
			{
				if (item.CategoryName == cat)
				{
					item.catpageCount++;
					PageNo=item.catpageCount;
				}
			}
			LoadData(pageNo: PageNo, displayorder: strSelectedDisplayOrder, categoryName: cat);
		}

	}
}
