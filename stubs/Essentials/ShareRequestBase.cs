// Stand-in for Xamarin.Essentials.ShareRequestBase (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public class ShareRequestBase
    {
        public string Title { get; set; }
    }
}
