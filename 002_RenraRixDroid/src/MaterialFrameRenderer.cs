/*
 * A frame renderer for MaterialFrame that applies the element's Elevation as Android elevation to
 * both the renderer view and its inner control. It does this on attach and again whenever a
 * property named "Elevation" changes.
 */
using Android.OS;
using AndroidX.Core.View;
using Android.Views;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MaterialFrame), typeof(MaterialFrameRenderer))]
namespace RenraRix.Droid
{
    [System.Obsolete]
    public class MaterialFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            UpdateElevation();            
        }

        private void UpdateElevation()
        {
            MaterialFrame materialView = (MaterialFrame)Element;
            // An empty StateListAnimator is set so that no state-driven animator changes the
            // elevation set just after.
            Control.StateListAnimator = new Android.Animation.StateListAnimator();
            // The value is applied to both views, passed as it stands to ViewCompat.SetElevation,
            // which takes pixels.
            ViewCompat.SetElevation(this, materialView.Elevation);
            ViewCompat.SetElevation(Control, materialView.Elevation);
        }
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Elevation")
                UpdateElevation();
        }
    }
}
