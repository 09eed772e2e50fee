// Stand-in for Xamarin.Essentials.ShareTextRequest (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public class ShareTextRequest : ShareRequestBase
    {
        public string Uri { get; set; }
    }
}
