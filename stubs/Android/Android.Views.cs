// Compile stand-in for the Android.Views members of Mono.Android that 002 calls: it does nothing and is not Android.
using System;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
    public enum GravityFlags
    {
        CenterVertical = 16,
        Center = 17
    }

    public enum LayerType
    {
        Software = 1
    }

    public enum TextAlignment
    {
        Center = 4
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Drops the context, so Context stays null, whereas an Android view keeps the context it
        /// was built with.
        /// </summary>
        public View(Context context) { }
        public Context Context { get; }
        public Resources Resources { get; }
        public IViewParent Parent { get; }
        public int Width { get; }
        public int Height { get; }
        public float Elevation { get; set; }
        public bool ClipToOutline { get; set; }
        public bool Clickable { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public StateListAnimator StateListAnimator { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IBinder WindowToken { get; }
        public void SetBackground(Drawable background) { }
        public void SetBackgroundColor(Color color) { }
        public void SetBackgroundResource(int resid) { }
        public void SetLayerType(LayerType layerType, Paint paint) { }
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetWillNotDraw(bool willNotDraw) { }
        /// <summary>
        /// Finds nothing and returns null for every id, unlike Android, which searches this view
        /// and its children.
        /// </summary>
        public View FindViewById(int id) => null;
        public bool RequestFocus() => false;
        public void ClearFocus() { }
        public virtual void Draw(Canvas canvas) { }
        /// <summary>
        /// Handles no touch and returns false, whereas Android passes the event to the view's touch
        /// handling and returns whether it was consumed.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => false;

        public class FocusChangeEventArgs : EventArgs
        {
            public bool HasFocus { get; }
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        protected ViewGroup(Context context) : base(context) { }
        public int ChildCount { get; }
        public View GetChildAt(int index) => null;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }
        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }
    }

    public abstract class Window : Java.Lang.Object
    {
        public View DecorView { get; }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    [Flags]
    public enum ShowFlags
    {
        Forced = 2
    }

    public enum ImeAction
    {
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    public sealed class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
        public void ShowSoftInputFromInputMethod(IBinder token, ShowFlags flags) { }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}
