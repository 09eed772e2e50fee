/*
 * Wraps one CommunityAboutDetails under the property named Result.
 */
namespace RenraRix.Common
{
    public class CommunityAboutDetailsResultObj
    {
        public CommunityAboutDetails Result { get; set; }
    }
}
