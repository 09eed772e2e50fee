// Stand-in for Rg.Plugins.Popup's Rg.Plugins.Popup.Pages.PopupPage: a content page shown over the current page, closed by a background tap when allowed.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage), null);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        public ScaleAnimation Animation
        {
            get => (ScaleAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        /// <summary>
        /// Called by the phone when the area around the popup is tapped: the popup closes when
        /// OnBackgroundClicked allows it and it is the top popup.
        /// </summary>
        public async Task SendBackgroundClick()
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (OnBackgroundClicked() && stack.Count > 0 && stack[stack.Count - 1] == this)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }
    }
}
