// Stand-in for Syncfusion's LabelPlacement: whether axis labels sit on or between the ticks.
namespace Syncfusion.SfChart.XForms
{
    public enum LabelPlacement
    {
        BetweenTicks
    }
}
