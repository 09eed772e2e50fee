/*
 * Holds the user's payment transactions and shows them in pages of twenty, after filtering them by
 * the values the filter popup binds to. Every change of the source or the filter goes through
 * ApplyFilter, which rebuilds the sorted filtered list and restarts TransactionsDetail with its
 * first page; LoadMoreTransactions then appends the next page from that list on each call. The
 * transactions arrive with a new navigation, are reloaded from TransactionMerchantService when a
 * flag asks for it on return, and are copied from other instances that send the
 * "TransactionsDetailLoad" message. Tapping a transaction opens its own page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Common;
using RenraRix.Common.Models.Payments;
using RenraRix.Helpers;
using RenraRix.Navigation;
using RenraRix.ViewModels.Pickers;
using RenraRix.Views.PaymentFlow;
using RenraRix.Views.PaymentFlow.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Payments
{
    /// <summary>
    /// Transactions tab of the payments page: the user's transactions, newest first, shown a page at
    /// a time and narrowed by the filter popup (member, type, dates, tag, amount range). The
    /// dashboard tab opens it filtered on one member through SearchTerm.
    /// </summary>
    public class TransactionsDetailViewModel : BindableBase, INavigationAware, ITabNavigationAware
    {
        /// <summary>
        /// Each LoadMoreTransactions call appends at most this many rows.
        /// </summary>
        private const int PageSize = 20;

        private MyTransactions _myTransactions;
        /// <summary>
        /// All rows that pass the filter, newest first; TransactionsDetail shows a leading part of
        /// it.
        /// </summary>
        private List<Transaction> _filteredRows = new List<Transaction>();
        private bool _isBusy;
        private bool _isNoTransactions;
        private Transaction _selectedTransactions;
        private ListData _selectedType;
        private ListData _selectedName;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _tag;
        private string _minAmount;
        private string _maxAmount;
        private bool _showPicker;

        public TransactionsDetailViewModel()
        {
            FilterCommand = new DelegateCommand(async () => await OpenFilterAsync());
            ApplyFilterCommand = new DelegateCommand(async () => await ApplyFilterAsync());
            ClearFilterCommand = new DelegateCommand(async () => await ClearFilterAsync());
            CancleFilterCommand = new DelegateCommand(async () => await ClosePopupAsync());
            LoadMoreTransactionsCommand = new DelegateCommand(LoadMoreTransactions);
            SelectionChangedCommand = new DelegateCommand<Transaction>(async transaction => await OpenTransactionAsync(transaction));

            // Any instance that sends this message with itself as sender hands its transactions to
            // every other subscribed instance; the sender ignores its own message.
            MessagingCenter.Instance.Subscribe<TransactionsDetailViewModel>(this, "TransactionsDetailLoad", sender =>
            {
                if (sender != this)
                {
                    MyTransactions = sender.MyTransactions;
                }
            });
        }

        public DelegateCommand FilterCommand { get; }
        public DelegateCommand ApplyFilterCommand { get; }
        public DelegateCommand ClearFilterCommand { get; }
        public DelegateCommand CancleFilterCommand { get; }
        public DelegateCommand LoadMoreTransactionsCommand { get; }
        public DelegateCommand<Transaction> SelectionChangedCommand { get; }

        public ObservableCollection<Transaction> TransactionsDetail { get; } = new ObservableCollection<Transaction>();

        /// <summary>
        /// Setting it shows its transactions with the current filter.
        /// </summary>
        public MyTransactions MyTransactions
        {
            get => _myTransactions;
            set
            {
                // ApplyFilter runs even when SetProperty finds the same value, so assigning the
                // current transactions again still rebuilds the shown list.
                SetProperty(ref _myTransactions, value);
                ApplyFilter();
            }
        }

        /// <summary>
        /// A member name to filter on, set by the page before it selects this tab.
        /// </summary>
        public string SearchTerm { get; set; }

        public int RemainingItemsLoadMoreCall => 5;

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public bool IsNoTransactions
        {
            get => _isNoTransactions;
            private set => SetProperty(ref _isNoTransactions, value);
        }

        public Transaction SelectedTransactions
        {
            get => _selectedTransactions;
            set => SetProperty(ref _selectedTransactions, value);
        }

        public ListData SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        public ListData SelectedName
        {
            get => _selectedName;
            set => SetProperty(ref _selectedName, value);
        }

        public DateTime? FromDate
        {
            get => _fromDate;
            set => SetProperty(ref _fromDate, value);
        }

        public DateTime? ToDate
        {
            get => _toDate;
            set => SetProperty(ref _toDate, value);
        }

        public string Tag
        {
            get => _tag;
            set => SetProperty(ref _tag, value);
        }

        public string MinAmount
        {
            get => _minAmount;
            set => SetProperty(ref _minAmount, value);
        }

        public string MaxAmount
        {
            get => _maxAmount;
            set => SetProperty(ref _maxAmount, value);
        }

        public bool ShowPicker
        {
            get => _showPicker;
            set => SetProperty(ref _showPicker, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// A new navigation brings the transactions as "Model". Coming back reloads them when a
        /// payment, request or credit set MethodExtensions.RefreshPaymentHistory.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a new navigation reads "Model"; on any other navigation the flag is cleared
            // before the reload starts, so one change triggers one reload.
            if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
            {
                MyTransactions = parameters.GetValue<MyTransactions>("Model");
            }
            else if (MethodExtensions.RefreshPaymentHistory)
            {
                MethodExtensions.RefreshPaymentHistory = false;
                // Not awaited: OnNavigatedTo returns at once, and LoadTransactionsAsync handles
                // its own errors.
                _ = LoadTransactionsAsync();
            }
        }

        public void OnTabSelected()
        {
            // SearchTerm is not cleared here, so each later selection of the tab sets the name
            // filter to it again; the other filter values stay as they are.
            if (SearchTerm.IsNotNullOrEmpty())
            {
                SelectedName = new ListData { Title = SearchTerm, Value = SearchTerm };
                ApplyFilter();
            }
        }

        private async Task LoadTransactionsAsync()
        {
            try
            {
                // IsBusy is reset in finally, so it also returns to false when the service call
                // fails.
                IsBusy = true;
                var input = new PaymentTransactionInput
                {
                    UserName = Settings.UserName,
                    CommunityId = Settings.CurrentCommunityId.StripCollectionName()
                };
                MyTransactions = await TransactionMerchantService.MyPaymentsTransactions(input);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task OpenFilterAsync()
        {
            try
            {
                // The popup is built from MyTransactions, so nothing opens until transactions have
                // loaded.
                if (MyTransactions == null)
                {
                    return;
                }
                // The popup binds to this view model, so its bindings read and write the filter
                // properties here.
                await PopupNavigation.Instance.PushAsync(new PaymentFilterPopup(MyTransactions) { BindingContext = this });
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async Task ApplyFilterAsync()
        {
            ApplyFilter();
            await ClosePopupAsync();
        }

        private async Task ClearFilterAsync()
        {
            // Every filter value is cleared, including a name set from SearchTerm, before the full
            // list is shown again.
            SelectedName = null;
            SelectedType = null;
            FromDate = null;
            ToDate = null;
            Tag = null;
            MinAmount = null;
            MaxAmount = null;
            ApplyFilter();
            await ClosePopupAsync();
        }

        private static async Task ClosePopupAsync()
        {
            // Pops only when a popup is open, so the commands can call it without checking.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Keeps the transactions that match every filter set: the other party's name, the type
        /// ("Both" keeps all), a date range by day, a tag contained in the transaction's tag, and
        /// the amount (without its sign) within the minimum and maximum.
        /// </summary>
        private void ApplyFilter()
        {
            // With no transactions or no Rows the filter starts from an empty list, which leaves
            // IsNoTransactions true.
            IEnumerable<Transaction> rows = MyTransactions?.Rows ?? new List<Transaction>();
            // A null SelectedName gives null here, not true, so no name filter applies; a set name
            // must equal OtherName exactly, with case.
            if (SelectedName?.Value.IsNotNullOrEmpty() == true)
            {
                rows = rows.Where(x => x.OtherName == SelectedName.Value);
            }
            // A Value that does not parse as Going, compared with case, skips the type filter,
            // just like "Both".
            if (SelectedType != null && Enum.TryParse(SelectedType.Value, out Going going) && going != Going.Both)
            {
                rows = rows.Where(x => x.Going == going);
            }
            if (FromDate.HasValue)
            {
                // Both dates compare by day only and include their bound, so a To date keeps
                // transactions made late on that day.
                rows = rows.Where(x => x.Date.Date >= FromDate.Value.Date);
            }
            if (ToDate.HasValue)
            {
                rows = rows.Where(x => x.Date.Date <= ToDate.Value.Date);
            }
            if (Tag.IsNotNullOrEmpty())
            {
                // Transactions without a tag are dropped while a tag filter is set.
                rows = rows.Where(x => x.Tag != null && x.Tag.IndexOf(Tag, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            // Text parses with the current culture and any number style, and blank or unreadable
            // text skips the bound. The bounds test the amount without its sign: with minimum 20
            // and maximum 30, an amount of -25 is kept.
            if (double.TryParse(MinAmount, NumberStyles.Any, CultureInfo.CurrentCulture, out var minAmount))
            {
                rows = rows.Where(x => Math.Abs(x.Amount) >= minAmount);
            }
            if (double.TryParse(MaxAmount, NumberStyles.Any, CultureInfo.CurrentCulture, out var maxAmount))
            {
                rows = rows.Where(x => Math.Abs(x.Amount) <= maxAmount);
            }

            // Sorted and copied once, so paging below reads a fixed list.
            _filteredRows = rows.OrderByDescending(x => x.Date).ToList();
            // Clearing first makes LoadMoreTransactions skip nothing and add the first page again.
            TransactionsDetail.Clear();
            LoadMoreTransactions();
            // Counts the filtered rows, not the shown ones.
            IsNoTransactions = _filteredRows.Count == 0;
        }

        private void LoadMoreTransactions()
        {
            // Skips the rows already shown and takes the next page: with 45 filtered rows, calls
            // add 20, 20 and then 5, and any further call adds nothing.
            foreach (var transaction in _filteredRows.Skip(TransactionsDetail.Count).Take(PageSize).ToList())
            {
                TransactionsDetail.Add(transaction);
            }
        }

        private async Task OpenTransactionAsync(Transaction transaction)
        {
            try
            {
                // A null transaction opens nothing.
                if (transaction == null)
                {
                    return;
                }
                await Application.Current.MainPage.Navigation.PushAsync(new PaymentTransactionPage(transaction));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
