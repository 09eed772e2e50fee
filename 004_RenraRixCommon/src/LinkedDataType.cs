namespace RenraRix.Common
{
    /// <summary>
    /// The kinds of linked-data (custom) fields.
    /// </summary>
    public enum LinkedDataType
    {
        Alphabetical,
        Integer,
        Decimal,
        DateTime,
        ItemList,
        ToggleButton
    }
}
