/*
 * An attachment in App paired with a Link; plain data only.
 */
namespace RenraRix.Common
{
    public class Sponsor
    {
        public RenraRixAttachment App { get; set; }

        public string Link { get; set; }
    }
}
