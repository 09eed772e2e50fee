/*
 * A Xamarin.Forms frame renderer that clips each child to a rounded rectangle and strokes a border
 * over it. On first attach, OnElementChanged switches to a software layer on API levels below
 * JellyBeanMr2, where Canvas.ClipPath is not supported with hardware acceleration. The clipping
 * and border are redone in DrawChild on every draw of a child. Exceptions in either method are
 * caught and their message is written to the console.
 */
using System;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenraRix;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Content.Res;

[assembly: ExportRenderer(typeof(CustomFrameV2), typeof(Catalyst.Droid.RenderClasses.CustomFrameV2Renderer))]
namespace Catalyst.Droid.RenderClasses
{
    public class CustomFrameV2Renderer : global::Xamarin.Forms.Platform.Android.FrameRenderer
    {
        public CustomFrameV2Renderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);
            try
            {
                var view = Element as RenraRix.CustomFrameV2;
                // OldElement is null only on the first attach, so the layer type is set once per
                // renderer.
                if (e.OldElement == null)
                {
                    if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                        SetLayerType(Android.Views.LayerType.Software, null);
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
        }

        protected override bool DrawChild(Android.Graphics.Canvas canvas, Android.Views.View child, long drawingTime)
        {
            try
            {
                var view = Element as RenraRix.CustomFrameV2;
                if (view != null)
                {
                    // Padding is forced to zero on every child draw, so padding set on the element
                    // is lost here.
                    view.Padding = 0;
                    float radiusValue = 0f;
                    // Circle frames scale Radius by 3.7 and others by 2: Radius 10 gives a corner
                    // radius of 37 or 20 pixels.
                    if (view.IsCircle)
                    {
                        radiusValue = view.Radius * (float)3.7;
                    }
                    else
                    {
                        radiusValue = view.Radius * 2;
                    }

                    var borderColor = view.BorderColor;
                    // The stroke is centred on the path edge, so about half of it lies outside the
                    // 0..Width by 0..Height rectangle; BorderWidth 1 gives a 2 pixel stroke with
                    // about 1 pixel inside.
                    var borderWidth = (float)view.BorderWidth * 2;

                    RectF rect = new RectF(0, 0, this.Width, this.Height);

                    var path = new Path();
                    path.AddRoundRect(rect, radiusValue, radiusValue, Path.Direction.Cw);

                    // Save and Restore bracket the clip so that it limits only the child's
                    // drawing, and the border below is drawn after the saved state returns.
                    canvas.Save();
                    canvas.ClipPath(path);

                    var result = base.DrawChild(canvas, child, drawingTime);

                    canvas.Restore();

                    path = new Path();
                    path.AddRoundRect(rect, radiusValue, radiusValue, Path.Direction.Cw);

                    var paintBorder = new Paint();
                    paintBorder.AntiAlias = true;
                    paintBorder.SetStyle(Paint.Style.Stroke);
                    paintBorder.Color = borderColor.ToAndroid();
                    paintBorder.StrokeWidth = borderWidth;

                    canvas.DrawPath(path, paintBorder);
                    canvas.ClipPath(path);
                    // Paint and Path wrap native objects and are created on every draw, so they
                    // are disposed here.
                    paintBorder.Dispose();
                    path.Dispose();
                    return result;
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
            // Reached when the element is not a CustomFrameV2 or drawing threw; in that case this
            // child is not drawn.
            return true;
        }
    }
}
