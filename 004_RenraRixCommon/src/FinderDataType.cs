/*
 * Names the kinds of finder data, such as pickers, lists, tags and free or numeric text. Values
 * number from zero in declared order.
 */
namespace RenraRix.Common
{
    public enum FinderDataType
    {
        CustomListExclusive,
        CustomListInclusive,
        DatePicker,
        DateSpanPicker,
        DaysOfWeek,
        DefaultTimeSpan,
        FreeText,
        Gender,
        MultiSelectCustomListExclusive,
        MultiTagSelect,
        NumericText,
        OrderExclusive,
        TagListExclusive
    }
}
