/*
 * Takes over rendering for every NavigationPage, so push, pop and pop-to-root always run without
 * animation whatever the caller asks.
 */
using System.Threading.Tasks;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(UnanimatedNavigationRenderer))]
namespace RenraRix.Droid
{
    public class UnanimatedNavigationRenderer : NavigationRenderer
    {
        /// <summary>
        /// The animated flag from the caller is dropped and false is passed instead.
        /// </summary>
        protected override Task<bool> OnPushAsync(Page view, bool animated)
        {
            return base.OnPushAsync(view, false);
        }

        protected override Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            return base.OnPopViewAsync(page, false);
        }

        protected override Task<bool> OnPopToRootAsync(Page page, bool animated)
        {
            return base.OnPopToRootAsync(page, false);
        }
    }
}
