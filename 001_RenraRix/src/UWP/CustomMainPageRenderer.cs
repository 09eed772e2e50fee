/*
 * An Android renderer for `CustomMainPage`, registered through `ExportRenderer`. Each native child
 * view added to the page that implements `IViMenuPanel` is set up with the page element and
 * `PopupHelper.Interface`.
 */
using Android.Content;
using Android.Runtime;
using RenraRix.UWP;
using RenraRix.ViewModels;
using RenraRix.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(CustomMainPage), typeof(CustomMainPageRenderer))]

namespace RenraRix.UWP
{
    /// <summary>
    /// Keeps every member when the linker strips code.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CustomMainPageRenderer : MasterDetailPageRenderer
    {
        public CustomMainPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnViewAdded(AView child)
        {
            base.OnViewAdded(child);

            // Children that do not implement `IViMenuPanel` are left as the base renderer set them
            // up.
            if (child is IViMenuPanel vi)
            {
                vi.Setup(Element, PopupHelper.Interface);
            }
        }
    }
}
