// Stand-in for Rg.Plugins.Popup's Rg.Plugins.Popup.Services.PopupNavigation: shows popup pages as modals over the current page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Unlike the plugin, there is no PopAllAsync or RemovePageAsync here.
    /// </summary>
    public class PopupNavigation : IPopupNavigation
    {
        private static readonly Lazy<PopupNavigation> _instance = new Lazy<PopupNavigation>(() => new PopupNavigation());

        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static IPopupNavigation Instance => _instance.Value;

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            await Application.Current.MainPage.Navigation.PushModalAsync(page, animate);
        }

        public async Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup page is shown.");
            }
            PopupPage page = _popupStack[_popupStack.Count - 1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            INavigation navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0 && navigation.ModalStack[navigation.ModalStack.Count - 1] == page)
            {
                await navigation.PopModalAsync(animate);
            }
        }
    }
}
