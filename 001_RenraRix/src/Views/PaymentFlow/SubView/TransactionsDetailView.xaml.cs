/*
 * Sizes the view's main stack from the stored content dimensions, leaving room for the header and
 * footer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Helpers;

namespace RenraRix.Views.PaymentFlow.SubView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsDetailView : ContentView
    {
        public TransactionsDetailView()
        {
            // Must run first because it creates mainStk from the XAML.
            InitializeComponent();
            if (Settings.ContentWidth.IsNotNullAndEmpty())
            {
                try
                {
                    mainStk.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                    // Height is the stored content height minus the footer and header heights.
                    mainStk.HeightRequest = Convert.ToDouble(Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
                }
                catch(Exception ex)
                {
                    // If the height conversion throws, the width already set is kept.
                    ExceptionHelper.CommanException(ex);
                }
            }
        }
    }
}
