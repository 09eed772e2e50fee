using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// One action of a UtilityPopup: its title, which is also what the popup reports when the
    /// action is picked, and its icon.
    /// </summary>
    public class UtilityPopupViewModel
    {
        public string ItemTitle { get; set; }
        public ImageSource ItemIcon { get; set; }
    }
}
