/*
 * Two result wrappers: one holds the result as a string, the other as a
 * RalrinorLinkedDataResponse.
 */
namespace RenraRix.Common
{
    public class ReturnResultForRalrinorLinkedDataStringObj
    {
        public string result { get; set; }
    }

    public class ReturnResultForRalrinorLinkedDataObj
    {
        public RalrinorLinkedDataResponse Result { get; set; }
    }
}
