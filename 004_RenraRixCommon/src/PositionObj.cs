
/*
 * A latitude and longitude pair as doubles; no range checking is applied.
 */
namespace RenraRix.Common
{
    public class PositionObj
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

}
