// Stand-in for Rg.Plugins.Popup's Rg.Plugins.Popup.Enums.MoveAnimationOptions: where a popup animation starts or ends.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}
