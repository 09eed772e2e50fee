using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Coloured marker bar at the start of a section title row.
    /// </summary>
    public class IconView : BoxView
    {
        public IconView()
        {
            Style = CustomStyles.FormsAutoHeightIconViewStyle;
        }
    }
}
