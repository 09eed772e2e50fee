/*
 * Entry subclass that carries extra appearance values as plain members and defines no behaviour of
 * its own.
 */
namespace RenraRix
{
    using Xamarin.Forms;

    public class MyEntry : Entry
    {
        public float Radius { get; set; }
        public double CustomFontSize { get; set; }
        public bool SetLeftPadding;
        public Color bgColor { get; set; } = CustomColors.CustomMyEntryBackColor;
        public Color textColor { get; set; } = Color.Black;
    }
}
