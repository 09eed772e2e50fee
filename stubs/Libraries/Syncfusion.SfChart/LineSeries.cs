// Stand-in for Syncfusion's LineSeries: a series drawn as a line.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class LineSeries : ChartSeries
    {
        public double StrokeWidth { get; set; }

        public Color StrokeColor { get; set; }
    }
}
