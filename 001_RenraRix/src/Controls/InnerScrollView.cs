using Xamarin.Forms;

namespace RenraRix.Controls {
    /// <summary>
    /// A ScrollView subclass that adds no members and keeps all base behaviour.
    /// </summary>
    public class InnerScrollView : ScrollView {
    }
}
