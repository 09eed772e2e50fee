/*
 * Sizes the payment view from stored content dimensions at construction, leaving the XAML sizes in
 * place when no width is stored.
 */
using System;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Forms;
using RenraRix.Helpers;
using RenraRix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Common.Models.Payments;

namespace RenraRix.Views.PaymentFlow.SubView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsView : ContentView
    {
        public PaymentsView()
        {
            InitializeComponent();
            if (Settings.ContentWidth.IsNotNullAndEmpty())
            {
                try
                {
                    mainStk.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                    // Height excludes the header and footer grids.
                    mainStk.HeightRequest = Convert.ToDouble(Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
                    // Three buttons share the width: a width of 960 gives each 960 / 3 - 40 = 280.
                    RequestPaymentButton.WidthRequest = CreditMemberButton.WidthRequest = MakePaymentButton.WidthRequest = Convert.ToDouble(Settings.ContentWidth) / 3 - 40;
                }
                catch (Exception ex)
                {
                    // A failed number conversion goes to CommanException and is not thrown, so
                    // construction still finishes.
                    ex.CommanException();
                }
            }
        }
    }
}
