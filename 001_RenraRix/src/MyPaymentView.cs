/*
 * Shows one merchant's payment history for the current user as a header row (name, balance,
 * payment button) over a paged, tabular log of transactions. The constructor builds every view,
 * wires the buttons and starts the first load. LoadData fetches a page from
 * TransactionMerchantService, appends it to the shared userPayList and lays out one grid row per
 * entry, advancing _PageNo while the service reports more rows. Tapping a row's icon opens a
 * details popup whose refresh callback resets paging and reloads from page one. The payment button
 * hands the merchant id, name, Stripe key and balance on to the MakePayment page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.ViewModels;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;

namespace RenraRix
{
    public class MyPaymentView : ContentView
    {
        /// <summary>
        /// Raised with true by the Back button; the owner must assign it before Back is tapped,
        /// since it is invoked without a null check.
        /// </summary>
        public EventHandler<bool> btnBack_Clicked;
        /// <summary>
        /// One loading view reused for every load that asks for the modal popup, such as Load More
        /// and refresh.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        private MyLabel lblUserName, lblBalanceWithinUser;
        private MyLabel lblDateCol, lblTypeCol, lblAmmountCol, lblBBalanceCol, lblNoRecordmsg,nopaymentlbl;
        private Grid grdUserTitle, grdTabelHeader, grddData, grdnoPaymentHeader;
        private MyButton btnRequest, btnLoadMore;
        public MyButton btnback;
        private string _MemberId, _memberName;
        private string _StripeKey;
        StackLayout tablecontent;
        /// <summary>
        /// Grows across pages: each successful load appends the new page, and only the details
        /// popup's refresh callback clears it.
        /// </summary>
        List<PaymentLog> userPayList = new List<PaymentLog>();
        private string _CurrentUserName, _communityId, _communityName;
        private string pound = "£";
        /// <summary>
        /// Page size and the next page number to request; _PageNo starts at 1 and rises by one
        /// after each load whose response reports remaining rows.
        /// </summary>
        private int _PageSize = 25, _PageNo = 1;
        /// <summary>
        /// Last balance returned by the service; LoadData sets it and btnRequest_Clicked passes it
        /// on to the payment page.
        /// </summary>
        private double _CurrentBalance;
        /// <summary>
        /// When true, a successful load also writes the community details from the response into
        /// Settings.
        /// </summary>
        bool isFromFeed = false;
        ActivityIndicator aiLoader;

        public MyPaymentView(string memberid, string memberName,bool _isFromFeed = false)
        {
            lblUserName = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle
            };
            lblBalanceWithinUser = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
            };

            lblDateCol = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                Text = "Date"
            };
            lblTypeCol = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                Text="Type"
            };
            lblAmmountCol = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                Text = "Amount"
            };
            lblBBalanceCol = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                Text = "Bal"
            };
            lblNoRecordmsg = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                IsVisible = false
            };
            nopaymentlbl = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = CustomStyles.MyLabelStyle,
                Text = "No Payment history for this merchant"
            };

            // Title row: the icon sits in the 5-unit column 0, column 1 stays empty, and name,
            // balance and button share the star space 2:1:2, so 40%, 20% and 40% of what remains.
            grdUserTitle = new Grid
            {
                ColumnDefinitions =
                    {
                       new ColumnDefinition { Width = new GridLength( 5, GridUnitType.Absolute) },
                       new ColumnDefinition { Width = new GridLength( 15, GridUnitType.Absolute) },
                       new ColumnDefinition { Width = new GridLength( 2, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength( 2, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength( 5, GridUnitType.Absolute) },
                    },
                Padding = 0,
                ColumnSpacing = 5,
                RowSpacing = 0
            };
            // Star weights 1 : 0.7 : 0.8 : 0.5 (total 3.0) give Date about 33%, Type 23%, Amount
            // 27% and Bal 17% of the star width; the data grid uses the same weights so the
            // columns line up.
            grdTabelHeader = new Grid
            {
                ColumnDefinitions =
                    {
                       new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star        ) },
                       new ColumnDefinition { Width = new GridLength( 0.7, GridUnitType.Star        ) },
                       new ColumnDefinition { Width = new GridLength( 0.8, GridUnitType.Star        ) },
                       new ColumnDefinition { Width = new GridLength( 0.5, GridUnitType.Star        ) },
                       new ColumnDefinition { Width = new GridLength( CustomStyles.RoundButtonHeight+5, GridUnitType.Absolute) }
                    },
                Padding = new Thickness(5, 5, 5, 0),
                ColumnSpacing = 5,
                RowSpacing = 5,
            };
            // Data rows use the header's proportions; the last column holds the tappable info icon
            // for each row.
            grddData = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength( 1 , GridUnitType.Star        ) },
                        new ColumnDefinition { Width = new GridLength( 0.7 , GridUnitType.Star        ) },
                        new ColumnDefinition { Width = new GridLength( 0.8 , GridUnitType.Star        ) },
                        new ColumnDefinition { Width = new GridLength( 0.5 , GridUnitType.Star        ) },
                        new ColumnDefinition { Width = new GridLength( CustomStyles.RoundButtonHeight, GridUnitType.Absolute) }
                    },
                Padding = new Thickness(5, 5, 5, 0),
                ColumnSpacing = 5,
                RowSpacing = 5,
            };
            // Hidden until page one comes back with no entries, when it shows nopaymentlbl in
            // place of the data grid.
            grdnoPaymentHeader = new Grid
            {
                ColumnDefinitions =
                    {
                       new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star        ) },
                    },
                Padding = new Thickness(5, 5, 5, 5),
                ColumnSpacing = 5,
                RowSpacing = 5,
                IsVisible = false
            };
            btnRequest = new MyButton
            {
                Text = "Make Payment",
                Style = CustomStyles.AdminButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            btnback = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Back",
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 30,
                WidthRequest = 90,
                MinimumWidthRequest = 90,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            // Stays hidden until a response reports RemainingCount above zero.
            btnLoadMore = new MyButton()
            {
                Text = "Load More Data",
                Style = CustomStyles.SaveButtonStyle,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 30,
                WidthRequest = 120,
                MinimumWidthRequest = 120,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            // Inline spinner for the first load, which runs without the modal popup.
            aiLoader = new ActivityIndicator()
            {
                Color = Color.Black,
                HeightRequest = 50,
                WidthRequest = 50,
                MinimumHeightRequest = 50,
                MinimumWidthRequest = 50,
                IsRunning = false,
                IsVisible = false
            };

            _MemberId = memberid;
            _memberName = memberName;
            _CurrentUserName = Settings.UserName;
            // Lower-cases the stored community id and strips the "communitydocuments/" prefix, so
            // "CommunityDocuments/ABC1" becomes "abc1".
            _communityId = Settings.CurrentCommunityId.ToLower().Replace("communitydocuments/", "");
            _communityName = Settings.CurrentCommunityName;
            isFromFeed = _isFromFeed;
            // Raises btnBack_Clicked with true to tell the owner the Back button was pressed.
            btnback.Clicked += (sender, e) =>
            {
                var isback = true;
                btnBack_Clicked(sender,isback);
            };
            btnRequest.Clicked += btnRequest_Clicked;
            btnLoadMore.Clicked += loadMoreData;
            grdUserTitle.Children.Add(new IconView(),0,0);
            grdUserTitle.Children.Add(lblUserName, 2, 0);
            grdUserTitle.Children.Add(lblBalanceWithinUser, 3, 0);
            grdUserTitle.Children.Add(btnRequest, 4, 0);

            grdTabelHeader.Children.Add(lblDateCol, 0, 0);
            grdTabelHeader.Children.Add(lblTypeCol, 1, 0);
            grdTabelHeader.Children.Add(lblAmmountCol, 2, 0);
            grdTabelHeader.Children.Add(lblBBalanceCol, 3, 0);

            // Order matters: header, rows, Load More, the empty-history message, spinner, then the
            // error message, stacked top to bottom.
            tablecontent = new StackLayout
            {
                Children =
                {
                    grdTabelHeader,grddData,
                    btnLoadMore,
                    grdnoPaymentHeader,
                    aiLoader,
                    lblNoRecordmsg
                },
                Padding = 5,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
            };
            Content = new StackLayout
            {
                Children = {
                    grdUserTitle, new DoubleSeparatorView(), tablecontent,
                    new DoubleSeparatorView(),
                    new StackLayout { Padding = 5, Children = { btnback } }},
                Padding = 0,
                Spacing = 0,
            };
            // The first load runs from the constructor with the inline spinner; LoadData is async
            // void, so the view is returned before the data arrives.
            LoadData();

        }
        /// <summary>
        /// Load More requests the page in _PageNo, which the previous load already advanced, and
        /// shows the modal loading popup.
        /// </summary>
        private void loadMoreData(object sender, EventArgs w)
        {
            LoadData(true);
        }
        /// <summary>
        /// Fetches page _PageNo, updates the balance header and adds grid rows; showLoadingView
        /// picks the modal popup (true) or the inline spinner (false). Errors from the service or
        /// any exception end with the no-record message shown and the data grid hidden.
        /// </summary>
        private async void LoadData(bool showLoadingView = false)
        {
            // Tracks whether the modal popup is open so the catch block closes it only if it was
            // opened and not yet closed.
            bool popupShown = false;
            try
            {
                TransactionMerchantService _service = new TransactionMerchantService();
                PaymentLogViewForMobile viewModel = new PaymentLogViewForMobile();

                // Request scoped to the current user, community and merchant, plus the current
                // page number and page size.
                var data = new GetPaymentInput()
                {
                    CurrentUser = _CurrentUserName,
                    CommunityId = _communityId,
                    MerchantId = _MemberId,
                    PageNumber = _PageNo,
                    PageSize = _PageSize
                };
                lblUserName.Text = _memberName;
                // Resets the balance to £0 and hides Load More while the request is in flight;
                // both are set again once a good response arrives.
                lblBalanceWithinUser.Text = pound + "0";
                btnLoadMore.IsVisible = false;

                // The modal popup goes on whatever page is current, so the main page must be a
                // NavigationPage whose current page is a CustomContentPage.
                if (showLoadingView)
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    popupShown = true;
                }
                else
                {
                    aiLoader.IsRunning = aiLoader.IsVisible = true;
                }

                // The indicator is hidden in the lines after this await, so if the call throws it
                // is left to the catch block.
                viewModel = await _service.GetTransactionForMerchant(data);

                if (showLoadingView)
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    popupShown = false;
                }
                else
                {
                    aiLoader.IsRunning = aiLoader.IsVisible = false;
                }
                // Only an empty Errors list counts as success; otherwise the first error is shown.
                if (viewModel.Errors.Count <= 0)
                {
                    // Opened from the feed, the view takes the community name, code, admin flag
                    // and member id from the response and stores them in Settings.
                    if (isFromFeed)
                    {
                        Settings.CurrentCommunityName = viewModel.Name;
                        Settings.CurrentCommunityCode = viewModel.CommunityCode;
                        Settings.IsAdministrator = viewModel.IsUserAdministrator;
                        Settings.CurrentCommunityCurrentMemberId = viewModel.MemberId;
                    }
                    _CurrentBalance = viewModel.BalanceForMerchant;
                    // A negative balance turns the label red; zero and positive values keep their
                    // current color.
                    if(_CurrentBalance<0)
                    {
                        lblBalanceWithinUser.TextColor = CustomColors.CustomRedHex;
                    }
                    // Uses the double's default formatting, so a balance of -12.5 shows as
                    // "£-12.5".
                    lblBalanceWithinUser.Text = pound+ _CurrentBalance;
                    _StripeKey = viewModel.StripePublishableKey;
                    // The column header row shows only when the balance is non-zero.
                    if(_CurrentBalance==0)
                    {
                        grdTabelHeader.IsVisible = false;
                    }
                    else
                    {
                        grdTabelHeader.IsVisible = true;
                    }
                    // New entries are appended to the accumulated list, not swapped in for it.
                    userPayList.AddRange(viewModel.Log);

                    // The empty-history message applies only to the first page, so a later page
                    // with no rows leaves the existing table alone.
                    if (_PageNo == 1 && userPayList.IsNullOrEmpty())
                    {
                        grddData.IsVisible = false;
                        grdnoPaymentHeader.IsVisible = true;
                        grdnoPaymentHeader.Children.Add(nopaymentlbl);
                    }
                    // Rows are placed from index 0 over the whole accumulated list, so grid row i
                    // holds the i-th entry of userPayList.
                    var i = 0;
                    foreach (var data1 in userPayList)
                    {

                        var lblDate = new MyLabel
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            Style = CustomStyles.MyLabelStyle,
                            Text = data1.PaymentDate.ToString("dd/MM/yyyy")

                        };
                        var colDate = new StackLayout
                        {
                            Children =
                                {
                                    lblDate
                                },
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        // TopUp entries read "Deposit"; every other transaction type shows its
                        // enum name.
                        string Type = data1.Type == TransactionType.TopUp ? "Deposit" : data1.Type.ToString();
                        var lblType = new MyLabel
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            Style = CustomStyles.MyLabelStyle,
                            Text = Type

                        };
                        var colType = new StackLayout
                        {
                            Children =
                                {
                                    lblType
                                },
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        var lblAmt = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            Text = pound + data1.Amount,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = data1.Amount>=0? CustomColors.CustomLabelColor : CustomColors.CustomRedHex
                        };
                        var colAmt = new StackLayout
                        {
                            Children =
                                {
                                    lblAmt
                                },
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,

                        };

                        var lblbal = new MyLabel
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            Style = CustomStyles.MyLabelStyle,
                            Text = pound + data1.BalanceAfterUpdate,
                            TextColor = data1.BalanceAfterUpdate>=0? CustomColors.CustomLabelColor : CustomColors.CustomRedHex,

                        };
                        var colbal = new StackLayout
                        {
                            Children =
                                {
                                    lblbal
                                },
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        // The icon takes the app theme color, falling back to the standard blue
                        // when that setting does not give a color.
                        var aboutImage = new MyImage
                        {
                            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1,CustomColors.CustomBlueHex),
                            Source = CustomImages.AboutImageSource,
                        };

                        var colAbout = new StackLayout
                        {
                            Children =
                            {
                                aboutImage
                            },
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,

                        };
                        // The foreach variable is a fresh copy on each pass in C# 5 and later, so
                        // each tap opens the popup for its own row's entry.
                        var gestureRecognizer1 = new TapGestureRecognizer();
                        gestureRecognizer1.Tapped += (sender, e) =>
                        {
                                PaymentDetailsPopup p1 = new PaymentDetailsPopup(data1,false);
                            // When the popup asks for a refresh, paging goes back to page one and
                            // both the list and the grid are emptied before reloading, so no stale
                            // rows stay behind.
                            p1.trigger_Refresh += (s, ex) =>
                            {
                                _PageNo = 1;
                                userPayList.Clear();
                                grddData.Children.Clear();
                                LoadData(true);
                            };
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(p1, 0, 0, true);
                        };
                        colAbout.GestureRecognizers.Add(gestureRecognizer1);
                        // Each entry fills five cells of row i: date, type, amount, balance and
                        // the info icon.
                        grddData.Children.Add(colDate, 0, i);
                        grddData.Children.Add(colType, 1, i);
                        grddData.Children.Add(colAmt, 2, i);
                        grddData.Children.Add(colbal, 3, i);
                        grddData.Children.Add(colAbout, 4, i);

                        i = i + 1;
                    }
                    // RemainingCount above zero means more rows exist: the page number advances
                    // for the next Load More and the button is shown.
                    if (viewModel.RemainingCount > 0)
                    {
                        _PageNo = _PageNo + 1;
                        btnLoadMore.IsVisible = true;
                    }
                    else
                    {
                        btnLoadMore.IsVisible = false;
                    }
                }
                else
                {
                    // Only the first error message is shown, then the no-record label takes the
                    // data grid's place.
                    await MethodExtensions.ErrorMessage(null, viewModel.Errors[0]);
                    lblNoRecordmsg.IsVisible = true;
                    grddData.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Closes the modal popup if the exception came before its normal close, so the
                // page is not left blocked.
                if (popupShown)
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                lblNoRecordmsg.IsVisible = true;
                grddData.IsVisible = false;
            }

        }
        /// <summary>
        /// Opens the payment page only when SubscriptionHelper reports an active user or community
        /// subscription; otherwise the current page shows its upgrade view.
        /// </summary>
        private void btnRequest_Clicked(object sender, EventArgs e)
        {
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                // Carries the merchant id, name, Stripe publishable key and balance from the last
                // successful load; before that load succeeds, the key is null and the balance is
                // 0.
                var model = new MakePaymentModel
                {
                    RoutInfo = "MyPayment",
                    MerchantId = _MemberId,
                    MerchantName = _memberName,
                    StripeKey = _StripeKey,
                    CurrentBalance = _CurrentBalance
                };
                // The push is not awaited, so the handler returns while navigation is still under
                // way.
                Application.Current.MainPage.Navigation.PushAsync(new MakePayment(model, null, null, false, null, false, "", false, null, null, false));
            }
            else
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowSubscriptionUpgradeView();
            }
        }

        /// <summary>
        /// Raises btnBack_Clicked with true, as the Back button's handler does.
        /// </summary>
        private void fin(object sender,EventArgs e)
        {
            bool isback = true;
            btnBack_Clicked(sender, isback);
        }
    }
}
