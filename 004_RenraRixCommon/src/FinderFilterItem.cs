/*
 * Holds one filter option; the parameterless constructor leaves every member unset, while the
 * other sets all three, with StartSelected false unless passed.
 */
namespace RenraRix.Common
{
    public class FinderFilterItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool StartSelected { get; set; }

        public FinderFilterItem()
        {

        }

        public FinderFilterItem(string name, string value, bool startSelected = false)
        {
            Name = name;
            Value = value;
            StartSelected = startSelected;
        }
    }
}
