// Stand-in for FFImageLoading's FFImageLoading.Cache.CacheType: which cache an invalidation clears.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All
    }
}
