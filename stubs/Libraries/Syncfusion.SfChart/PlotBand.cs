// Stand-in for Syncfusion's PlotBand: a shaded range of the x axis.
namespace Syncfusion.SfChart.XForms
{
    public class PlotBand
    {
        public double? Start { get; set; }

        public double? End { get; set; }

        public ChartStyle Style { get; set; }
    }
}
