/*
 * Request wrapper: the JSON body holds the input under the single key CommunityListInputForApp.
 */
namespace RenraRix.Common
{
    public class CommunityListInputForAppObj
    {
        public CommunityListInputForApp CommunityListInputForApp { get; set; }
    }
}
