// Stand-in for Sharpnado.Presentation.Forms' TabType: how a TabHostView lays out its tabs.
namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public enum TabType
    {
        Fixed
    }
}
