// Compile stand-in for the Android.Graphics members of Mono.Android that 002 calls: it does nothing and is not Android.
using System.IO;

namespace Android.Graphics
{
    public enum PaintFlags
    {
        UnderlineText = 8
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }

    public struct Color
    {
        public static Color Black => default;
        public static Color White => default;
        /// <summary>
        /// Ignores the channels and returns the default Color, unlike Android, which packs them
        /// into the colour; Black, White, Argb and ParseColor do the same here.
        /// </summary>
        public static Color Rgb(int red, int green, int blue) => default;
        public static Color Argb(int alpha, int red, int green, int blue) => default;
        public static Color ParseColor(string colorString) => default;
        /// <summary>
        /// Converts every Color to 0, whereas Android gives the packed ARGB value.
        /// </summary>
        public static implicit operator int(Color color) => 0;
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => null;
    }

    public sealed class Rect : Java.Lang.Object
    {
        public int Width() => 0;
        public int Height() => 0;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(Rect r) { }
        public RectF(float left, float top, float right, float bottom) { }
        public void Inset(float dx, float dy) { }
        public float CenterX() => 0;
        public float CenterY() => 0;
    }

    public class PointF : Java.Lang.Object
    {
        public PointF(float x, float y) { }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction
        {
            Cw
        }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Stroke
        }

        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public bool FakeBoldText { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public int Alpha { get; set; }
        public void SetStyle(Style style) { }
        public void GetTextBounds(string text, int start, int end, Rect bounds) { }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { }
        public Rect ClipBounds { get; }
        public int Save() => 0;
        public void Restore() { }
        public bool ClipPath(Path path) => false;
        public void DrawPath(Path path, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Argb8888
        }

        public enum CompressFormat
        {
            Png
        }

        public int Width { get; }
        public int Height { get; }
        /// <summary>
        /// Returns null for any size, whereas Android allocates a bitmap of that size and config.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => null;
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => null;
        public Config GetConfig() => default;
        public bool Compress(CompressFormat format, int quality, Stream stream) => false;
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Always null here, whereas Android decodes the bytes into a bitmap and gives null only
        /// when they cannot be decoded.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => null;
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public void SetTint(int tintColor) { }
        public void SetColorFilter(ColorFilter colorFilter) { }
        public void SetBounds(int left, int top, int right, int bottom) { }
        public virtual void Draw(Canvas canvas) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { }
    }

    public class GradientDrawable : Drawable
    {
        public void SetColor(int argb) { }
        public void SetCornerRadius(float radius) { }
        public void SetStroke(int width, int color) { }
    }
}
