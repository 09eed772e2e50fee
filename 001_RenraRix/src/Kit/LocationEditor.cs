using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Editor for a typed location; the Android renderer shows the placeholder as a hint and draws
    /// hint and text in hintColor at customFontSize.
    /// </summary>
    public class LocationEditor : Editor
    {
        public Color bgColor { get; set; } = CustomColors.CustomMyEntryBackColor;
        public Color hintColor { get; set; } = CustomColors.GrayLabelColor;
        public float customFontSize { get; set; } = CustomFonts.EntryFontSize;
        public string customFontFamily { get; set; }
    }
}
