// Stand-in for FFImageLoading's FFImageLoading.Work.ITransformation: a transformation applied to a loaded image.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
