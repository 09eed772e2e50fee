// Stand-in for Syncfusion's point marker series: a series drawn as markers, optionally from a data marker template.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class PointMarkerSeries : ChartSeries
    {
        public PaletteBrushCollection PaletteBrushes { get; set; }

        public DataTemplate DataMarkerTemplate { get; set; }

        public bool EnableTooltip { get; set; }

        public bool ShowTooltip { get; set; }

        public bool ShowDataLabels { get; set; }

        public double PointHeight { get; set; }

        public double PointWidth { get; set; }

        public double RotationAngle { get; set; }

        public double Opacity { get; set; }
    }
}
