/*
 * Shows or hides the Android soft keyboard for shared code, using the current Forms context.
 * Either method does anything only when that context is an Activity. Hiding uses the window token
 * of the focused view and then clears focus, while showing forces the keyboard up.
 */
using RenraRix;
using RenraRix.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(DroidKeyboardHelper))]
namespace RenraRix.Droid
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var context = Xamarin.Forms.Forms.Context;
            var inputMethodManager = context.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (inputMethodManager != null && context is Android.App.Activity)
            {
                var activity = context as Android.App.Activity;
                // With no focused view the token is null and is passed on as is.
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, Android.Views.InputMethods.HideSoftInputFlags.None);

                // Clearing focus on the decor view means no input keeps focus after the keyboard
                // is hidden.
                activity.Window.DecorView.ClearFocus();
            }
        }

        public void ShowKeyboard()
        {
            var context = Xamarin.Forms.Forms.Context;
            var inputMethodManager = context.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (inputMethodManager != null && context is Android.App.Activity)
            {
                var activity = context as Android.App.Activity;
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.ShowSoftInputFromInputMethod(token, Android.Views.InputMethods.ShowFlags.Forced);
                // ToggleSoftInput with the Forced flag requests the keyboard regardless of which
                // view has focus.
                inputMethodManager.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
            }

        }
    }
}
