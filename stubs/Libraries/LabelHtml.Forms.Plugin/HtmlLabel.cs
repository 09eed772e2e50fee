// Stand-in for Xam.Plugin.HtmlLabel's HtmlLabel: a Label whose text is HTML, turned into formatting by the platform renderer.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
