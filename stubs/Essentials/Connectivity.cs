// Device stand-in for Xamarin.Essentials.Connectivity: the host machine is online.
namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }
}
