/*
 * Posted as is to Community/CreateCommunity: the form under CreateCommunityInput, plus UserName.
 */
namespace RenraRix.Common
{
    public class CreateCommunityInputModel
    {
        public CreateCommunityInput CreateCommunityInput { get; set; }

        public string UserName { get; set; }
    }
}
