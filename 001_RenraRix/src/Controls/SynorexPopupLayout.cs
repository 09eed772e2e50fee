using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix.Controls
{
    /// <summary>
    /// The PopupLayout that XAML pages declare around their content to host popups.
    /// </summary>
    public class SynorexPopupLayout : PopupLayout
    {
    }
}
