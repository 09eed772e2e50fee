// Stand-in for Syncfusion's ChartStyle: the fill of a plot band.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartStyle
    {
        public Color BackgroundColor { get; set; }
    }
}
