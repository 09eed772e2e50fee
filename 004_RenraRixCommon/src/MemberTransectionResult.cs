/*
 * Reply envelope whose member transaction log sits under GetTransactionForMember.
 */
namespace RenraRix.Common
{
    public class MemberTransectionResult
    {
        public MyMerchantLogListView GetTransactionForMember { get; set; }
    }
}
