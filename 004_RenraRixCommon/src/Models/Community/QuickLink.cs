/*
 * A link's shown text and its target address.
 */
namespace RenraRix.Common.Models.Community
{
    public class QuickLink
    {
        public string Text { get; set; }

        public string Url { get; set; }
    }
}
