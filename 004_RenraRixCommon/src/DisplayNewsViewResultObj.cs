/*
 * Wraps a news page view under a single Result property.
 */
namespace RenraRix.Common
{
    public class DisplayNewsViewResultObj
    {
        public DisplayNewsView Result { get; set; }
    }
}
