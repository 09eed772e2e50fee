namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Date Type
    /// </summary>
    public enum CommonType
    {
        /// <summary>
        /// Today
        /// </summary>
        Today,
        /// <summary>
        /// Tomorrow
        /// </summary>
        Tomorrow,
        /// <summary>
        /// ThisWeek
        /// </summary>
        ThisWeek,
        /// <summary>
        /// ThisMonth
        /// </summary>
        ThisMonth,
        /// <summary>
        /// Custom
        /// </summary>
        CustomRange,
    }
}
