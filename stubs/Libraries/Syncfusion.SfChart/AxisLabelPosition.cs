// Stand-in for Syncfusion's AxisLabelPosition: whether axis labels and ticks sit inside, centred on or outside the axis.
namespace Syncfusion.SfChart.XForms
{
    public enum AxisLabelPosition
    {
        Center,
        Outside
    }
}
