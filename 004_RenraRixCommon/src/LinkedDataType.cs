namespace RenraRix.Common
{
    /// <summary>
    /// The kind of value a linked-data (custom) field holds, which decides the input shown for it.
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
