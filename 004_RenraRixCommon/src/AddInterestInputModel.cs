/*
 * Wrapper that carries one AddJustPlayInterestInputModel under the AddInterestInput property.
 */
namespace RenraRix.Common
{
    public class AddInterestInputModel
    {
        public AddJustPlayInterestInputModel AddInterestInput { get; set; }
    }
}
