/*
 * Holds the app's navigation routines. Each wraps its navigation calls in a try/catch that reads
 * the exception message into a local, so a failed navigation stays inside the method and callers
 * never see an exception. GoToTargetLocation navigates only when TargetUrl parses to a navigation
 * target.
 */
using System;
using System.Threading.Tasks;
using RenraRix.Common.Models;
using RenraRix.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class App : Application
    {
        async Task GoToMainPage()
        {
            try
            {
                await NavigationService.NavigateAsync("/LandingPageNav/LandingPage",null,true);
                // The demo video popup is pushed only after the landing page navigation completes,
                // so it opens above that page, without animation.
                await PopupNavigation.Instance.PushAsync(new DemoVideoView(),false);
            }
            catch(Exception e)
            {
                string s = e.Message;
            }
        }
        async Task GoToHomePage()
        {
            try
            {
                await NavigationService.NavigateAsync("/HomeTabbedPage", null, true);
            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }

        async Task GoToTargetLocation()
        {
            try
            {
                var nav = NotificationHandlerService.GetNavFromString(TargetUrl);
                // A null result means TargetUrl did not parse, and no navigation happens.
                if(nav != null)
                {
                    await NavigationService.NavigateAsync(NavigationService.GetDeepLink(nav.NavigationUrl), nav.NavigationParams);
                }

            }
            catch (Exception e)
            {
                string s = e.Message;
            }
        }
    }
}
