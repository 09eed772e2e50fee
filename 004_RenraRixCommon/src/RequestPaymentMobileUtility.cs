using System;

namespace RenraRix.Common
{
    public class RequestPaymentMobileUtility
    {
        /// <summary>
        /// Returns the first failing check's message, or the literal "Success", as the credit and
        /// refund checks do.
        /// </summary>
        public static string IsValidRequestPaymentDetails(RequestPaymentInputModel RequestPaymentDetail)
        {
            if (RequestPaymentDetail.nameList == null)
                return "Please select players";
            if (String.IsNullOrEmpty(RequestPaymentDetail.MerchantId))
                return "Please select Merchant";
            if (RequestPaymentDetail.RequestAmount == 0)
                return "Please insert valid request amount";
            if (String.IsNullOrEmpty(RequestPaymentDetail.RequestComment))
                return "Please insert request comment";
            return "Success";
        }
    }
}
