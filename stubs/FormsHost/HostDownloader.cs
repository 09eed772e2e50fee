// Headless host: stand-in for the app's file downloader (IDownloader; no platform class has one).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostDownloader))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Saves the file at the address into the folder under the device's storage, then tells
    /// whether it was saved; a data: address is saved from its own content.
    /// </summary>
    public sealed class HostDownloader : IDownloader
    {
        static readonly HttpClient client = new HttpClient();

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void DownloadFile(string url, string folder)
        {
            Task.Run(async () =>
            {
                var saved = false;
                try
                {
                    byte[] bytes;
                    if (url.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                    {
                        bytes = Convert.FromBase64String(url.Substring(url.IndexOf(',') + 1));
                    }
                    else
                    {
                        bytes = await client.GetByteArrayAsync(url);
                    }
                    var device = AppContext.GetData("RENRARIX_DEVICE_DIR") as string ?? Path.GetTempPath();
                    var target = Path.Combine(device, "Download", folder);
                    Directory.CreateDirectory(target);
                    var name = url.StartsWith("data:", StringComparison.OrdinalIgnoreCase) ? "file" : Path.GetFileName(new Uri(url).LocalPath);
                    File.WriteAllBytes(Path.Combine(target, DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + name), bytes);
                    saved = true;
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is FormatException || ex is UriFormatException)
                {
                    Console.WriteLine("[download] failed: " + ex.Message);
                }
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => OnFileDownloaded?.Invoke(this, new DownloadEventArgs(saved)));
            });
        }
    }
}
