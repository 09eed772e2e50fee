/*
 * Contract for pages that host popups: showing them centered, anchored to a presenter, or at given
 * coordinates with optional background fade and easing, and closing them. It also covers content
 * refresh, shared community setup, the subscription upgrade view, and the challenge info view.
 */
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix.Views
{
    interface ICustomContentPage
    {
        bool PopupIsActive { get; set; }

        void UpdateContent();

        void ShowPopup(View PopUp, bool IsBackgroundFade = true);

        /// <summary>
        /// This overload places the popup relative to presenter at location, offset by paddingX and
        /// paddingY. Unlike the first overload, it defaults to no fade.
        /// </summary>
        void ShowPopup(View popupView, View presenter, PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false);

        void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade);

        void ShowPopup(View PopUp, double x, double y, int doublefade);

        void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing);
        void ClosePopup(Easing easing);
        void ClosePopup();
        void SetSharedCommunity();
        void ShowSubscriptionUpgradeView();
        ContentView ChallengeInfoViewInstance();
    }
}
