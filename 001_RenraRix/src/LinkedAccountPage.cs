/*
 * Shows the signed-in user's photo and first name, a list of linked accounts to switch to, and a
 * row that opens the page for adding a new linked account. LoadData fetches the list on every
 * OnAppearing, so coming back from the add page reloads it. The gender choices fetched with the
 * list are kept and passed to that add page. Tapping an account overwrites the stored user name,
 * first name and photo in Settings and opens the community home. Each row is drawn by
 * LinkedAccountSubView from the MyLinkedAccountsListItem fields set in LoadData.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Common.Services;
using Plugin.Settings;
using RenraRix.Helpers;
using RenraRix.Views.Account;

namespace RenraRix
{ public class LinkedAccountPage : CustomContentPage
    {
        /// <summary>
        /// One loading popup, shown and closed around the list fetch in LoadData.
        /// </summary>
        PopupLayoutModel.LoadingView ProgressLoadingView;
        /// <summary>
        /// Stays null until LoadData gets a non-null result. AddNewLinkedAccount_Tapped passes
        /// whatever it holds at that moment to CreateLinkedAccountPage.
        /// </summary>
        List<SelectListItem> GenderChoiceList;
        /// <summary>
        /// Static, so the value from the last successful LoadData is readable without a page
        /// instance.
        /// </summary>
        public static string AwaitingApprovalMessage { get; set; }

        MyImage crossImage;
        StackLayout headerSL;
        CircleImage ProfileImage;
        MyLabel lblUsername;
        MyLabel lblCurrentUser;
        MyLabel lblSwitchUser;
        MyImage addImage;
        MyLabel lbladdNewLinkedAccount;
        ObservableCollection<MyLinkedAccountsListItem> _MyLinkedAccounts { get; set; }
        /// <summary>
        /// The setter raises PropertyChanged. LoadData also assigns the new collection to the
        /// list's ItemsSource directly, so the list does not depend on a binding to this property.
        /// </summary>
        public ObservableCollection<MyLinkedAccountsListItem> MyLinkedAccounts
        {
            get => _MyLinkedAccounts;
            set
            {
                _MyLinkedAccounts = value;
                OnPropertyChanged("MyLinkedAccounts");
            }
        }
        CustomListView mylinkedAccountList;
        StackLayout stkmylinkedAccountList;

        /// <summary>
        /// The page looks the same whether it opens right after login (true) or from the menu
        /// (false): the current user on top, the linked accounts to switch to below, and the
        /// add-account row; the list itself loads on every OnAppearing.
        /// </summary>
        public LinkedAccountPage(bool isFromLogin)
        {
            ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");

            // The close icon is sized 20 units smaller than the header height set on headerSL
            // below, and EndAndExpand pushes it to the right edge.
            crossImage = new MyImage { Source = CustomImages.BlackCrossImageSource, HeightRequest = CustomStyles.SearchViewHeight - 20, WidthRequest = CustomStyles.SearchViewHeight - 20, HorizontalOptions = LayoutOptions.EndAndExpand };
            var closeTGR = new TapGestureRecognizer();
            closeTGR.Tapped += Close_Tapped;
            crossImage.GestureRecognizers.Add(closeTGR);
            headerSL = new StackLayout { Padding = new Thickness(30, 10, 30, 10), HeightRequest = CustomStyles.SearchViewHeight, Orientation = StackOrientation.Horizontal, Children = { crossImage } };

            ProfileImage = new CircleImage { Style = CustomStyles.MemberImageStyle, Source = "DefaultUser.png", HorizontalOptions = LayoutOptions.CenterAndExpand };
            // With no stored photo the placeholder is tinted with FooterTintTextColor; LoadData
            // uses the same tint for accounts without a photo.
            if (string.IsNullOrEmpty(Settings.ProfilePhoto))
            {
                ProfileImage.TintColor = CustomColors.FooterTintTextColor;
            }
            else
            {
                ProfileImage.Source = Settings.ProfilePhoto;
            }
            lblCurrentUser = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, Text = CustomStrings.currentUserTxt };
            // The name comes from Settings when the page is built, so it reflects whichever
            // account was stored before this page opened.
            lblUsername = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, Text = Settings.FirstName, LineBreakMode = LineBreakMode.WordWrap };
            var nameLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.CenterAndExpand, Spacing = 5, Children = { lblCurrentUser, lblUsername } };

            lblSwitchUser = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, Text = "Switch to:", HorizontalOptions = LayoutOptions.CenterAndExpand };
            mylinkedAccountList = new CustomListView { ItemTemplate = new DataTemplate(typeof(LinkedAccountSubView)), HasUnevenRows = true, SeparatorVisibility = SeparatorVisibility.None, BackgroundColor = Color.Transparent };
            mylinkedAccountList.ItemTapped += MyLinkedAccountListData_Itemselected;
            // Starts hidden; LoadData shows this "Switch to:" section only when at least one
            // linked account comes back.
            stkmylinkedAccountList = new StackLayout { Spacing = 10, IsVisible = false, Children = { lblSwitchUser, mylinkedAccountList } };

            addImage = new MyImage { Source = CustomImages.CircleAddButtonImageSource, HeightRequest = 30, WidthRequest = 30 };
            lbladdNewLinkedAccount = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, Text = CustomStrings.addNewLinkedAccTxt, VerticalOptions = LayoutOptions.Center };
            var addLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.CenterAndExpand, Spacing = 10, Children = { addImage, lbladdNewLinkedAccount } };
            var addTGR = new TapGestureRecognizer();
            addTGR.Tapped += AddNewLinkedAccount_Tapped;
            // The recognizer is on the whole row, so tapping either the add icon or its label
            // opens the add-account page.
            addLayout.GestureRecognizers.Add(addTGR);

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                Children =
                {
                    headerSL,
                    new ScrollView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout { Spacing = 30, Padding = new Thickness(10, 30, 10, 30), Children = { ProfileImage, nameLayout, stkmylinkedAccountList, addLayout } }
                    }
                }
            };
            UpdateContent();
        }

        /// <summary>
        /// Switches the session to the tapped account by overwriting the stored identity, then
        /// opens the community home.
        /// </summary>
        public void MyLinkedAccountListData_Itemselected(Object sender, ItemTappedEventArgs e)
        {

            if (e.Item != null)
            {
                var select = e.Item as MyLinkedAccountsListItem;
                Settings.UserName = select.Username;
                Settings.FirstName = select.Name;
                // Every item built by LoadData has a non-null ProfilePhoto (a new Photo() when the
                // server sent none), so reading Url here does not hit a null ProfilePhoto.
                Settings.ProfilePhoto = select.ProfilePhoto.Url;
                MethodExtensions.OpenNetworkCommunityHome(true);
            }

        }
        /// <summary>
        /// async void and started without await from OnAppearing, so the page is already on screen
        /// while the list loads.
        /// </summary>
        async public void LoadData()
        {
            // Requests the accounts linked to the user name stored in Settings, which the item tap
            // handler overwrites when switching accounts.
            LinkedAccountServices myLinkedAccountList = new LinkedAccountServices();

            ObservableCollection<MyLinkedAccountsListItem> _MyLinkedAccountsListDataTemp;
            _MyLinkedAccountsListDataTemp = new ObservableCollection<MyLinkedAccountsListItem>();

            ShowPopup(ProgressLoadingView);
            var result = await myLinkedAccountList.GetLinkedAccountList(RenraRix.Helpers.Settings.UserName);
            // A null result skips all of this, leaves the temporary collection empty, and falls
            // through to the branch that hides the section.
            if (result != null)
            {
                // The section is made visible as soon as a result arrives; if the result holds no
                // accounts, the check below hides it again.
                stkmylinkedAccountList.IsVisible = true;
                LinkedAccountPage.AwaitingApprovalMessage = result.AwaitingApprovalMessage;
                GenderChoiceList = result.GenderChoices;
                if (result.MyLinkedAccounts != null && result.MyLinkedAccounts.Count > 0)
                {

                    foreach (var item in result.MyLinkedAccounts)
                    {
                        // Accounts with a photo URL keep it and get a transparent tint. Those
                        // without get DefaultUser.png, the FooterTintTextColor tint and an empty
                        // Photo, so every row has a non-null ProfilePhoto.
                        if (item.ProfilePhoto != null && item.ProfilePhoto.Url != null)
                        {
                            _MyLinkedAccountsListDataTemp.Add(new MyLinkedAccountsListItem
                            {
                                UserId = item.UserId,
                                Name = item.Name,
                                Username = item.Username,
                                ProfilePhoto = item.ProfilePhoto,
                                UnreadNotification = item.UnreadNotification,
                                Profilepic = item.ProfilePhoto.Url,
                                BGColor = Color.Transparent
                            });
                        }
                        else
                        {
                            _MyLinkedAccountsListDataTemp.Add(new MyLinkedAccountsListItem
                            {
                                UserId = item.UserId,
                                Name = item.Name,
                                Username = item.Username,
                                ProfilePhoto = new Photo(),
                                UnreadNotification = item.UnreadNotification,
                                Profilepic = "DefaultUser.png",
                                BGColor = CustomColors.FooterTintTextColor

                            });
                        }
                    }

                }
            }
            // The new collection replaces the old one only when it has items. With zero accounts
            // the previously shown list stays as ItemsSource, but its section is hidden.
            if (_MyLinkedAccountsListDataTemp != null && _MyLinkedAccountsListDataTemp.Count > 0)
            {
                stkmylinkedAccountList.IsVisible = true;
                MyLinkedAccounts = _MyLinkedAccountsListDataTemp;
                // ItemsSource is pointed at the new collection on each load, so the rows are
                // rebuilt from scratch.
                mylinkedAccountList.ItemsSource = MyLinkedAccounts;
                ClosePopup();
                UpdateContent();
            }
            else
            {
                stkmylinkedAccountList.IsVisible = false;
            }
            // Closes the loading popup on the path where no accounts were found.
            ClosePopup();
        }

        /// <summary>
        /// Runs on first display and again whenever the page reappears, for example after the
        /// add-account page is popped.
        /// </summary>
        protected override void OnAppearing()
        {

            base.OnAppearing();
            LoadData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Requests a full garbage collection each time the page leaves the screen.
            System.GC.Collect();
        }

        void AddNewLinkedAccount_Tapped(object sender, EventArgs e)
        {
            // Pushes onto the navigation stack of the application's main page, not this page's own
            // navigation.
            Application.Current.MainPage.Navigation.PushAsync(new CreateLinkedAccountPage(GenderChoiceList));
        }

        void Close_Tapped(object sender, EventArgs e)
        {
            // Pops the top page from the main page's navigation stack.
            Application.Current.MainPage.Navigation.PopAsync();
        }

    }
}
