/*
 * The create-community form, used as CreateCommunityView.CreateForm and sent inside
 * CreateCommunityInputModel. Latitude and Longitude travel as strings, and IsPrivate is false
 * unless set.
 */
namespace RenraRix.Common
{
    public class CreateCommunityInput
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Sport { get; set; }

        public string CommunityLocation { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Country { get; set; }

        public string County { get; set; }

        public string NetworkCode { get; set; }

        public string Type { get; set; }

        public bool IsPrivate { get; set; }
    }
}
