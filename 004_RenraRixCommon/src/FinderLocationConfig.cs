/*
 * Holds a finder's location settings: whether the location can be edited, a default place and
 * coordinates, a distance unit, distance bands and a default radius. The constructor creates an
 * empty DistanceBands list and sets a placeholder prompt; DefaultLat, DefaultLng and DefaultRadius
 * stay 0 unless set.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FinderLocationConfig
    {
        public bool CanEditLocation { get; set; }
        public string DefaultLocation { get; set; }
        public string LocationPlaceholder { get; set; }
        public double DefaultLat { get; set; }
        public double DefaultLng { get; set; }
        public DistanceMeasurement DistanceMeasure { get; set; }
        public List<double> DistanceBands { get; set; }
        public double DefaultRadius { get; set; }

        public FinderLocationConfig()
        {
            DistanceBands = new List<double>();
            LocationPlaceholder = "Enter your town or postcode here";
        }
    }
}
