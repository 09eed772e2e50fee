// Stand-in for Xamarin.Essentials.BrowserLaunchMode (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }
}
