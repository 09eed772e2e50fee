/*
 * Contract for downloading a URL into a folder with a completion event.
 */
using System;
namespace RenraRix
{
    public interface IDownloader
    {
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        void DownloadFile(string url, string folder);
    }
}
