using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Label whose Text the Android renderer parses as HTML.
    /// </summary>
    public class HtmlLabelText : Label
    {
        public HtmlLabelText()
        {
            TextType = TextType.Html;
        }
    }
}
