/*
 * Contract for copying a given string to the clipboard.
 */
namespace RenraRix
{
    public interface IClipboardService
    {
        void CopyToClipboard(string number);
    }
}
