// Headless host: the app's isolated storage (Xamarin.Forms keeps downloaded images there).
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The app's isolated storage: a folder "storage" in the device folder.
    /// </summary>
    sealed class HostIsolatedStorage : IIsolatedStorageFile
    {
        readonly string root;

        public HostIsolatedStorage(string deviceFolder)
        {
            root = Path.Combine(deviceFolder ?? Path.GetTempPath(), "storage");
            Directory.CreateDirectory(root);
        }

        string Full(string path)
        {
            return Path.Combine(root, path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
