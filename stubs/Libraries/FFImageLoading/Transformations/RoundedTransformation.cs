// Stand-in for FFImageLoading's FFImageLoading.Transformations.RoundedTransformation: rounds the image corners by a radius.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation()
        {
        }

        public RoundedTransformation(double radius)
        {
            Radius = radius;
        }

        public double Radius { get; set; }
    }
}
