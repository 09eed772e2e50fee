// Device stand-in for Xamarin.Essentials.Share: sharing prints what is shared.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            DeviceSettings.Print("share", request.Title + " " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
