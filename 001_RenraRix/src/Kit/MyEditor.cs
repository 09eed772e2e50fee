using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Multi-line text box styled like MyEntry; the Android renderer fills it with BgColor and
    /// draws the text in textColor.
    /// </summary>
    public class MyEditor : Editor
    {
        public Color BgColor { get; set; } = CustomColors.CustomMyEntryBackColor;
        public Color textColor { get; set; } = Color.Black;
    }
}
