/*
 * Exposes one payment transaction's details as bindable text, flag and colour properties for a
 * detail page. On a fresh navigation, OnNavigatedTo reads the "Transaction" parameter and calls
 * LoadPaymentTransactionDetail to copy its fields into the properties. It then sets ShowDetail.
 * Every setter is private and goes through SetProperty, so bound views are told only of real
 * changes. An exception during navigation is caught and ignored, which leaves ShowDetail false and
 * any property not yet assigned at its constructor default.
 */
using System;
using Xamarin.Forms;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Common.Models.Payments;

namespace RenraRix.ViewModels.Payments
{
    public class PaymentTransactionPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        private string _PaymentModeName;
        private string _Username;
        private string _Payment;
        private string _PaymentDate;
        private string _Description;
        private string _Activity;
        private string _Status;
        private string _Tag;
        private string _PaymentButtonText;
        private bool _showPaymentButton;
        private bool _showPaymentMode;
        private bool _showDetail;
        private Transaction _transaction;

        /// <summary>
        /// Text properties begin as empty strings and the amount colour as black, and they keep
        /// those values until a transaction is loaded.
        /// </summary>
        public PaymentTransactionPageViewModel()
        {
            _PaymentModeName = string.Empty;
            _Username = string.Empty;
            _Payment = string.Empty;
            _PaymentDate = string.Empty;
            _Description = string.Empty;
            _Activity = string.Empty;
            _Status = string.Empty;
            _Tag = string.Empty;
            _PaymentButtonText = string.Empty;
            _amountTextColot = Color.Black;
        }

        public Transaction Transaction
        {
            get => _transaction;
            private set => SetProperty(ref _transaction, value);
        }

        public string PaymentModeName
        {
            get => _PaymentModeName;
            private set => SetProperty(ref _PaymentModeName, value);
        }

        public string Username
        {
            get => _Username;
            private set => SetProperty(ref _Username, value);
        }

        public string Payment
        {
            get => _Payment;
            private set => SetProperty(ref _Payment, value);
        }

        public string PaymentDate
        {
            get => _PaymentDate;
            private set => SetProperty(ref _PaymentDate, value);
        }

        public string Description
        {
            get => _Description;
            private set => SetProperty(ref _Description, value);
        }

        public string Activity
        {
            get => _Activity;
            private set => SetProperty(ref _Activity, value);
        }

        public string Status
        {
            get => _Status;
            private set => SetProperty(ref _Status, value);
        }

        public string Tag
        {
            get => _Tag;
            private set => SetProperty(ref _Tag, value);
        }

        public string PaymentButtonText
        {
            get => _PaymentButtonText;
            private set => SetProperty(ref _PaymentButtonText, value);
        }

        public bool ShowPaymentButton
        {
            get => _showPaymentButton;
            private set => SetProperty(ref _showPaymentButton, value);
        }

        public bool ShowPaymentMode
        {
            get => _showPaymentMode;
            private set => SetProperty(ref _showPaymentMode, value);
        }

        public bool ShowDetail
        {
            get => _showDetail;
            private set => SetProperty(ref _showDetail, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Only a New navigation loads data, so returning to this page by back navigation
                // keeps the values loaded earlier.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    Transaction = parameters.GetValue<Transaction>("Transaction");
                    LoadPaymentTransactionDetail();

                    // This is set after the fields are filled, so the detail section turns visible
                    // only when loading finished without an exception.
                    ShowDetail = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Backing field for AmountTextColor; it is initialised in the constructor.
        /// </summary>
        private Color _amountTextColot;
        public Color AmountTextColor
        {
            get { return _amountTextColot; }
            private set => SetProperty(ref _amountTextColot, value);
        }

        /// <summary>
        /// Copies fields of Transaction into the bound properties, each assignment raising its own
        /// change notification through SetProperty.
        /// </summary>
        public void LoadPaymentTransactionDetail()
        {
            Username = Transaction?.OtherName;
            Payment = Transaction?.AmountString;
            AmountTextColor = Transaction.AmountTextColor;
            // The format gives a two-digit day, the full month name, a four-digit year, a comma,
            // then 24-hour hours and minutes; with no format provider, the month name follows the
            // current culture.
            PaymentDate = Transaction?.Date.DateTime.ToString("dd MMMM yyyy, HH:mm");
            Description = Transaction?.Description;
            Activity = Transaction?.ActivityName;
            Status = Transaction?.Status;
            Tag = Transaction?.Tag;
            // The button label is fixed and does not depend on the transaction.
            PaymentButtonText = "Make Payment";
        }
    }
}
