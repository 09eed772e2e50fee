// Compile stand-in for the Android start member of LabelHtml.Forms.Plugin that 002's MainActivity calls: it does nothing and is not Android.
namespace LabelHtml.Forms.Plugin.Droid
{
    public class HtmlLabelRenderer
    {
        public static void Initialize() { }
    }
}
