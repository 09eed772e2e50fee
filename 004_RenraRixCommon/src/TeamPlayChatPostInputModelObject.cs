
/*
 * Wraps a single TeamPlayChatPostInputModel as the TeamPlayChatPostDetail property.
 */
namespace RenraRix.Common
{
    public class TeamPlayChatPostInputModelObject
    {
        public TeamPlayChatPostInputModel TeamPlayChatPostDetail { get; set; }
    }
}
