/*
 * Android renderer for the tintable image control: after every property change on the element it
 * reapplies the control's TintColor as a color filter on the native image view.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Widget;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyImage), typeof(MyImageRenderer))]
namespace RenraRix.Droid
{
    public class MyImageRenderer : ImageRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            base.OnElementPropertyChanged(sender, e);

            if (Control != null)
            {
                // The sender is cast directly, so this renderer only handles elements of the image
                // control type it is exported for.
                MyImage formsImage = (MyImage)sender;
                this.Control.SetColorFilter(formsImage.TintColor.ToAndroid());
            }
        }
    }
}
