// Stand-in for Acr.UserDialogs' UserDialogs: shows an action sheet through the current page and runs the chosen option's action.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class UserDialogs : IUserDialogs
    {
        private static readonly Lazy<IUserDialogs> _instance = new Lazy<IUserDialogs>(() => new UserDialogs());

        public static IUserDialogs Instance => _instance.Value;

        public async void ActionSheet(ActionSheetConfig config)
        {
            string[] buttons = config.Options.Select(o => o.Text).ToArray();
            string choice = await Application.Current.MainPage.DisplayActionSheet(config.Title, config.CancelText, null, buttons);
            // Duplicate labels run the first match, unlike the library.
            ActionSheetOption chosen = config.Options.FirstOrDefault(o => o.Text == choice);
            if (chosen != null)
            {
                chosen.Action?.Invoke();
            }
            else
            {
                config.CancelAction?.Invoke();
            }
        }
    }
}
