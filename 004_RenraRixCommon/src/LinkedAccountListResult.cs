/*
 * Reply envelope: deserializing the JSON reply fills Result with the linked account list.
 */
namespace RenraRix.Common
{
    public class LinkedAccountListResult
    {
        public LinkedAccountListView Result { get; set; }
    }
}
