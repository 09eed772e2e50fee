/*
 * Describes one filter by name, parameter, data type and placeholder; its ValidValues formatter is
 * created empty so options, including nested ones, can be added directly.
 */
namespace RenraRix.Common
{
    public class FinderFilterConfig
    {
        public string Name { get; set; }
        public string Param { get; set; }
        public FinderDataType DataType { get; set; }
        public string Placeholder { get; set; }

        public DependantSelectListFormatter<DependantSelectItem> ValidValues { get; set; }

        public FinderFilterConfig()
        {
            ValidValues = new DependantSelectListFormatter<DependantSelectItem>();
        }
    }
}
