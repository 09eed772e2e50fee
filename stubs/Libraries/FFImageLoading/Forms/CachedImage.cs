// Stand-in for FFImageLoading's FFImageLoading.Forms.CachedImage: an Image that fetches its source with retries, keeps it in a timed cache and raises Success once loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Derives from Image here, so the base Image shows Source. The library's CachedImage derives
    /// from View and draws through its own renderer.
    /// </summary>
    public class CachedImage : Image
    {
        private static readonly Dictionary<string, CacheEntry> Cache = new Dictionary<string, CacheEntry>();
        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Downsampling, placeholders, fade and transformations are only stored in this stub and
        /// never change the loaded image, whereas the library applies them.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);
        public static readonly BindableProperty RetryDelayProperty = BindableProperty.Create(nameof(RetryDelay), typeof(int), typeof(CachedImage), 250);
        public static readonly BindableProperty TransformPlaceholdersProperty = BindableProperty.Create(nameof(TransformPlaceholders), typeof(bool), typeof(CachedImage), true);
        public static readonly BindableProperty FadeAnimationForCachedImagesProperty = BindableProperty.Create(nameof(FadeAnimationForCachedImages), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null, defaultValueCreator: b => new List<ITransformation>());

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public double DownsampleWidth
        {
            get => (double)GetValue(DownsampleWidthProperty);
            set => SetValue(DownsampleWidthProperty, value);
        }

        public double DownsampleHeight
        {
            get => (double)GetValue(DownsampleHeightProperty);
            set => SetValue(DownsampleHeightProperty, value);
        }

        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }

        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        public TimeSpan? CacheDuration
        {
            get => (TimeSpan?)GetValue(CacheDurationProperty);
            set => SetValue(CacheDurationProperty, value);
        }

        public int RetryCount
        {
            get => (int)GetValue(RetryCountProperty);
            set => SetValue(RetryCountProperty, value);
        }

        public int RetryDelay
        {
            get => (int)GetValue(RetryDelayProperty);
            set => SetValue(RetryDelayProperty, value);
        }

        public bool TransformPlaceholders
        {
            get => (bool)GetValue(TransformPlaceholdersProperty);
            set => SetValue(TransformPlaceholdersProperty, value);
        }

        public bool FadeAnimationForCachedImages
        {
            get => (bool)GetValue(FadeAnimationForCachedImagesProperty);
            set => SetValue(FadeAnimationForCachedImagesProperty, value);
        }

        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }

        /// <summary>
        /// Removes only this stub's in-memory entry and ignores cacheType and removeSimilar, while
        /// the library clears its memory and disk caches.
        /// </summary>
        public static Task InvalidateCache(ImageSource source, CacheType cacheType, bool removeSimilar = false)
        {
            string key = KeyOf(source);
            if (key != null)
            {
                lock (Cache)
                {
                    Cache.Remove(key);
                }
            }
            return Task.CompletedTask;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && Source != null)
            {
                _ = LoadAsync(Source);
            }
        }

        private async Task LoadAsync(ImageSource source)
        {
            byte[] data = null;
            // A load that fails on every attempt ends silently here, with no error event and no
            // ErrorPlaceholder shown, unlike the library.
            for (int attempt = 0; attempt <= RetryCount && data == null; attempt++)
            {
                if (attempt > 0)
                {
                    await Task.Delay(RetryDelay);
                }
                try
                {
                    data = await FetchAsync(source);
                }
                catch (Exception)
                {
                    data = null;
                }
            }
            if (data != null && ReferenceEquals(source, Source))
            {
                // Success carries no image details in this stub; the library's SuccessEventArgs
                // report image information and the loading result.
                Success?.Invoke(this, new CachedImageEvents.SuccessEventArgs());
            }
        }

        private async Task<byte[]> FetchAsync(ImageSource source)
        {
            string key = KeyOf(source);
            if (key != null)
            {
                lock (Cache)
                {
                    if (Cache.TryGetValue(key, out CacheEntry entry) && entry.Expires > DateTime.UtcNow)
                    {
                        return entry.Data;
                    }
                }
            }
            byte[] data = null;
            if (source is UriImageSource uriSource)
            {
                data = await Http.GetByteArrayAsync(uriSource.Uri);
            }
            else if (source is FileImageSource fileSource)
            {
                data = File.Exists(fileSource.File) ? File.ReadAllBytes(fileSource.File) : null;
            }
            else if (source is StreamImageSource streamSource && streamSource.Stream != null)
            {
                using (Stream stream = await streamSource.Stream(System.Threading.CancellationToken.None))
                using (var copy = new MemoryStream())
                {
                    await stream.CopyToAsync(copy);
                    data = copy.ToArray();
                }
            }
            if (data != null && key != null)
            {
                lock (Cache)
                {
                    Cache[key] = new CacheEntry { Data = data, Expires = DateTime.UtcNow + (CacheDuration ?? TimeSpan.FromDays(30)) };
                }
            }
            return data;
        }

        private static string KeyOf(ImageSource source)
        {
            if (source is UriImageSource uriSource)
            {
                return uriSource.Uri?.ToString();
            }
            if (source is FileImageSource fileSource)
            {
                return fileSource.File;
            }
            return null;
        }

        private class CacheEntry
        {
            public byte[] Data;

            public DateTime Expires;
        }
    }
}
