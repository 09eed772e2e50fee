/*
 * Contract for views that respond to the back button.
 */
namespace RenraRix.Views
{
    public interface IBackButtonAwareView
    {
        bool OnBackButtonPressed();
    }
}
