// Compile stand-in for the Xamarin.Forms.Platform.Android members that 002 calls: nothing renders, it is not Android.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms
{
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        [Obsolete]
        public static AContext Context { get; }
        public static void Init(AContext activity, global::Android.OS.Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Gives the default Android colour whatever self is, unlike Xamarin.Forms, which converts
        /// self's red, green, blue and alpha.
        /// </summary>
        public static global::Android.Graphics.Color ToAndroid(this Color self) => default;
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        /// <summary>
        /// Ignores both arguments, so OldElement and NewElement stay null, unlike Xamarin.Forms,
        /// which stores them.
        /// </summary>
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Does nothing here, while in Xamarin.Forms this starts the given application and shows
        /// its main page.
        /// </summary>
        protected void LoadApplication(Application application) { }
    }

    public class FormsViewGroup : global::Android.Views.ViewGroup
    {
        public FormsViewGroup(AContext context) : base(context) { }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(AContext context) : base(context) { }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    {
    }

    public class VisualElementRenderer<TElement> : FormsViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context) { }

        [Obsolete]
        protected VisualElementRenderer() : base(null) { }
        /// <summary>
        /// Always null in this stub, while Xamarin.Forms gives the element being rendered.
        /// </summary>
        public TElement Element { get; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context) { }

        [Obsolete]
        protected ViewRenderer() { }
        public TNativeView Control { get; }
        /// <summary>
        /// Ignores the control, so Control stays null, unlike Xamarin.Forms, which sets it and adds
        /// it to the renderer's view.
        /// </summary>
        protected void SetNativeControl(TNativeView control) { }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(AContext context) : base(context) { }

        [Obsolete]
        public LabelRenderer() { }
    }

    public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
    {
        [Obsolete]
        public ImageRenderer() { }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        [Obsolete]
        public SearchBarRenderer() { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        [Obsolete]
        public ListViewRenderer() { }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, global::Android.Widget.ProgressBar>
    {
        public ProgressBarRenderer(AContext context) : base(context) { }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(AContext context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(AContext context) : base(context) { }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(AContext context) : base(context) { }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        public DatePickerRenderer(AContext context) : base(context) { }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(AContext context) : base(context) { }
    }

    public class NavigationRenderer : VisualElementRenderer<NavigationPage>
    {
        [Obsolete]
        public NavigationRenderer() { }
        protected virtual Task<bool> OnPushAsync(Page view, bool animated) => Task.FromResult(false);
        protected virtual Task<bool> OnPopViewAsync(Page page, bool animated) => Task.FromResult(false);
        protected virtual Task<bool> OnPopToRootAsync(Page page, bool animated) => Task.FromResult(false);
    }

    public class ScrollViewRenderer : global::AndroidX.Core.Widget.NestedScrollView
    {
        public ScrollViewRenderer(AContext context) : base(context) { }
        public VisualElement Element { get; }
        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class FrameRenderer : global::AndroidX.CardView.Widget.CardView
    {
        [Obsolete]
        public FrameRenderer() : base(null) { }
        protected global::AndroidX.CardView.Widget.CardView Control => this;
        protected Frame Element { get; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<Frame> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }
}
