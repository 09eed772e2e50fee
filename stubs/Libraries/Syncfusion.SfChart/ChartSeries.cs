// Stand-in for Syncfusion's ChartSeries: the data of one chart series and the paths of its x and y values.
namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartSeries
    {
        public object ItemsSource { get; set; }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }
    }
}
