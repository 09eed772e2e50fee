// Stand-in for Syncfusion's LineType: the direction of a plot line.
namespace Syncfusion.SfChart.XForms
{
    public enum LineType
    {
        Vertical
    }
}
