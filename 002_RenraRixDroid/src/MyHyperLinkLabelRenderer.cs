/*
 * Replaces the native view of MyHyperLinkLabel with a new wrap-content TextView that shows the
 * label's text, colour and size. Links are detected automatically, so web addresses, email
 * addresses, phone numbers and map addresses become tappable.
 */
using System;
using Android.Content;
using Android.Text.Util;
using Android.Util;
using Android.Widget;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Xamarin.Forms.VisualElement;

[assembly: ExportRenderer(typeof(MyHyperLinkLabel), typeof(MyHyperLinkLabelRenderer))]
namespace RenraRix.Droid
{
    [Obsolete]
    public class MyHyperLinkLabelRenderer: LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            MyHyperLinkLabel label = (MyHyperLinkLabel)Element;

            // This check covers the case where no element is attached.
            if (label == null) return;

            TextView nativeLabel = new TextView(Forms.Context); //The native android textview
            nativeLabel.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);

            nativeLabel.SetTextColor(label.TextColor.ToAndroid());

            #region Set up the link

            // The link mask must be set before the text, because TextView applies it when text is
            // assigned.
            nativeLabel.AutoLinkMask = Android.Text.Util.MatchOptions.All;

            nativeLabel.Text = label.Text;
           // The size is applied in dp, so it does not follow the user's font scale setting.
           nativeLabel.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)label.FontSize);

            #endregion

            SetNativeControl(nativeLabel);
        }
    }
}
