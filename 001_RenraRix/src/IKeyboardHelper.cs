/*
 * Contract for showing or hiding the on-screen keyboard.
 */
namespace RenraRix
{
    public interface IKeyboardHelper
    {
        void ShowKeyboard();

        void HideKeyboard();
    }
}
