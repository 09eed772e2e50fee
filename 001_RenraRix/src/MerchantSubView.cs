/*
 * Displays one merchant as a card: an icon column beside read-only name, creation date and type
 * fields, plus a connect control and a remove button. The item constructor sets visibility from
 * the merchant's state, its Stripe flag and the current user in Settings, then fills the grids.
 * Activate Merchant first awaits the Stripe key fetch, then opens StripeDetailsPopup and relays
 * the popup's Connect_Clicked to this view's own event. Remove calls
 * MerchantServices.RemoveMerchant and then raises Remove_Clicked so the host can react. Both
 * actions reach the current page by casting MainPage to NavigationPage and its CurrentPage to
 * CustomContentPage, so they need that page structure.
 */
using DLToolkit.Forms.Controls;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.Payment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class MerchantSubView : ContentView
    {
        #region "Loader Setup"
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        #endregion
        /// <summary>
        /// Raised with true after every remove attempt that had a merchant, whatever the service
        /// answered; the handler invokes it directly, so a subscriber must be attached before
        /// Remove is tapped.
        /// </summary>
        public EventHandler<Boolean> Remove_Clicked;
        /// <summary>
        /// This view never raises it on its own; it relays the Connect_Clicked event of the popup
        /// opened by ConnectButton_Clicked, passing on the popup's sender and value.
        /// </summary>
        public EventHandler<Boolean> Connect_Clicked;
        private FooterView MyFooter = new FooterView();
        private HeaderWithLableView headerview = new HeaderWithLableView();

        private BoxView IconView = new BoxView
        {
            Style = CustomStyles.FormsAutoHeightIconViewStyle
        };
        private MyLabel lblNameTitle = new MyLabel
        {
            Text = "Name:",
            Style = CustomStyles.MyLabelStyle
        };
        private MyLabel lblTypeTitle = new MyLabel
        {
            Text = "Type:",
            Style = CustomStyles.MyLabelStyle,
            HorizontalOptions = LayoutOptions.End
        };
        private MyLabel lblCreatedOnTitle = new MyLabel
        {
            Text = "Created On:",
            Style = CustomStyles.MyLabelStyle
        };
        /// <summary>
        /// Shares grid cell (0,0) with ConnectButton; the item constructor makes exactly one of the
        /// two visible.
        /// </summary>
        private MyLabel lblStripeConnected = new MyLabel
        {
            Text = "Connected",
            Style = CustomStyles.MyLabelStyle
        };
        private MyButton ConnectButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Activate Merchant"
        };
        /// <summary>
        /// Hidden by default; only the item constructor can reveal it.
        /// </summary>
        private MyButton RemoveButton = new MyButton
        {
            Style = CustomStyles.CancelButtonStyle,
            Text = "Remove",
            IsVisible = false
        };

        private StackLayout MainContentView = new StackLayout
        {
            Padding = 10,
            Spacing = 10,
        };
        /// <summary>
        /// Labels go in column 0, the fixed 10-unit column 1 is a spacer, and values go in column
        /// 2.
        /// </summary>
        private Grid NameAndTypeGrid = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = RenraRix.CustomStyles.NameAdminGridLabelWidth },
                new ColumnDefinition {Width = 10 },
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
            },
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        private Grid CreatedDateGrid = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = RenraRix.CustomStyles.NameAdminGridLabelWidth },
                new ColumnDefinition {Width = 10 },
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
            },
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        private Grid ActionButtonGrid = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
            },
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        /// <summary>
        /// A 5-unit column holds the icon strip and the rest holds the stacked grids.
        /// </summary>
        private Grid MainContentGrid = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = 5 },
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
            },
            Padding = 0,
            RowSpacing = 0,
            ColumnSpacing = 0
        };

        /// <summary>
        /// Stays null when the parameterless constructor is used; RemoveButton_Clicked checks it,
        /// while ConnectButton_Clicked hands it to the popup as is.
        /// </summary>
        RenraRix.Common.MerchantListItem MerchantDetail { get; set; } = null;

        /// <summary>
        /// Builds only the empty card shell: the grids are added without labels or values, and no
        /// button handlers are attached.
        /// </summary>
        public MerchantSubView()
        {
            MainContentView.Children.Add(NameAndTypeGrid);
            MainContentView.Children.Add(CreatedDateGrid);
            MainContentView.Children.Add(ActionButtonGrid);

            MainContentGrid.Children.Add(IconView, 0, 0);
            MainContentGrid.Children.Add(MainContentView, 1, 0);
            Content = MainContentGrid;
        }
        /// <summary>
        /// mli must not be null, because its fields are read directly.
        /// </summary>
        public MerchantSubView(RenraRix.Common.MerchantListItem mli)
        {
            MerchantDetail = mli;
            var txtName = new MyEntry
            {

                Style = CustomStyles.MyEntryStyle,
                Text = mli.Name
            };
            var txtCreatedDate = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Text = mli.JoinedOn.ToString("dd-MMM-yy")
            };
            string type = "";
            // Primary merchants can never be removed; a linked merchant can be removed by an
            // administrator or by the user whose user name equals the merchant's email address.
            if (mli.State == MerchantState.Primary)
            {
                type = "Primary";
                RemoveButton.IsVisible = false;
            }
            else
            {
                if (Settings.IsAdministrator || mli.EmailAddress == Settings.UserName)
                {
                    RemoveButton.IsVisible = true;
                }
                type = "Linked";
            }
            // The activate button appears only to that same user and only while hasStripe is
            // false; everyone else sees a label that says whether Stripe is connected.
            if (Settings.UserName == mli.EmailAddress && !mli.hasStripe)
            {
                ConnectButton.IsVisible = true; lblStripeConnected.IsVisible = false;
            }
            else
            {
                ConnectButton.IsVisible = false;
                lblStripeConnected.Text = mli.hasStripe ? "Connected" : "Not Connected";
                lblStripeConnected.IsVisible = true;
            }

            var txtType = new MyEntry
            {
                Text = type,
                Style = CustomStyles.MyEntryStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // The entries are for display only, so editing is blocked.
            txtName.IsEnabled = false;
            txtType.IsEnabled = false;
            txtCreatedDate.IsEnabled = false;

            // Handlers are attached only in this constructor.
            ConnectButton.Clicked += ConnectButton_Clicked;
            RemoveButton.Clicked += RemoveButton_Clicked;

            NameAndTypeGrid.Children.Add(lblNameTitle, 0, 0);
            NameAndTypeGrid.Children.Add(txtName, 2, 0);

            CreatedDateGrid.Children.Add(lblCreatedOnTitle, 0, 0);
            CreatedDateGrid.Children.Add(txtCreatedDate, 2, 0);
            CreatedDateGrid.Children.Add(lblTypeTitle, 3, 0);
            CreatedDateGrid.Children.Add(txtType, 4, 0);

            ActionButtonGrid.Children.Add(ConnectButton, 0, 0);
            ActionButtonGrid.Children.Add(lblStripeConnected, 0, 0);
            ActionButtonGrid.Children.Add(RemoveButton, 1, 0);


            MainContentView.Children.Add(NameAndTypeGrid);
            MainContentView.Children.Add(CreatedDateGrid);
            MainContentView.Children.Add(ActionButtonGrid);

            MainContentGrid.Children.Add(IconView, 0, 0);
            MainContentGrid.Children.Add(MainContentView, 1, 0);
            Content = MainContentGrid;
        }


        /// <summary>
        /// The key fetch is awaited before the popup is built, so if it throws, control goes to the
        /// catch and no popup opens; the catch shows nothing to the user.
        /// </summary>
        public async void ConnectButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //To be sure that we have stripe secret available
                await RenraRix.Common.Helpers.Util.GetStripeApiKey();
                StripeDetailsPopup DetailsPopup = new StripeDetailsPopup(MerchantDetail);
                NavigationPage MainPage = (NavigationPage)Application.Current.MainPage;
                ((RenraRix.ViewModels.CustomContentPage)MainPage.CurrentPage).ShowPopup(DetailsPopup, 0,0,true);
                // Each tap creates a fresh popup, and this subscription belongs to that popup
                // alone.
                DetailsPopup.Connect_Clicked += (sender1, e1) =>
                {
                    Connect_Clicked(sender1, e1);
                };

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows this view's own ProgressLoadingView on the current page while the service call
        /// runs.
        /// </summary>
        public async void RemoveButton_Clicked(object sender, EventArgs e)
        {
            if (MerchantDetail != null)
            {
                Common.MerchantServices _createMerchant = new Common.MerchantServices();
                NavigationPage MainPage = (NavigationPage)Application.Current.MainPage;
                ((RenraRix.ViewModels.CustomContentPage)MainPage.CurrentPage).ShowPopup(ProgressLoadingView, true);
                string userName = Settings.UserName;
                // Keeps the text after the first '/'. For example, "abc/123" gives "123". With no
                // '/', IndexOf returns -1, the start index becomes 0, and the whole id is used.
                string ravenID = Settings.CurrentCommunityId.Substring(RenraRix.Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1);
                string messageResponse = await _createMerchant.RemoveMerchant(userName, ravenID, MerchantDetail.MerchantId);
                ((RenraRix.ViewModels.CustomContentPage)MainPage.CurrentPage).ClosePopup();
                if (messageResponse == "Success")
                {
                    await Application.Current.MainPage.DisplayAlert("Information", "Merchant is removed successfully", "OK");
                }
                else
                {
                    // Failure responses get a generic message; the response text itself is not
                    // shown.
                    await MethodExtensions.ErrorMessage(null, "Error while removing merchant");
                }
                // Reached after success and failure alike, so Remove_Clicked fires with true
                // either way.
                Boolean selectionConfirmed = true;
                Remove_Clicked(sender, selectionConfirmed);
            }
            else
            {
                // Reached when the view was built with the parameterless constructor.
                await MethodExtensions.ErrorMessage(null, "Input is not valid");
            }
        }
    }
}
