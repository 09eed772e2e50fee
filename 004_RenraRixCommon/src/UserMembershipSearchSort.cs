namespace RenraRix.Common
{
    /// <summary>
    /// The orders of the admin's member list.
    /// </summary>
    public enum UserMembershipSearchSort
    {
        SortByName
    }
}
