/*
 * Lets an InnerScrollView nested in another scrolling parent keep its own gestures. On touch down
 * it asks the parent not to intercept. It hands control back on touch up, or on a move the test
 * judges to be in the parent's direction. Each event is still forwarded to the base scroll view.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RenraRix.Controls;
using RenraRix.Droid;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(InnerScrollView), typeof(InnerScrollViewRenderer))]
namespace RenraRix.Droid
{
    public class InnerScrollViewRenderer : ScrollViewRenderer
    {
        private float StartX;
        private float StartY;
        /// <summary>
        /// With -1 both sides of the Move test are negated, so isVeritcal is true when horizontal
        /// travel is larger: dx 30 and dy 10 give -30 &lt; -10.
        /// </summary>
        private int IsHorizontal = -1;

        public InnerScrollViewRenderer(Context context) : base(context) { }
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Raw screen coordinates are used, so the start point stays valid even if the
                    // view itself moves while scrolling.
                    StartX = e.RawX;
                    StartY = e.RawY;
                    Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Move:
                    var isVeritcal = IsHorizontal * Math.Abs(StartX - e.RawX) < IsHorizontal * Math.Abs(StartY - e.RawY);
                    if (isVeritcal)
                        Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
                case MotionEventActions.Up:
                    Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }
            return base.DispatchTouchEvent(e);
        }
    }
}
