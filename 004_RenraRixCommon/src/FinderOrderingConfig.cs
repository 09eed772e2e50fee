/*
 * Pairs a display name with a value for one ordering option.
 */
namespace RenraRix.Common
{
    public class FinderOrderingConfig
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
