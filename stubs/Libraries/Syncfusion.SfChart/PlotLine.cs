// Stand-in for Syncfusion's PlotLine: a line drawn across the chart at an axis value.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class PlotLine
    {
        public double? Start { get; set; }

        public double? End { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeWidth { get; set; }

        public LineType Type { get; set; }
    }
}
