/*
 * Shows error alerts whose text is, in order of preference, the first entry of errorMsgs, then
 * errorMsg, then ServiceHelper.ErrorMessageDescription. The two overloads that are not extensions
 * add a support button when ServiceHelper's support URL is set. If that button is pressed, they
 * push a HyperinkURLView for the URL onto the main page's navigation. The ContentPage extension
 * shows only an OK button under a header. Each overload catches its own exceptions and hands them
 * to CommanException, so no error escapes to the caller.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenraRix
{
    public static class ExceptionHelper
    {
        public static bool CommanException(this Exception exception)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static async Task ErrorMessage(System.Collections.Generic.List<string> errorMsgs = null, string errorMsg = null)
        {
            try
            {
                // Requires MainPage to be a NavigationPage whose current page is a
                // CustomContentPage. Otherwise the cast throws, the catch below absorbs it, and no
                // alert is shown.
                CustomContentPage page = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                string message = errorMsg;
                bool userPressed = false;
                // When errorMsgs passes IsNotNullAndEmpty, its first entry replaces errorMsg, and
                // later entries are never shown.
                if (errorMsgs.IsNotNullAndEmpty())
                {
                    message = errorMsgs[0];
                }

                // With a support URL, the support text is the accept button, so DisplayAlert
                // returns true only when the user picks it. Without one, userPressed stays false
                // and no navigation follows.
                if (ServiceHelper.ZendeskSupportUrl.IsNotNullOrEmpty())
                {
                    userPressed = await page.DisplayAlert(null, message.IsNotNullOrEmpty() ? message : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageSupportText, ServiceHelper.ErrorMessageOKText);
                }
                else
                {
                    await page.DisplayAlert(null, message.IsNotNullOrEmpty() ? message : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
                }

                if (userPressed)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.ZendeskSupportUrl, false, false, false));
                }
            }
            catch (Exception exception)
            {
                CommanException(exception);
            }
        }
		public static async Task ErrorMessage(this ContentPage page ,System.Collections.Generic.List<string> errorMsgs = null, string errorMsg = null,string header=null)
        {
			try
			{
				// A null or empty header falls back to ServiceHelper.ErrorMessageHeader. The other
				// overloads pass a null title.
				if (header.IsNullOrEmpty())
					header = ServiceHelper.ErrorMessageHeader;
				var message = errorMsg;
				if (errorMsgs.IsNotNullAndEmpty())
				{
					message = errorMsgs[0];
				}
				// This overload never offers the support button, whatever the support URL holds.
				await page.DisplayAlert(header, message.IsNotNullOrEmpty() ? message : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
			}
			catch (Exception exception)
			{
				CommanException(exception);
			}
		}
        /// <summary>
        /// Alerts on Application.Current.MainPage directly, without the NavigationPage and
        /// CustomContentPage casts of the first overload. Otherwise it follows the same message and
        /// support-button steps.
        /// </summary>
        public static async Task ErrorMessage(bool isContentView, System.Collections.Generic.List<string> errorMsgs = null, string errorMsg = null)
        {
            try
            {
                var message = errorMsg;

                var userPressed = false;

                if (errorMsgs.IsNotNullAndEmpty())
                {
                    message = errorMsgs[0];
                }

                if (ServiceHelper.ZendeskSupportUrl.IsNotNullOrEmpty())
                {
                    userPressed = await Application.Current.MainPage.DisplayAlert(null, message.IsNotNullOrEmpty() ? message : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageSupportText, ServiceHelper.ErrorMessageOKText);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(null, message.IsNotNullOrEmpty() ? message : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
                }

                if (userPressed)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.ZendeskSupportUrl, false, false, false));
                }

            }
            catch (Exception exception)
            {
                CommanException(exception);
            }
        }
    }
}
