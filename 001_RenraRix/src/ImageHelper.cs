/*
 * Builds a per-platform FileImageSource: on Windows Phone the file name gets the Assets/Images/
 * prefix, while on iOS and Android it is used bare.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class ImageHelper
    {
        public const string androidDir = "";
        public const string iOsDir = "";
        public const string windowsDir = "Assets/Images/";

        public static FileImageSource getFileImageSource(string filename)
        {

            // A null filename becomes an empty path on iOS and Android. On WinPhone, concatenation
            // treats null as empty, leaving only the folder.
            return (FileImageSource)Device.OnPlatform(iOS: (filename ?? ""), Android: (filename ?? ""), WinPhone: windowsDir + filename);
        }

    }
}
