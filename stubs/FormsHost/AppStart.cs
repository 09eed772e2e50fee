// Headless host: creates the app as MainActivity does.
using Xamarin.Forms;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Creates the app as MainActivity's LoadApplication(new App(notificationData)) does on a
    /// launch from the home screen, which carries no notification data.
    /// </summary>
    public sealed partial class Host
    {
        static partial void CreateApp(ref Application app)
        {
            app = new App();
        }
    }
}
