using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Underlined label, used for tappable links.
    /// </summary>
    public class MyLabelWithUnderLine : Label
    {
        public MyLabelWithUnderLine()
        {
            TextDecorations = TextDecorations.Underline;
        }
    }
}
