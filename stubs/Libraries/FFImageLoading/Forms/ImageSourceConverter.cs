// Stand-in for FFImageLoading's FFImageLoading.Forms.ImageSourceConverter: turns a string into a URI or file image source.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
            {
                return null;
            }
            if (Uri.TryCreate(value, UriKind.Absolute, out Uri uri) && uri.Scheme != "file")
            {
                return ImageSource.FromUri(uri);
            }
            return ImageSource.FromFile(value);
        }
    }
}
