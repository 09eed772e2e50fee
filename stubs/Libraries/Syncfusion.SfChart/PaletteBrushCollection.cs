// Stand-in for Syncfusion's palette brush collection: the colours a series draws its points in.
using System.Collections.Generic;

namespace Syncfusion.SfChart.XForms
{
    public class PaletteBrushCollection : List<PaletteBrush>
    {
    }
}
