/*
 * Holds two result strings, GroupPlayList_V1Result and GroupPlayList_OrderByResult.
 */
namespace RenraRix.Common
{
    public class GroupPlayListStringObj
    {
        public string GroupPlayList_V1Result { get; set; }
        public string GroupPlayList_OrderByResult { get; set; }
    }
}
