namespace RenraRix.Common
{
    /// <summary>
    /// Holds one result string, GroupPlayList_OrderBy_V1Result.
    /// </summary>
    public class SignupListStringObj
    {
        public string GroupPlayList_OrderBy_V1Result { get; set; }
    }
}
