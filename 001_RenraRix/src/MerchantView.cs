/*
 * Shows a community's payment receivers as a list and lets a primary contact pick an administrator
 * from a picker and add them as a merchant. The constructor only builds the layout: a header with
 * the picker and an Add button above a titled list section. LoadMerchants fetches the data through
 * MerchantServices using the stored community and user settings, then rebuilds the list rows and
 * the picker items. btnAddMerchant_Clicked sends the selected entry and then reloads. Both methods
 * cast Application.Current.MainPage to a NavigationPage whose current page is a CustomContentPage
 * to show a loader and alerts.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class MerchantView : ContentView
    {
        /// <summary>
        /// One loader instance is shared by both service calls; each shows it before awaiting the
        /// service and closes it afterwards.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Holds only merchants that have Stripe, with the merchant name as Title and the email
        /// address as Value. It is cleared and refilled only when a load returns at least one
        /// merchant.
        /// </summary>
        public List<RenraRix.ViewModels.Pickers.ListData> countmerchant = new List<RenraRix.ViewModels.Pickers.ListData>();
        AvailableOnWebsitePopupContent AOPC;
        RenraRix.ViewModels.Pickers.CustomListPicker MarchantPicker;
        MyLabel MearchantListSectionTitlelbl;
        MyLabel NotPrimaryContactLabel;
        MyButton btnAddMerchant;

        /// <summary>
        /// Raised with true after the current user adds themselves as a merchant, and with the
        /// sender and value passed on from a row's Connect_Clicked event.
        /// </summary>
        public EventHandler<bool> RefreshCurrentPage { get; set; }
        private StackLayout HeaderLayout;
        private StackLayout MerchantListLayout;
        private StackLayout ListInnerCell;
        private Grid HeaderGrid;
        private Grid AllMerchantslistHeaderGrid;

        public MerchantView()
        {
            AOPC = new AvailableOnWebsitePopupContent
            {
                IsConnectStripeMsg = true,
                PageTitle = "Merchant"
            };
            MarchantPicker = new RenraRix.ViewModels.Pickers.CustomListPicker("Select member");
            MearchantListSectionTitlelbl = new MyLabel
            {
                Text = "All Payment Receivers",
                Style = CustomStyles.MyHeaderLabelStyle
            };
            NotPrimaryContactLabel = new MyLabel { Style = CustomStyles.MyCenterLabelStyle };
            btnAddMerchant = new MyButton
            {
                Text = "Add",
                Style = CustomStyles.AdminButtonStyle
            };

            HeaderLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 5
            };

            MerchantListLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };

            ListInnerCell = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };



            // The picker goes in column 2 and the Add button in column 4. Columns 0, 1, 3 and 5
            // hold nothing and act as spacing. The fixed 15-unit column and the 5-unit column gaps
            // are taken out first, and the star columns share the remaining width by weight.
            HeaderGrid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width=new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width=new GridLength(15, GridUnitType.Absolute)},
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width=new GridLength(CustomStyles.ActionCellWidth, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength(10, GridUnitType.Star)},
                   },
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 5

            };

            // The icon sits in column 0 and the section title in column 2, with the fixed 15-unit
            // column 1 as a gap between them.
            AllMerchantslistHeaderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(  CustomStyles.FormBoxViewSize, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(  15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(  1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star)}
                },
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            btnAddMerchant.Clicked += btnAddMerchant_Clicked;
            HeaderGrid.Children.Add(MarchantPicker, 2, 0);
            HeaderGrid.Children.Add(btnAddMerchant, 4, 0);
            HeaderLayout.Children.Add(HeaderGrid);


            ///All Merchant list header 
            AllMerchantslistHeaderGrid.Children.Add(new IconView(), 0, 0);
            AllMerchantslistHeaderGrid.Children.Add(MearchantListSectionTitlelbl, 2, 0);

            ///Add AllMerchantlistheader to layout
            MerchantListLayout.Children.Add(AllMerchantslistHeaderGrid);
            MerchantListLayout.Children.Add(new SeparatorView());
            // ListInnerCell is the only container that LoadMerchants clears and refills, so the
            // section header and separator above it survive every reload.
            MerchantListLayout.Children.Add(ListInnerCell);

            var inc = new StackLayout
            {
                Children = { HeaderLayout, MerchantListLayout },
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };

            Content = inc;
        }
        /// <summary>
        /// Without a picker selection this only warns. Otherwise it posts the selection with the
        /// current community and user, reports the outcome, and reloads the list.
        /// </summary>
        public async void btnAddMerchant_Clicked(object sender, EventArgs e)
        {
            if (MarchantPicker.SelectedItem != null)
            {
                var merch = new AddMerchantInputModel
                {
                    NewMerchant = MarchantPicker.SelectedItem.Value,
                    NewMerchantName = MarchantPicker.SelectedItem.Title,
                    CommunityId = Helpers.Settings.CurrentCommunityId,
                    CurrentUser = Helpers.Settings.UserName
                };


                var ms = new MerchantServices();
                string response = "";
                //Loader
                ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                response = await ms.AddMerchant(merch);
                ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // Only the exact text "Success" counts as success. Any other response string is
                // shown as the error message.
                if (response == "Success")
                {
                    await ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Merchant created successfully", "OK");
                    if (RefreshCurrentPage != null)
                    {
                        bool IsRefresh = false;
                        // The picker Value is compared with the stored user name, so the refresh
                        // is raised only when the user added themselves.
                        if (Helpers.Settings.UserName == MarchantPicker.SelectedItem.Value)
                        {
                            IsRefresh = true;
                            RefreshCurrentPage(this, IsRefresh);
                        }
                    }

                }
                else { await MethodExtensions.ErrorMessage(null, response); }

                // Runs after both success and failure and is not awaited, so the click handler
                // finishes while the list is still being rebuilt.
                LoadMerchants();
            }
            else
            {
                await ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "Please select administrator", "OK");
            }
        }
        /// <summary>
        /// Rebuilds the list and picker from the server. It always returns an empty string, so
        /// callers get no status from the result.
        /// </summary>
        public async Task<string> LoadMerchants()
        {
            ListInnerCell.Children.Clear();

            var ms = new MerchantServices();

            var Response = new MerchantListView();
            // Id is the part of the community id after its first "/": "communities/42" gives "42".
            // With no "/", IndexOf returns -1, the start index becomes 0, and the whole id is
            // used.
            var baseCommunityInput = new BaseCommunityInput
            {
                RavenId = Helpers.Settings.CurrentCommunityId,
                Username = Helpers.Settings.UserName,
                Slug = Helpers.Settings.CurrentCommunitySlug,
                Id = Helpers.Settings.CurrentCommunityId.Substring(Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1)
            };
            ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
            Response = await ms.GetCommuinityMerchants(baseCommunityInput);
            ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            var adminpicklist = new List<RenraRix.ViewModels.Pickers.ListData>();

            // When Merchants is null, the header visibility and picker stay as they were and the
            // list stays empty after the clear above.
            if (Response.Merchants != null)
            {
                // The picker and Add button are shown only to the community's primary contact.
                HeaderLayout.IsVisible = Response.IsPrimaryContact;

                if (Response.Merchants.Count > 0)
                {
                    countmerchant.Clear();
                    foreach (var merchant in Response.Merchants)
                    {
                        // Every merchant gets a row, but only those with Stripe are added to
                        // countmerchant.
                        if (merchant.hasStripe) countmerchant.Add(new ViewModels.Pickers.ListData { Title = merchant.Name, Value = merchant.EmailAddress });
                        var merchantSubView = new MerchantSubView(merchant);
                        // Each row gets its own handlers. A removal reloads everything, which also
                        // discards this row and its handlers.
                        merchantSubView.Connect_Clicked += (sender, e) =>
                        {
                            RefreshCurrentPage(sender, e);
                        };
                        merchantSubView.Remove_Clicked += (sender, e) =>
                        {
                            LoadMerchants();
                        };
                        ListInnerCell.Children.Add(merchantSubView);
                        ListInnerCell.Children.Add(new DoubleSeparatorView());
                    }
                }

                // Runs whenever Merchants is not null, even with zero merchants, so the picker is
                // still filled for an empty list.
                foreach (var primaryobj in Response.Administrators)
                {
                    adminpicklist.Add(new RenraRix.ViewModels.Pickers.ListData { Title = primaryobj.Text, Value = primaryobj.Value });
                }

                // Hands the picker a freshly built list on every load.
                MarchantPicker.ItemSource(adminpicklist);
            }

            return string.Empty;
        }
    }
}
