/*
 * Gives the native search view focus as soon as a MySearchBar gets this renderer. Other SearchBars
 * render as the base does, and property changes go only to the base handler.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CPlatform = Xamarin.Forms.Platform.Android;
using SearchBar = Xamarin.Forms.SearchBar;
using SearchBarRenderer = Xamarin.Forms.Platform.Android.SearchBarRenderer;

[assembly: ExportRenderer(typeof(RenraRix.MySearchBar), typeof(RenraRix.Droid.MySearchBarRenderer))]
namespace RenraRix.Droid
{
    public class MySearchBarRenderer : SearchBarRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            var searchBar = e.NewElement as MySearchBar;
            if (searchBar != null)
            {
                // Focus is requested each time a new MySearchBar element is attached, not on later
                // property changes.
                Control.RequestFocus();
            }
            
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
