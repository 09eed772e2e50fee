// Stand-in for Syncfusion's ChartAxis: the range, interval and label settings of the x axis.
namespace Syncfusion.SfChart.XForms
{
    public class ChartAxis
    {
        public bool ShowMajorGridLines { get; set; }

        public string Prefix { get; set; }

        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public double? Interval { get; set; }

        public string LabelFormat { get; set; }

        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }

        public AxisLabelPosition LabelPosition { get; set; }

        public AxisLabelPosition TickStyle { get; set; }

        public LabelPlacement LabelPlacement { get; set; }
    }
}
