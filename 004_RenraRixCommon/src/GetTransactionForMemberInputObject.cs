/*
 * Wraps a GetMemberInput under the name GetTransactionForMemberInputModel.
 */
namespace RenraRix.Common
{
    public class GetTransactionForMemberInputObject
    {
        public GetMemberInput GetTransactionForMemberInputModel { get; set; }
    }
}
