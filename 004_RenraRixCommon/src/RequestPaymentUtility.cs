namespace RenraRix.Common
{
    /// <summary>
    /// Checks a payment request before it is sent.
    /// </summary>
    public class RequestPaymentUtility
    {
        //Validate whether payment request needs to be issued or not. i.e., request amount not 0
        public static string IsValidRequestPaymentDetails(RequestPaymentInputModelForGP RequestPaymentDetail)
        {
            if (RequestPaymentDetail.nameList == null)
            {
                return "Please select players";
            }
            // Both null and empty merchant ids are rejected.
            if (string.IsNullOrEmpty(RequestPaymentDetail.MerchantId))
            {
                return "Please select Merchant";
            }
            // Only exactly zero is rejected. Negative values pass.
            if (RequestPaymentDetail.RequestAmount == 0)
            {
                return "Please insert valid request amount";
            }
            return "Success";
        }

    }
}
