/*
 * Wraps a paged news request under a property of the same name.
 */
namespace RenraRix.Common
{
    public class GetPagedNewsInputObj
    {
        public GetPagedNewsInput GetPagedNewsInput { get; set; }
    }
}
