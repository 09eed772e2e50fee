using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Label that shows its Text as HTML.
    /// </summary>
    public class HtmlTextLabel : Label
    {
        public HtmlTextLabel()
        {
            TextType = TextType.Html;
        }
    }
}
