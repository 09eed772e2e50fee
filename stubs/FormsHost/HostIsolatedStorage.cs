// Headless host: the app's isolated storage (Xamarin.Forms keeps its image cache there), a folder of the device.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The isolated store as a folder "isolated" in the device's folder; paths are relative to it.
    /// The folder is read on each call, as Forms keeps one store for the whole process.
    /// </summary>
    sealed class HostIsolatedStorage : IIsolatedStorageFile
    {
        static string FullPath(string path)
        {
            var device = AppContext.GetData("RENRARIX_DEVICE_DIR") as string ?? Environment.GetEnvironmentVariable("RENRARIX_DEVICE_DIR");
            if (string.IsNullOrEmpty(device))
            {
                device = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenraRix", "device");
            }
            return Path.Combine(device, "isolated", path ?? string.Empty);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(FullPath(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(FullPath(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(FullPath(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(FullPath(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            var full = FullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return Task.FromResult<Stream>(new FileStream(full, mode, access, share));
        }
    }
}
