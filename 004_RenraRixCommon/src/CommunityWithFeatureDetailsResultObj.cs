/*
 * Reply shape for GetCommunityWithFeatureDetails: the JSON member Result holds the details.
 */
namespace RenraRix.Common
{
    public class CommunityWithFeatureDetailsResultObj
    {
        public CommunityWithFeatureDetails Result { get; set; }
    }
}
