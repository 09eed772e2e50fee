// Stand-in for Acr.UserDialogs' IUserDialogs: shows the app's dialogs.
namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ActionSheet(ActionSheetConfig config);
    }
}
