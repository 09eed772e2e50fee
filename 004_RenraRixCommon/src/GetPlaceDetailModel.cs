using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The place-details reply of the places service for a picked Prediction: its status ("OK"
    /// when found), the address parts by type and the position.
    /// </summary>
    public class GetPlaceDetailModel
    {
        public string status { get; set; }
        public PlaceResult result { get; set; }

        public class PlaceResult
        {
            public List<AddressComponent> address_components { get; set; }
            public PlaceGeometry geometry { get; set; }
        }

        public class AddressComponent
        {
            public string long_name { get; set; }
            public List<string> types { get; set; }
        }

        public class PlaceGeometry
        {
            public PlaceLocation location { get; set; }
        }

        public class PlaceLocation
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }
    }
}
