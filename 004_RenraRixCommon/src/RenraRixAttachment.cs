/*
 * Holds one attachment's Url as a string, with no other data.
 */
namespace RenraRix.Common
{
    public class RenraRixAttachment
    {
        public string Url { get; set; }
    }
}
