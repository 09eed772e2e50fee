/*
 * Android renderer exported for every ScrollView. It subscribes to the element's property changes
 * and, on each change, hides the horizontal and vertical scrollbars of the native view's first
 * child. Exceptions in either step are caught so that a rendering problem does not crash the page.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenraRix.Droid;

[assembly: ExportRenderer(typeof(ScrollView), typeof(MyscrollViewRenderer))]
namespace RenraRix.Droid
{
    public class MyscrollViewRenderer : Xamarin.Forms.Platform.Android.ScrollViewRenderer
    {
        public MyscrollViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {

            base.OnElementChanged(e);

            try
            {
                // Only a first attachment (no previous element) with a live element goes on to
                // subscribe, so the handler is attached once.
                if (e.OldElement != null || this.Element == null)
                {
                    return;
                }

                if (e.OldElement != null)
                    e.OldElement.PropertyChanged -= OnElementPropertyChanged;

                e.NewElement.PropertyChanged += OnElementPropertyChanged;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        protected void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // The scrollbars are turned off again on every property change, because the first
                // child may only exist after later layout updates.
                if (this.ChildCount > 0)
                {
                    
                        this.GetChildAt(0).HorizontalScrollBarEnabled = false;
                        this.GetChildAt(0).VerticalScrollBarEnabled = false;
                   
                    
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
