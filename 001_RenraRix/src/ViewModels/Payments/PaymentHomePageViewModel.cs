/*
 * Holds the state for the payments home screen: a selected tab index that the view can change, and
 * a MyTransactions value that only this class can set. Its navigation methods are empty.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Payments;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Helpers;

namespace RenraRix.ViewModels.Payments
{
    public class PaymentHomePageViewModel : BindableBase
    {
        #region constructor

        public PaymentHomePageViewModel()
        {

        }

        #endregion

        #region properties

        private int _selectedTabIndex;
        private MyTransactions _myTransactions;

        public MyTransactions MyTransactions
        {
            get => _myTransactions;
            // The private setter means only code inside this class can replace the value, while
            // change notifications still reach bindings.
            private set => SetProperty(ref _myTransactions, value);
        }

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }

        #endregion

        #region Public Methods
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }




        #endregion
    }
}
