using Xamarin.Forms;

namespace RenraRix.ViewModels.WebViewRenderer
{
    /// <summary>
    /// Web view for HTML content inside a page; AllowScrolling lets it scroll by itself instead of
    /// scrolling with the page.
    /// </summary>
    public class ExtendedWebView : WebView
    {
        public static readonly BindableProperty AllowScrollingProperty =
            BindableProperty.Create(nameof(AllowScrolling), typeof(bool), typeof(ExtendedWebView), false);

        public bool AllowScrolling
        {
            get { return (bool)GetValue(AllowScrollingProperty); }
            set { SetValue(AllowScrollingProperty, value); }
        }
    }
}
