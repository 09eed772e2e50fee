/*
 * Shows one member's transactions as a paged table. The constructor builds a title row, a header
 * grid and an empty data grid, then starts LoadData, which fetches a page of payment logs and
 * redraws every log collected so far into the data grid. LoadData, the Load More handler and the
 * refresh handler of each row's details popup share the page number, the accumulated log list and
 * the merchant id returned by the service. Back raises btnBack_Clicked with true. The message
 * handler either opens a message screen for this member or asks the host to show a subscription
 * upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using DLToolkit.Forms.Controls;
using Xamarin.Essentials;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class MyMerchantContentView : ContentView
    {
        #region Views Declaration

        /// <summary>
        /// This is a public delegate field rather than an event, and both back handlers call it
        /// directly with true, so the owner must assign it before Back is tapped.
        /// </summary>
        public EventHandler<bool> btnBack_Clicked;
        /// <summary>
        /// LoadData and the message handler show this same loading view.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        MyLabel lblUserName = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle };
        /// <summary>
        /// Set to £0 before each fetch and replaced with the total from the first payment-log group
        /// on success, so a failed load leaves £0 on screen.
        /// </summary>
        MyLabel lblBalanceWithinUser = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.EndAndExpand };

        MyLabel lblDateCol = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Date" };
        MyLabel lblTypeCol = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Type" };
        MyLabel lblAmmountCol = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Amount" };
        MyLabel lblBBalanceCol = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Bal" };
        /// <summary>
        /// Shown, with the data grid hidden, when the service reports errors or any step of
        /// LoadData throws.
        /// </summary>
        MyLabel lblNoRecordmsg = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, IsVisible = false };

        /// <summary>
        /// The icon goes in column 0, the name in column 2 and the balance in column 3. The two
        /// star columns split equally whatever width remains after the 5, 15 and 5 unit columns and
        /// the spacing.
        /// </summary>
        Grid grdUserTitle = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width=new GridLength(5, GridUnitType.Absolute)},
                new ColumnDefinition{Width=new GridLength(15, GridUnitType.Absolute)},
                new ColumnDefinition{ Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width=new GridLength(5, GridUnitType.Absolute)},
            },
            Padding = 0,
            ColumnSpacing = 5,
            RowSpacing = 0
        };
        /// <summary>
        /// Uses the same column definitions as grddData so headings line up with cells. After
        /// spacing and the fixed icon column, the star space splits 1 : 0.7 : 0.8 : 0.5, so out of
        /// 3 parts the date gets a third and the balance a sixth. Column 4 has no heading.
        /// </summary>
        Grid grdTabelHeader = new Grid
        {
            ColumnSpacing = 5,
            RowSpacing = 5,
            ColumnDefinitions =
            {
                new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.7, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.8, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.5, GridUnitType.Star)},
                new ColumnDefinition{Width=new GridLength(CustomStyles.RoundButtonHeight, GridUnitType.Absolute)}
            },
            Padding = new Thickness(5, 5,5,0)
        };
        /// <summary>
        /// Rows are created implicitly by Children.Add(view, column, row), and only the
        /// details-popup refresh clears this grid.
        /// </summary>
        Grid grddData = new Grid
        {
            ColumnSpacing = 5,
            RowSpacing = 5,
            ColumnDefinitions =
            {
                new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.7, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.8, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(.5, GridUnitType.Star)},
                new ColumnDefinition{Width=new GridLength(CustomStyles.RoundButtonHeight, GridUnitType.Absolute)}
            },
            Padding = new Thickness(5, 5,5,0)
        };
        public MyButton btnback = new MyButton
        {
            Text = "Back",
            Style = CustomStyles.CancelButtonStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        /// <summary>
        /// Hidden until a load reports a RemainingCount above zero; each click asks the service for
        /// the next page.
        /// </summary>
        MyButton btnLoadMore = new MyButton
        {
            Text = "Load More Data",
            Style = CustomStyles.SaveButtonStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false
        };

        /// <summary>
        /// _MerchantId stays null until a load succeeds and is then passed to the payment request
        /// screen.
        /// </summary>
        string _MemberId, _MerchantId;
        string _memberName;
        string _CurrentUserName;
        string _communityId;
        string _communityName;
        /// <summary>
        /// Prefixed to the header balance and to every amount and balance cell.
        /// </summary>
        string pound = "£";

        StackLayout tablecontent;
        bool MemberIsSignedUp=false;
        #endregion
        #region constructor

        /// <summary>
        /// The page size is fixed at 25 and paging starts at page 1.
        /// </summary>
        public MyMerchantContentView(string memberid, string memberName, bool _MemberIsSignedUp)
        {
            userPayList = new List<PaymentLog>();
            _PageSize = 25;
            _PageNo = 1;
            _MemberId = memberid;
            _memberName = memberName;
            _CurrentUserName = Settings.UserName;
            // Lowercasing first lets the case-sensitive Replace strip the prefix in any casing,
            // e.g. "CommunityDocuments/42" becomes "42".
            _communityId = Settings.CurrentCommunityId.ToLower().Replace("communitydocuments/", "");
            _communityName = Settings.CurrentCommunityName;
            MemberIsSignedUp = _MemberIsSignedUp;
            btnback.Clicked += (sender, e) =>
            {
                bool isMerchantBack = true;
                btnBack_Clicked(sender, isMerchantBack);
            };
            btnLoadMore.Clicked += loadMoreData;

            //build table for user name and balance
            grdUserTitle.Children.Add(new IconView(), 0, 0);
            grdUserTitle.Children.Add(lblUserName, 2, 0);
            grdUserTitle.Children.Add(lblBalanceWithinUser, 3, 0);

            grdTabelHeader.Children.Add(lblDateCol, 0, 0);
            grdTabelHeader.Children.Add(lblTypeCol, 1, 0);
            grdTabelHeader.Children.Add(lblAmmountCol, 2, 0);
            grdTabelHeader.Children.Add(lblBBalanceCol, 3, 0);

            // Load More sits under the data grid, with the no-record label last.
            tablecontent = new StackLayout
            {
                Children = {
                    grdTabelHeader, grddData,new SeparatorView(),btnLoadMore,lblNoRecordmsg
                },
                Padding = 5,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
            };

            StackLayout stack = new StackLayout
            {
                Children = {
                    grdUserTitle,
                    new DoubleSeparatorView(),
                    tablecontent, new DoubleSeparatorView(),
                    new StackLayout
                    {
                        Padding=5,
                        Children={btnback}
                    }
                },
                Padding = 0,
                Spacing = 0
            };

           
            // LoadData is async void, so the label text and the loading popup are set inside the
            // constructor, before Content is assigned. The rows are added after the service call
            // returns.
            LoadData();
            Content = stack;
        }
        /// <summary>
        /// Raises btnBack_Clicked with true, the same as the lambda attached to btnback.
        /// </summary>
        void backButton_Clicked(object sender,EventArgs e)
        {
            bool isMerchantBack = true;
            btnBack_Clicked(sender, isMerchantBack);
        }
        #endregion
        #region Methods
        //Request payment navigation

        async void btnRequest_clicked(object sender, EventArgs e)
        {
            PaymentNavigation paymentNavigation = new PaymentNavigation();
            paymentNavigation.IsFromMyMerchant = true;
            paymentNavigation.MemberId = _MemberId;
            paymentNavigation.memberName = _memberName;
            try
            {
                // Opens the payment request screen for this member with the merchant id from the
                // last successful load, which is null before one. The push is not awaited, so the
                // empty catch only sees exceptions thrown before PushAsync returns its task.
                Application.Current.MainPage.Navigation.PushAsync(new RequestPayment(_MemberId, _MerchantId, null, null));
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fetches page _PageNo for this member, appends its logs to userPayList and draws a row of
        /// five cells for each accumulated log. The loading popup goes on the current page of the
        /// main NavigationPage, so MainPage must be a NavigationPage whose current page is a
        /// CustomContentPage. Otherwise the cast throws and the outer catch shows the no-record
        /// state.
        /// </summary>
        async void LoadData()
        {
            try
            {
                TransactionMerchantService cs = new TransactionMerchantService();
                MyMerchantLogListView transactionResult = new MyMerchantLogListView();
                GetMemberInput _input = new GetMemberInput();
                _input.CurrentUser = _CurrentUserName;
                _input.CommunityId = _communityId;
                _input.MemberId = _MemberId;
                _input.PageSize = _PageSize;
                _input.PageNumber = _PageNo;
                lblUserName.Text = _memberName;
                lblBalanceWithinUser.Text = pound + "0";
                ((CustomContentPage)(((NavigationPage)Xamarin.Forms.Application.Current.MainPage)).CurrentPage)
                        .ShowPopup(ProgressLoadingView,true);
                // The loading popup is closed once the call ends, whether it succeeds or throws.
                try
                {
                    transactionResult = await cs.GetTransactionForMember(_input);
                }
                finally
                {
                    ((CustomContentPage)(((NavigationPage)Xamarin.Forms.Application.Current.MainPage)).CurrentPage)
                            .ClosePopup();
                }
                // Success means an empty error list. Only the first payment-log group is read, and
                // an empty group list throws into the catch below.
                if (transactionResult.Errors.Count <= 0)
                {
                    _MerchantId = transactionResult.MerchantId;
                    UserPaymentLogs logs = transactionResult.UserPaymentLogs[0];
                    lblBalanceWithinUser.Text = pound + logs.TotalAmount.ToString();
                    if (logs != null)
                    {
                        // Logs from every page loaded so far stay in this list, and the loop below
                        // redraws all of them.
                        userPayList.AddRange(logs.PaymentLogs);
                        // Rows restart at 0 on every load, so new cells are added on top of
                        // earlier ones at the same grid positions; only a refresh from the
                        // details popup removes the older cells.
                        int rowCount = 0;
                        // Example: after page 1 returns 25 logs and Load More returns 10, this
                        // loop walks 35 logs into rows 0 to 34, putting a second set of cells over
                        // rows 0 to 24.
                        foreach (var data in userPayList)
                        {

                            MyLabel dateCol = new MyLabel
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                Style = CustomStyles.MyLabelStyle,
                                Text = data.PaymentDate.ToString("dd/MM/yyyy")
                            };
                            var DateTrCol = new StackLayout
                            {
                                Children = { dateCol },
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            // The Pay type is labelled Deposit; any other type shows its enum
                            // name.
                            MyLabel typeCol = new MyLabel
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                Style = CustomStyles.MyLabelStyle,
                                Text = data.Type == TransactionType.Pay ? "Deposit" :
                                                data.Type.ToString()
                            };
                            var typeTrCol = new StackLayout
                            {
                                Children = { typeCol },
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            MyLabel ammounCol = new MyLabel
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = pound + data.Amount.ToString(),
                                HorizontalOptions = LayoutOptions.Center
                            };
                            var AmountTrCol = new StackLayout
                            {
                                Children = { ammounCol },
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            MyLabel balCol = new MyLabel
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                Style = CustomStyles.MyLabelStyle,
                                Text = pound + data.BalanceAfterUpdate.ToString()
                            };
                            var BalTrCol = new StackLayout
                            {
                                Children = { balCol },
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            // The info icon is tinted from the app's first theme colour setting,
                            // with the custom blue passed as the fallback.
                            MyImage viewBtn = new MyImage
                            {
                                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                                Source = CustomImages.AboutImageSource
                            };
                            var BtnTrCol = new StackLayout
                            {
                                Children = { viewBtn },
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            };
                            TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
                            // Each row's handler opens the popup for that row's own log, because a
                            // C# foreach variable is fresh on each iteration.
                            tapGestureRecognizer1.Tapped += (sender, e) =>
                            {
                                PaymentDetailsPopup detailsPopup = new PaymentDetailsPopup(data, true);
                                ((CustomContentPage)(((NavigationPage)
                                        Xamarin.Forms.Application.Current.MainPage)).CurrentPage).ShowPopup(detailsPopup, 0, 0, true);
                                // When the popup reports a change, the list and grid are cleared
                                // and loading restarts from page 1.
                                detailsPopup.trigger_Refresh += (s, ex) =>
                                {
                                    // A false report leaves the list and grid as they are.
                                    if (ex == true)
                                    {
                                        // Clearing the list and grid before reloading page 1 keeps
                                        // the redraw from stacking on old cells. Pages after 1 are
                                        // not fetched again, so only page 1 shows after a refresh.
                                        userPayList.Clear();
                                        grddData.Children.Clear();
                                        _PageNo = 1;
                                        LoadData();
                                    }
                                };
                            };
                            BtnTrCol.GestureRecognizers.Add(tapGestureRecognizer1);

                            grddData.Children.Add(DateTrCol, 0, rowCount);
                            grddData.Children.Add(typeTrCol, 1, rowCount);
                            grddData.Children.Add(AmountTrCol, 2, rowCount);
                            grddData.Children.Add(BalTrCol, 3, rowCount);
                            grddData.Children.Add(BtnTrCol, 4, rowCount);

                            rowCount++;
                        }
                        // Visibility follows only the latest page's RemainingCount.
                        if (logs.RemainingCount > 0) //to load more    
                        {
                            btnLoadMore.IsVisible = true;
                        }
                        else
                        {
                            btnLoadMore.IsVisible = false;
                        }
                    }
                    else
                    {
                        grddData.IsVisible = false;
                        lblNoRecordmsg.IsVisible = true;
                    }
                }
                else
                {
                    // Only the first reported error is shown.
                    await MethodExtensions.ErrorMessage(null, transactionResult.Errors[0]);
                    lblNoRecordmsg.IsVisible = true;
                    grddData.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Any exception ends here, including the popup casts and an empty log group. If
                // the service call itself threw, the inner finally has already closed the loading
                // popup.
                lblNoRecordmsg.IsVisible = true;
                grddData.IsVisible = false;
            }

        }

        void loadMoreData(object sender, EventArgs w)
        {
            // The page advances before the reload, and LoadData appends the new page to
            // userPayList rather than replacing it.
            _PageNo++;
            LoadData();
        }

        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
        /// <summary>
        /// Needs a user or community subscription. With one, it opens MessageView with an empty
        /// name list and a one-entry member list whose key is this member's id and whose value is
        /// their name, then closes the loading popup once the push completes. Without one, it only
        /// raises ShowSubscriptionUpgradePopup with true.
        /// </summary>
        async void EmailTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if(SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                ((CustomContentPage)(((NavigationPage)
                        Xamarin.Forms.Application.Current.MainPage)).CurrentPage).ShowPopup(ProgressLoadingView,true);
                SendMessageInput _input = new SendMessageInput();
                _input.nameList = new List<string>();
                _input.CommunityRavenId = _communityId;
                _input.communityName = _communityName;
                _input.activity = "Message from " + Settings.FirstName;
                _input.UserName = Settings.UserName;
                List<member> memberList = new List<member>();
                member newItem = new member();
                newItem.Key = _MemberId;
                newItem.Value = _memberName;
                memberList.Add(newItem);
                await Application.Current.MainPage.Navigation.PushAsync(new MessageView(_input, memberList, false, false));
                ((CustomContentPage)(((NavigationPage)
                        Xamarin.Forms.Application.Current.MainPage)).CurrentPage).ClosePopup();
            }
            else
            {
                ShowSubscriptionUpgradePopup?.Invoke(this, true);
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Grows with each page and is emptied only by the details-popup refresh.
        /// </summary>
        private List<PaymentLog> userPayList; //to load more data
        /// <summary>
        /// Fixed at 25 by the constructor.
        /// </summary>
        int _PageSize; //to load more data
        /// <summary>
        /// Starts at 1, is incremented by Load More and is reset to 1 on refresh.
        /// </summary>
        int _PageNo; //to load more data
        #endregion
    }
}
