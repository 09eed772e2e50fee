// Stand-in for Syncfusion's palette brush: one colour of a series palette.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class PaletteBrush
    {
        public Color Color { get; set; }
    }
}
