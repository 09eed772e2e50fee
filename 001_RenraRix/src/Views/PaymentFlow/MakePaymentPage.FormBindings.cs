/*
 * Creates the payment page's view model, uses it as the page's binding context, and ties the
 * amount, card, expiry and code entries and the confirm button to its properties. The event
 * handlers scroll the main scroll view so that a chosen section is centred, and a public method
 * scrolls to a given vertical offset.
 */
using RenraRix.Common.Models.Payments;
using RenraRix.Services;
using RenraRix.ViewModels.Payments;
using RenraRix.ViewModels.Pickers;
using System;
using Xamarin.Forms;

namespace RenraRix.Views.PaymentFlow
{
    public partial class MakePaymentPage  : ContentPage, ICustomContentPage
    {
        MakePaymentPageViewModel _objMakePaymentPageViewModel;
        public MakePaymentPage()
        {
            InitializeComponent();
            _objMakePaymentPageViewModel = new MakePaymentPageViewModel();
            this.BindingContext = _objMakePaymentPageViewModel;
            // The bindings name the view model as their source, so this call must come after the
            // field is assigned.
            SetBindings();

        }

        void SetBindings()
        {
            // Two-way bindings copy typed text into the view model and show the view model's
            // values in the entries.
            EnterAmtTxt.SetBinding(Entry.TextProperty, new Binding { Source = _objMakePaymentPageViewModel, Path = "Amount", Mode = BindingMode.TwoWay });
            cardDetailsTxt.SetBinding(Entry.TextProperty, new Binding { Source = _objMakePaymentPageViewModel, Path = "CardNo", Mode = BindingMode.TwoWay });
            expiryDateTxt.SetBinding(Entry.TextProperty, new Binding { Source = _objMakePaymentPageViewModel, Path = "ExpirationMonth", Mode = BindingMode.TwoWay });
            CCVCodeTxt.SetBinding(Entry.TextProperty, new Binding { Source = _objMakePaymentPageViewModel, Path = "CvcNo", Mode = BindingMode.TwoWay });
            // Tapping the button runs the view model's SendRequestCommand.
            ConfirmPaymentButton.SetBinding(Button.CommandProperty, new Binding { Source = _objMakePaymentPageViewModel, Path = "SendRequestCommand" });
        }

        void ConfirmPayment(object sender, EventArgs e)
        {

            mainScrollview.ScrollToAsync(EnterAmtsStk, ScrollToPosition.Center, true);
        }



        void ConfirmPayment1(object sender, EventArgs e)
        {

            mainScrollview.ScrollToAsync(CardDetailFrame, ScrollToPosition.Center, true);
        }

        void ConfirmPayment2(object sender, EventArgs e)
        {

            mainScrollview.ScrollToAsync(DescriptionStk, ScrollToPosition.Center, true);
        }

        public void oscrollToPosition(double position)
        {
            // The horizontal offset is always zero, so only the vertical position changes, with
            // animation.
            mainScrollview.ScrollToAsync(0, position, true);
        }
    }
}
