/*
 * Small result wrappers: a string, int, bool or date list under Result, plus Stripe account output
 * and the add-merchant view.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ReturnResult
    {
        public string Result { get; set; }

        public string MerchantRequestResult { get; set; }
    }

    public class ReturnIntResult
    {
        public int Result { get; set; }
    }

    /// <summary>
    /// Errors and Message are typed object, so callers must cast or inspect them; Errors is null
    /// until set.
    /// </summary>
    public class AWResult
    {
        public List<object> Errors { get; set; }

        public object Message { get; set; }

        public bool Success { get; set; }
    }

    public class AWResultReturn
    {
        public AWResult Result { get; set; }
    }

    public class ReturnBoolResult
    {
        public bool Result { get; set; }
    }

    public class ReturnDateListResult
    {
        public List<GroupPlayDates> Result { get; set; }
    }

    public class StripeOutput
    {
        public int StatusId { get; set; }

        public string Message { get; set; }

        public string Result { get; set; }

        public string AccountNo { get; set; }

        public string BankAccountId { get; set; }

        /// <summary>
        /// These two properties keep snake_case names, unlike the rest of the class.
        /// </summary>
        public string stripe_publishable_key { get; set; }

        public string access_token { get; set; }      
    }

    public class GetAddMerchantView : BaseCommunityView
    {
        public IList<SelectListItem> NonMerchantMembers { get; set; }

        /// <summary>
        /// The property is typed IList, but the constructor fills it with an empty List, so Add
        /// works from the start.
        /// </summary>
        public GetAddMerchantView()
        {
            NonMerchantMembers = new List<SelectListItem>();
        }
    }
}
