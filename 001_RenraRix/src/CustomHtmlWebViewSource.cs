/*
 * Wraps any HTML assigned through Html in a font tag naming avenir-medium before handing it to the
 * base source; reading returns the wrapped text.
 */
namespace RenraRix
{
   public class CustomHtmlWebViewSource: Xamarin.Forms.HtmlWebViewSource
    {
        public CustomHtmlWebViewSource()
        {
        }

        public virtual string Html
        {
            get
            {
                return base.Html;
            }

            set
            {
                string letter = "<font face=\"avenir-medium\">";
                base.Html = letter + value + "<font>";
            }
        }
    }
}
