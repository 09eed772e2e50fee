// Stand-in for FFImageLoading's FFImageLoading.Forms.CachedImageEvents: the event argument types of CachedImage.
using System;

namespace FFImageLoading.Forms
{
    public class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
        }
    }
}
