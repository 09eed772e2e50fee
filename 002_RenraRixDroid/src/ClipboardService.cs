/*
 * Copies text to the Android system clipboard as a plain-text clip, and is exposed to shared code
 * through the Forms dependency service.
 */
using Android.Content;
using RenraRix;
using RenraRix.Droid;

using Xamarin.Forms;

[assembly: Dependency(typeof(ClipboardService))]
namespace RenraRix.Droid
{
    public class ClipboardService : IClipboardService
    {
        public void CopyToClipboard(string text)
        {
            ClipboardManager clipboardManager = (ClipboardManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.ClipboardService);
            ClipData clipboardData = ClipData.NewPlainText("renrarix_url", text);
            // Setting the primary clip replaces any earlier clipboard content.
            clipboardManager.PrimaryClip = clipboardData;
        }
    }
}
