/*
 * Sends a credit or debit request for an amount to one or more chosen members on behalf of the
 * current merchant. OnNavigatedTo stores the MyTransactions passed under the "Model" key, and its
 * ThisMerchant is later used as the merchant. SendRequestCommand runs OnSendRequestClick, which
 * validates members and amount, builds a PaymentTransactionInput, and calls CreditUsers or
 * DebitUsers depending on CreditPayment, all behind a loading popup. A non-empty response raises
 * the shared refresh flags, shows the text and pops the page.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Payments;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.Pickers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using NavigationMode = Prism.Navigation.NavigationMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Helpers;
using RenraRix.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Payments
{
    public class PaymentRequestPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        #region constructor
        public DelegateCommand SendRequestCommand { get; }
        public PaymentRequestPageViewModel()
        {
            SendRequestCommand = new DelegateCommand(async () =>
            {
                await OnSendRequestClick();
            });
        }

        #endregion

        #region properties

        /// <summary>
        /// Each selected item's Value becomes one entry in the member list sent to the service.
        /// </summary>
        private List<MultiSelectList> _selectedMembers;
        private string _description = string.Empty;
        private string _amount;
        /// <summary>
        /// True sends the request to CreditUsers with MembersToCredit; false sends it to DebitUsers
        /// with MembersToDebit.
        /// </summary>
        private bool _creditPayment;
        private MyTransactions _myTransactions;

        public MyTransactions MyTransactions
        {
            get => _myTransactions;
            set => SetProperty(ref _myTransactions, value);
        }

        public List<MultiSelectList> SelectedMembers
        {
            get => _selectedMembers;
            set => SetProperty(ref _selectedMembers, value);
        }
        

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public bool CreditPayment
        {
            get => _creditPayment;
            set => SetProperty(ref _creditPayment, value);
        }

        #endregion
        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Reads the parameter only on a New navigation, so returning to this page from a
                // later one keeps the current MyTransactions.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    MyTransactions = parameters.GetValue<MyTransactions>("Model");
                }
            }
            catch (Exception ex)
            {
                // A failed read of the "Model" parameter is logged through the shared handler and
                // MyTransactions keeps its previous value.
                ExceptionHelper.CommanException(ex);
            }
            
        }

        #endregion
        #region Implementation
        /// <summary>
        /// Validation failures show a toast and return before the popup is shown, so the catch
        /// block never closes a popup that was not opened.
        /// </summary>
        private async Task OnSendRequestClick()
        {
            var popupShown = false;
            try
            {
                #region Validation
                if (SelectedMembers.IsNullOrEmpty())
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please chose member(s)", false);

                    return;
                }

                if (Amount.IsNullOrEmpty() || Amount == "0")
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please enter a valid amount", false);

                    return;
                }

                #endregion

                var ProgressLoadingView = new LoadingView("Loading");
                string response = string.Empty;

                // The input is built before the popup appears; MyTransactions may be null, in
                // which case Merchant is sent as null.
                var paymentTransactionInput = new PaymentTransactionInput()
                {
                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    UserName = RenraRix.Helpers.Settings.UserName,
                    Merchant = MyTransactions?.ThisMerchant,
                    Description = Description,
                    Amount = Amount.IsNotNullAndEmpty() ? Convert.ToDouble(Amount) : 0
                };
                //Then show progress
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                popupShown = true;
                // Only one of MembersToCredit or MembersToDebit is filled, chosen by
                // CreditPayment.
                if (CreditPayment)
                {
                    // Validation has already returned on an empty selection, so at this point the
                    // selected Values are copied into a new list.
                    paymentTransactionInput.MembersToCredit = SelectedMembers.IsNotNullAndEmpty()
                        ? SelectedMembers.Select(x => x.Value).ToList()
                        : null;
                    response = await TransactionMerchantService.CreditUsers(paymentTransactionInput);
                }
                else
                {
                    paymentTransactionInput.MembersToDebit = SelectedMembers.IsNotNullAndEmpty()
                        ? SelectedMembers.Select(x => x.Value).ToList()
                        : null;
                    response = await TransactionMerchantService.DebitUsers(paymentTransactionInput);
                }

                //dismiss progress here
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                popupShown = false;

                // Any non-empty response is treated as success and its text is shown in the alert.
                if (response.IsNotNullAndEmpty())
                {
                    MethodExtensions.RefreshPaymentHistory =
                        MethodExtensions.RefreshPaymentDashBoard = true;

                    await Application.Current.MainPage.DisplayAlert(null, response, "OK");
                    // The pop is started but not awaited, so the method ends without waiting for
                    // the navigation to finish.
                    _ = Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await MethodExtensions.XamlErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                // Closes the popup only if the failure came between ShowPopup and ClosePopup.
                if (popupShown)
                {
                    ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                ExceptionHelper.CommanException(ex);
            }
        }

        #endregion
    }
}
