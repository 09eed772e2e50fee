/*
 * Wraps one MyPaymentsLogListViewForMobile in a property named GetMerchantsForMember.
 */
namespace RenraRix.Common
{
    public class paymentListResult
    {
        public MyPaymentsLogListViewForMobile GetMerchantsForMember { get; set; }
    }
}
