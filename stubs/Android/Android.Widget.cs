// Compile stand-in for the Android.Widget members of Mono.Android that 002 calls: it does nothing and is not Android.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0
    }

    public class TextView : View
    {
        public enum BufferType
        {
            Spannable = 1
        }

        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public string Hint { get; set; }
        public float TextSize { get; set; }
        public Typeface Typeface { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public GravityFlags Gravity { get; set; }
        public MatchOptions AutoLinkMask { get; set; }
        public ImeAction ImeOptions { get; set; }
        public Paint Paint { get; }
        /// <summary>
        /// Drops the text, unlike Android, which sets it as the view's content.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type) { }
        public void SetTextColor(Color color) { }
        public void SetHintTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public void SetImeActionLabel(string label, ImeAction actionId) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public void SetColorFilter(Color color) { }
    }

    public class ListView : View
    {
        public ListView(Context context) : base(context) { }
    }

    public class SearchView : View
    {
        public SearchView(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ColorStateList ProgressBackgroundTintList { get; set; }
        public PorterDuff.Mode ProgressBackgroundTintMode { get; set; }
        public ColorStateList SecondaryProgressTintList { get; set; }
        public PorterDuff.Mode SecondaryProgressTintMode { get; set; }
    }

    public class Toast : Java.Lang.Object
    {
        public View View { get; set; }
        /// <summary>
        /// Returns null here, so a following Show call would throw, whereas Android returns a toast
        /// ready to show.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => null;
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() { }
    }
}
