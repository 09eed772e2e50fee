/*
 * Collects a card payment to a chosen merchant from bound text fields and submits it in two
 * network steps behind a loading popup. SendRequestCommand runs OnSendRequestClick, which
 * validates in order (recipient, amount, then the four card fields), asks
 * MethodExtensions.CreateToken for a token, and then sends a MakePaymentMerchantInputModel through
 * TransactionMerchantService.PayAMerchant. MyTransactions must already hold the merchant list
 * before the command runs, because the payout account id is looked up in it. On a non-empty
 * response the shared refresh flags are raised, the response text is shown and the page is popped.
 */
using RenraRix.Common.Models.Payments;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.Pickers;
using RenraRix.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Payments
{
    public class MakePaymentPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        #region constructor
        /// <summary>
        /// The view binds to this command; it is created once in the constructor and has no
        /// can-execute check, so every tap starts a new run of OnSendRequestClick.
        /// </summary>
        public DelegateCommand SendRequestCommand { get; }
        public MakePaymentPageViewModel()
        {
            // DelegateCommand takes a synchronous action, so the async lambda awaits the handler
            // inside it and exceptions are handled by the handler's own catch block.
            SendRequestCommand = new DelegateCommand(async () =>
            {
                await OnSendRequestClick();
            });
        }

        #endregion

        #region properties

        /// <summary>
        /// The picked item's Value is compared with each merchant's UserId and is also sent as
        /// MerchantUserId.
        /// </summary>
        private RenraRix.ViewModels.Pickers.ListData _selectedMerchant;
        private string _description = string.Empty;
        private string _amount;
        private string _cardNo;
        private string _expirationMonth;
        private string _expirationYear;
        private string _cvcNo;
        private bool _creditPayment;

        /// <summary>
        /// Holds the Merchants list that OnSendRequestClick searches for the payout account id; if
        /// it is null when the command runs, that lookup throws and the catch block handles it.
        /// </summary>
        private MyTransactions _myTransactions;

        public MyTransactions MyTransactions
        {
            get => _myTransactions;
            set => SetProperty(ref _myTransactions, value);
        }

        public ListData SelectedMerchant
        {
            get => _selectedMerchant;
            set => SetProperty(ref _selectedMerchant, value);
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

        public string CardNo
        {
            get => _cardNo;
            set => SetProperty(ref _cardNo, value);
        }

        public string ExpirationMonth
        {
            get => _expirationMonth;
            set => SetProperty(ref _expirationMonth, value);
        }

        public string ExpirationYear
        {
            get => _expirationYear;
            set => SetProperty(ref _expirationYear, value);
        }

        public string CvcNo
        {
            get => _cvcNo;
            set => SetProperty(ref _cvcNo, value);
        }

        #endregion
        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        #endregion
        #region Implementation
        /// <summary>
        /// Validation failures show a toast and return before any popup appears, so popupShown
        /// stays false on those paths.
        /// </summary>
        private async Task OnSendRequestClick()
        {
            var popupShown = false;
            try
            {
                if (SelectedMerchant.IsNull())
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please select recipient", false);
                    return;
                }

                if (Amount.IsNullOrEmpty() || Amount == "0")
                {

                    DependencyService.Get<IToastNotification>().ShowMessage("Please enter a valid amount", false);
                    return;
                }

                if (CardNo.IsNullOrEmpty() || ExpirationMonth.IsNullOrEmpty() || ExpirationYear.IsNullOrEmpty() ||
                    CvcNo.IsNullOrEmpty())
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please enter valid card details", false);
                    return;
                }

                var ProgressLoadingView = new LoadingView("Loading");

                //Then show progress
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                // The flag is set right after each ShowPopup and cleared right after each
                // ClosePopup, so the catch block closes the popup only when one is actually open.
                popupShown = true;
                // Takes the StripeAccountId of the first merchant whose UserId matches the
                // selection, or null when none matches.
                var paymentAccountId = MyTransactions.Merchants
                    .Where(x => x.UserId == SelectedMerchant.Value)
                    .Select(a => a.StripeAccountId).FirstOrDefault();

                // The expiry month and year are parsed with Convert.ToInt32, so text such as "ab"
                // throws FormatException and is caught below with the popup closed.
                var token = await MethodExtensions.CreateToken(CardNo, Convert.ToInt32(ExpirationMonth), Convert.ToInt32(ExpirationYear),
                    CvcNo, Convert.ToDouble(Amount), paymentAccountId, true);

                //dismiss progress here
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                popupShown = false;

                // An empty token ends the run with no message from this method, after the popup
                // has already been closed.
                if (token.IsNullOrEmpty())
                    return;

                MakePaymentMerchantInputModel merchantInputModel = new MakePaymentMerchantInputModel()
                {
                    RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                    CurrentUser = RenraRix.Helpers.Settings.UserName,
                    PaymentDetails = new Common.Models.Payments.PaymentDetails()
                    {
                        Amount = Amount.IsNotNullAndEmpty() ? Convert.ToDouble(Amount) : 0,
                        Description = Description,
                        MerchantUserId = SelectedMerchant?.Value,
                        StripeToken = token
                    }
                };

                // Any non-empty text returned by the service counts as success and is shown to the
                // user as it is.
                string response = string.Empty;

                //Then show progress
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                popupShown = true;
                // The same LoadingView instance is shown again for the second call.
                response = await TransactionMerchantService.PayAMerchant(merchantInputModel);

                //dismiss progress here
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                popupShown = false;

                if (response.IsNotNullAndEmpty())
                {
                    // The chained assignment sets both static flags to true in one statement.
                    MethodExtensions.RefreshPaymentHistory =
                        MethodExtensions.RefreshPaymentDashBoard = true;

                    await Application.Current.MainPage.DisplayAlert(null, response, "OK");
                    // The page is popped only after the user dismisses the alert, because both
                    // calls are awaited.
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    // An empty service response leads to the shared error message helper, called
                    // with null for both arguments.
                    await MethodExtensions.XamlErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                // Closes the loading popup only if an exception came while it was showing, then
                // passes the exception to the shared handler.
                if (popupShown)
                    ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ExceptionHelper.CommanException(ex);
            }

        }

        #endregion
    }
}
