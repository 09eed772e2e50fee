/*
 * Paints a CustomRoundLabel by hand, with all sizes scaled by display density. Draw fills a
 * rounded rectangle with the background color, strokes the border, then draws the text centered in
 * the same rectangle. The constructor makes sure Draw is called at all. OnElementChanged gives the
 * native control the Nunito asset font.
 */
using Android.Content;
using Android.Graphics;
using Rect = Android.Graphics.Rect;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomRoundLabel), typeof(CustomRoundLabelRenderer))]
namespace RenraRix.Droid
{
    public class CustomRoundLabelRenderer : LabelRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

           
            Control.Typeface = Typeface.CreateFromAsset(Forms.Context.Assets, "Nunito-Regular.ttf");
        }

        public CustomRoundLabelRenderer()
        {
            // Views of this kind skip drawing by default; clearing the flag is what makes the Draw
            // override run.
            SetWillNotDraw(false);
        }

        public override void Draw(Canvas canvas)
        {
            var view = Element as CustomRoundLabel;
            // BorderWidth is truncated to an int before scaling: 1.5 at density 2 gives 2 px, not
            // 3.
            float borderWidth = (int)view.BorderWidth * Resources.DisplayMetrics.Density;
            float cornerRadius = (float)view.CornerRadius * Resources.DisplayMetrics.Density;
            var rect = new RectF(canvas.ClipBounds);
            // Half of a stroke falls outside its path, so insetting by the border width keeps the
            // stroke inside the clip bounds.
            rect.Inset(borderWidth, borderWidth);
            FillRect(canvas, rect, cornerRadius);
            DrawStroke(canvas, rect, cornerRadius, borderWidth);
            // A null Text is drawn as an empty string so measuring does not fail.
            DrawText(canvas, rect, view.Text ?? string.Empty);
        }

        private void FillRect(Canvas canvas, RectF rect, float radius)
        {
            var fillPaint = new Paint
            {
                Color = (Element as CustomRoundLabel).BackgroundColor.ToAndroid(),
                AntiAlias = true,
            };
            canvas.DrawRoundRect(rect, radius, radius, fillPaint);
        }

        private void DrawStroke(Canvas canvas, RectF rect, float radius, float width)
        {
            var strokePaint = new Paint
            {
                Color = (Element as CustomRoundLabel).BorderColor.ToAndroid(),
                StrokeWidth = width,
                AntiAlias = true,
            };
            strokePaint.SetStyle(Paint.Style.Stroke);
            canvas.DrawRoundRect(rect, radius, radius, strokePaint);
        }



        private void DrawText(Canvas canvas, RectF rect, string text)
        {
         
            var textPaint = new Paint
            {
                TextSize = (float)Element.FontSize * Resources.DisplayMetrics.Density,
                Color = Element.TextColor.ToAndroid(),
                FakeBoldText = true
            };
            var textPosition = CenterText(textPaint, rect, text);
            // The text is nudged one pixel to the left of the computed center.
            canvas.DrawText(text, textPosition.X - 1, textPosition.Y, textPaint);
        }

        /// <summary>
        /// The returned y is a baseline, so half the text height is added to move the glyphs down
        /// to the middle.
        /// </summary>
        private static PointF CenterText(Paint paint, RectF rect, string text)
        {
            var bounds = new Rect();
            paint.GetTextBounds(text, 0, text.Length, bounds);
            // Width()/2 and Height()/2 are integer divisions: with a center at (50,20) and 31x11
            // bounds, the result is (35,25).
            return new PointF(rect.CenterX() - bounds.Width() / 2, rect.CenterY() + bounds.Height() / 2);
        }
    }
}
