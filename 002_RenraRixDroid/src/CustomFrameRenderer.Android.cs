/*
 * Draws a CustomFrame by clipping each child to a rounded rectangle, stroking a border over it,
 * and setting a shadow elevation. OnElementChanged prepares the view once per element. DrawChild
 * then runs for every child draw: it saves the canvas, clips, draws the child, restores, and
 * paints the border on top.
 */
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Android.Graphics;
using System;
using RenraRix;
using RenraRix.Droid;

[assembly: ExportRenderer(typeof(CustomFrame), typeof(CustomFrameRenderer))]
namespace RenraRix.Droid
{
    public class CustomFrameRenderer : VisualElementRenderer<Xamarin.Forms.Frame>
    {
        public CustomFrameRenderer()
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);
            var view = (CustomFrame)Element;
            // Before API 18, clipPath is not supported on hardware-accelerated canvases, so the
            // first attach on older devices switches to software layering.
            if (e.OldElement == null && Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                SetLayerType(Android.Views.LayerType.Software, null);

            try
            {
                ClipToOutline = Element.IsClippedToBounds;
            }
            catch (Exception)
            {
            }
            UpdateElevation();
        }

        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {
            try
            {
                var frame = (CustomFrame)Element;
                if (frame != null)
                {
                    // Padding is forced to zero on every draw so the child fills the clipped
                    // rectangle.
                    frame.Padding = 0;

                    // The corner radius is twice Radius in raw pixels, with no density scaling:
                    // Radius 10 gives 20 px corners.
                    var radius = frame.Radius * 2f;
                    var borderWidth = frame.BorderWidth;
                    var borderColor = frame.BorderColor;

                    var rect = new RectF(0, 0, Width, Height);
                    var path = new Path();
                    path.AddRoundRect(rect, radius, radius, Path.Direction.Cw);

                    // The clip is saved and restored around the child draw so it limits only the
                    // child, and the border drawn after Restore sits on top.
                    canvas.Save();
                    canvas.ClipPath(path);

                    var result = base.DrawChild(canvas, child, drawingTime);
                    canvas.Restore();
                    path = new Path();
                    path.AddRoundRect(rect, radius, radius, Path.Direction.Cw);
                    var paint = new Paint();
                    paint.AntiAlias = true;
                    paint.SetStyle(Paint.Style.Stroke);
                    paint.Color = borderColor.ToAndroid();
                    // Without HasAndroidBorder, the stroke width stays at the Paint default of 0,
                    // which Android draws as a one-pixel hairline, so a thin border still appears.
                    if (frame.HasAndroidBorder)
                    {
                        paint.StrokeWidth = (float)(frame.BorderWidth);
                    }
                    canvas.DrawPath(path, paint);
                    canvas.ClipPath(path);
                    UpdateElevation();
                    paint.Dispose();
                    path.Dispose();
                    return result;
                }
            }
            catch (Exception)
            {
            }
            // Reached when Element is null or any step threw.
            return true;
        }

        private void UpdateElevation()
        {
            try
            {
                // Elevation is in pixels, so a frame with a shadow gets 5 and one without gets 0.
                Elevation = Element.HasShadow ? 5 : 0;
            }
            catch (Exception)
            {
            }
        }
    }
}
