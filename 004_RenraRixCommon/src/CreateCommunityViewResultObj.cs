/*
 * Reply shape for GetCreateCommunityDetails_V1: the JSON member Result holds the view.
 */
namespace RenraRix.Common
{
    public class CreateCommunityViewResultObj
    {
        public CreateCommunityView Result { get; set; }
    }
}
