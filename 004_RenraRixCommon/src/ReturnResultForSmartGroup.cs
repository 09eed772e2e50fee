/*
 * Holds a string result, plus an input model with user id, user name and Id that
 * SmartGroupInputModelObj wraps as SmartGroupDetail.
 */
namespace RenraRix.Common
{
    public class ReturnResultForSmartGroup
    {
        public string result { get; set; }
    }

    public class SmartGroupInputModel
    {
        public string userId { get; set; }

        public string userName { get; set; }

        public string Id { get; set; }
    }

    public class SmartGroupInputModelObj
    {
        public SmartGroupInputModel SmartGroupDetail { get; set; }
    }
}
