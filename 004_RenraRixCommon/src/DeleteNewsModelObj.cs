/*
 * Request wrapper that places a DeleteNewsModel under its own type name as the JSON key.
 */
namespace RenraRix.Common
{
    public class DeleteNewsModelObj
    {
        public DeleteNewsModel DeleteNewsModel { get; set; }
    }
}
