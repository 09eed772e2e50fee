/*
 * Wraps the news edit view under a single Result property.
 */
namespace RenraRix.Common
{
    public class EditNewsViewResultObj
    {
        public EditNewsView Result { get; set; }
    }
}
