/*
 * Wraps a SaveCommentInput in a property of the same name.
 */
namespace RenraRix.Common
{
    public class SaveCommentInputObj
    {
        public SaveCommentInput SaveCommentInput { get; set; }
    }
}
