/*
 * Shows a scheduled-maintenance notice that names the app, and its tap handler opens a status page
 * in the browser.
 */
using System;
using System.CodeDom.Compiler;

using RenraRix.Common;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views
{
    public partial class MaintenancePage : ContentPage
    {
        public MaintenancePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebuilt each time the page appears, so the title uses whatever app name value is
            // current when the page is shown.
            TitleText.Text = $"{ServiceHelper.AppNameForMessage} is currently down for Scheduled Maintenance";
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Xamarin.Essentials.Browser.OpenAsync(new Uri("https://status.example/"));
        }
    }
}
