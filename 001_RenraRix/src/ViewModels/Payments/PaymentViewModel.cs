/*
 * Drives the payments dashboard: it holds a MyTransactions snapshot and flattens its merchant and
 * user balances into one grouped list, PaymentDebitDetail. OnNavigatedTo takes the snapshot from
 * the "Model" parameter on a fresh navigation. When the shared
 * MethodExtensions.RefreshPaymentDashBoard flag has been raised elsewhere, it clears that flag and
 * starts a reload through RefreshCommand instead. LoadMyPaymentsTransactions fetches new data,
 * broadcasts it under "TransactionsDetailLoad", then calls OnNavigatedTo(null) so the same rebuild
 * code runs. The private RefreshPaymentDashBoard field gates each rebuild, and the page buttons
 * push payment pages built from the current MyTransactions.
 */
using System;
using System.Threading.Tasks;
using RenraRix.Views.PaymentFlow;
using RenraRix.Helpers;
using RenraRix.Navigation;
using Prism.Commands;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Common;
using RenraRix.Common.Models.Payments;

namespace RenraRix.ViewModels.Payments
{
    public class PaymentViewModel : BindableBase, INavigationAware, INavigatedAware, ITabNavigationAware
    {
        private MyTransactions _myTransactions;
        private bool showMakePayment;
        private bool canSeeMerchantButtons;
        private bool _isRefreshing;
        /// <summary>
        /// Set true whenever new data should be rendered, and cleared at the start of each rebuild;
        /// it is distinct from the static MethodExtensions flag of the same name.
        /// </summary>
        private bool RefreshPaymentDashBoard;
        /// <summary>
        /// Entries appear in the order Debit, Credit, Balance, and the first entry of each group
        /// carries that group's header.
        /// </summary>
        public ObservableCollection<MemberBalanceIndex> PaymentDebitDetail { get; } = new ObservableCollection<MemberBalanceIndex>();
        public DelegateCommand<MemberBalanceIndex> NavigateToPaymentInfoCommand { get; }
        public DelegateCommand RequestPaymentCommand { get; }
        public DelegateCommand CreditPaymentCommand { get; }
        public DelegateCommand MakePaymentCommand { get; }
        public DelegateCommand RefreshCommand { get; }


        public PaymentViewModel()
        {
            // DelegateCommand does not await these async lambdas, so each handler catches its own
            // exceptions and passes them to ExceptionHelper.
            NavigateToPaymentInfoCommand = new DelegateCommand<MemberBalanceIndex>(async (MemberBalanceIndex obj) => await OnNavigateToPaymentInfoAsync(obj));
            RequestPaymentCommand = new DelegateCommand(async () => await OnRequestPaymentClick());
            MakePaymentCommand = new DelegateCommand(async () => await OnMakePaymentClick());
            CreditPaymentCommand = new DelegateCommand(async () => await OnCreditPaymentClick());
            RefreshCommand = new DelegateCommand(async () => await LoadMyPaymentsTransactions());
        }

        public MyTransactions MyTransactions
        {
            get => _myTransactions;
            private set => SetProperty(ref _myTransactions, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            private set => SetProperty(ref _isRefreshing, value);
        }

        public bool ShowMakePayment
        {
            get => showMakePayment;
            private set => SetProperty(ref showMakePayment, value);
        }

        public bool CanSeeMerchantButtons
        {
            get => canSeeMerchantButtons;
            private set => SetProperty(ref canSeeMerchantButtons, value);
        }

        async Task OnNavigateToPaymentInfoAsync(MemberBalanceIndex obj)
        {
            try
            {
                // The sender is a new PaymentHomePage, so only subscribers registered for that
                // sender type and the "SwitchTab" message receive the balance's DisplayName.
                MessagingCenter.Instance.Send<PaymentHomePage, string>(new PaymentHomePage(), "SwitchTab", obj.DisplayName);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        async Task OnRequestPaymentClick()
        {
            try
            {
                // The second argument is false here for a payment request; the credit command
                // passes true to the same page.
                await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(MyTransactions, false));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        async Task OnCreditPaymentClick()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(MyTransactions, true));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        async Task OnMakePaymentClick()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new MakePaymentPage(MyTransactions));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // A fresh navigation only takes the snapshot and raises the private flag; the
                // rebuild below then uses it.
                if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
                {
                    MyTransactions = parameters.GetValue<MyTransactions>("Model");
                    RefreshPaymentDashBoard = true;
                }
                else if (parameters != null && MethodExtensions.RefreshPaymentDashBoard)
                {
                    MethodExtensions.RefreshPaymentDashBoard = false;
                    RefreshPaymentDashBoard = true;

                    // Execute runs LoadMyPaymentsTransactions synchronously up to its first await,
                    // so the rebuild below first runs on the old snapshot. When the fetch
                    // completes, the load raises the flag again and rebuilds from the new data.
                    RefreshCommand.Execute();
                }

                // A null parameter set, as passed by LoadMyPaymentsTransactions, skips both
                // branches above and comes straight here.
                if (MyTransactions != null && RefreshPaymentDashBoard)
                {
                    RefreshPaymentDashBoard = false;
                    // Clearing first keeps repeated rebuilds from adding the same entries twice.
                    PaymentDebitDetail.Clear();
                    // The Make Payment button shows only when IsNotNullAndEmpty holds for the
                    // Merchants list.
                    ShowMakePayment = MyTransactions.Merchants.IsNotNullAndEmpty();
                    // Merchant buttons need the permission Both or MerchantOnly; UserOnly-style
                    // values hide them.
                    CanSeeMerchantButtons = MyTransactions.Permissions == PaymentPermissions.Both || MyTransactions.Permissions == PaymentPermissions.MerchantOnly;

                    // Negative merchant balances are listed only with merchant permission, while
                    // the positive ones below are added regardless of it.
                    if (MyTransactions.NegativeBalancesAsMerchant.IsNotNullAndEmpty() && CanSeeMerchantButtons)
                    {
                        foreach (var merchant in MyTransactions.NegativeBalancesAsMerchant)
                        {
                            // Only the element at index zero gets the group name and header flag.
                            if (MyTransactions.NegativeBalancesAsMerchant.IndexOf(merchant) == 0)
                            {
                                merchant.GroupName = "Debit";
                                merchant.ShowGroup = true;
                            }
                            // Negative merchant balances map to OwedToMe, positive ones to MyDebt,
                            // and user balances to MerchantDebit.
                            merchant.BalanceType = BalanceType.OwedToMe;
                            PaymentDebitDetail.Add(merchant);
                        }
                    }

                    if (MyTransactions.PositiveBalancesAsMerchant.IsNotNullAndEmpty())
                    {
                        foreach (var merchant in MyTransactions.PositiveBalancesAsMerchant)
                        {
                            if (MyTransactions.PositiveBalancesAsMerchant.IndexOf(merchant) == 0)
                            {
                                merchant.GroupName = "Credit";
                                merchant.ShowGroup = true;
                            }
                            merchant.BalanceType = BalanceType.MyDebt;
                            PaymentDebitDetail.Add(merchant);
                        }
                    }

                    if (MyTransactions.BalancesAsUser.IsNotNullAndEmpty())
                    {
                        foreach (var merchant in MyTransactions.BalancesAsUser)
                        {
                            if (MyTransactions.BalancesAsUser.IndexOf(merchant) == 0)
                            {
                                merchant.GroupName = "Balance";
                                merchant.ShowGroup = true;
                            }
                            merchant.BalanceType = BalanceType.MerchantDebit;
                            PaymentDebitDetail.Add(merchant);
                        }
                    }
                    else
                    {
                        // With no user balances, a placeholder entry still carries the "Balance"
                        // header, with user details hidden.
                        var detail = new MemberBalanceIndex
                        {
                            GroupName = "Balance",
                            ShowGroup = true,
                            ShowUserDetail = false,
                        };
                        PaymentDebitDetail.Add(detail);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here can leave the list partly rebuilt.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Builds the request from the stored user name and the current community id after
        /// StripCollectionName, then refreshes state and the list.
        /// </summary>
        private async Task LoadMyPaymentsTransactions()
        {
            try
            {
                var paymentTransactionInput = new PaymentTransactionInput();
                paymentTransactionInput.UserName = Settings.UserName;
                paymentTransactionInput.CommunityId = Settings.CurrentCommunityId.StripCollectionName();
                // The flag is raised before the await and reset in finally, so the refresh
                // indicator stops whether the fetch succeeds or throws.
                IsRefreshing = true;
                var myTransactions = await TransactionMerchantService.MyPaymentsTransactions(paymentTransactionInput);
                MyTransactions = myTransactions;
                var transactionsDetailViewModel = new TransactionsDetailViewModel()
                {
                    MyTransactions = MyTransactions
                };

                // Other view models receive the new snapshot through this message, wrapped in a
                // TransactionsDetailViewModel used as the sender.
                MessagingCenter.Instance.Send(transactionsDetailViewModel, "TransactionsDetailLoad");

                RefreshPaymentDashBoard = true;
                // Raising the flag and passing null makes OnNavigatedTo skip its navigation
                // branches and rebuild the list from the new snapshot.
                OnNavigatedTo(null);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Required by ITabNavigationAware; selecting the tab triggers no reload.
        /// </summary>
        public void OnTabSelected()
        {
        }
    }
}
