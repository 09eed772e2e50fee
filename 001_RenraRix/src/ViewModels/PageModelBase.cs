using Xamarin.Forms;

namespace RenraRix.ViewModels
{
    /// <summary>
    /// Base of the view models a view sets as its BindingContext; finds the page on screen that
    /// hosts that view.
    /// </summary>
    public class PageModelBase
    {
        /// <summary>
        /// The page on top of the app's navigation stack, which hosts the bound view; null when it
        /// is not a ContentPage.
        /// </summary>
        public ContentPage GetParentContentPageFromView()
        {
            return (Application.Current.MainPage as NavigationPage)?.CurrentPage as ContentPage;
        }
    }
}
