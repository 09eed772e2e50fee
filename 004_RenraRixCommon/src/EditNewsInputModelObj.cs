/*
 * Wraps a news edit input under a property of the same name.
 */
namespace RenraRix.Common
{
    public class EditNewsInputModelObj
    {
        public EditNewsInputModel EditNewsInputModel { get; set; }
    }
}
