// Stand-in for FFImageLoading's FFImageLoading.Transformations.CircleTransformation: crops the image to a circle with an optional border.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public CircleTransformation()
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }
    }
}
