using Xamarin.Forms;

namespace RenraRix.Controls
{
    /// <summary>
    /// Web view that shows the activity finder site inside the app.
    /// </summary>
    public class SynorexWebView : WebView
    {
    }
}
