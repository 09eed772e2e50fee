// Stand-in for Xamarin.Essentials.GeolocationAccuracy (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }
}
