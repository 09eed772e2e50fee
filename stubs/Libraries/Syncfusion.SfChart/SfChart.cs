// Stand-in for Syncfusion's SfChart (paid licence): a chart view that holds its series, x axis, plot bands and plot lines for the platform renderer.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        public ChartAxis XAxis { get; } = new ChartAxis();

        public ObservableCollection<PlotBand> PlotBands { get; } = new ObservableCollection<PlotBand>();

        public ObservableCollection<PlotLine> PlotLines { get; } = new ObservableCollection<PlotLine>();
    }
}
