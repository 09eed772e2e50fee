// Stand-in for Syncfusion's EdgeLabelsDrawingMode: where the first and last axis labels are drawn.
namespace Syncfusion.SfChart.XForms
{
    public enum EdgeLabelsDrawingMode
    {
        Center
    }
}
