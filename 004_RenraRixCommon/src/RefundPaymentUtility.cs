namespace RenraRix.Common
{
    /// <summary>
    /// Checks refund input before a refund is issued.
    /// </summary>
    public class RefundPaymentUtility
    {
        //Validate whether refund needs to be issued or not. i.e., refund amount not 0
        public static string IsValidRefundPaymentDetails(RefundPaymentInputModelForGP RefundPaymentDetail)
        {
            if (RefundPaymentDetail.TeamMembers == null)
            {
                return "Please select players";
            }
            // This is an exact comparison with 0. Negative amounts pass.
            if (RefundPaymentDetail.RefundAmount == 0)
            {
                return "Please insert valid refund amount";
            }
            return "Success";
        }

    }
}
