/*
 * A plain pair of strings, Key and Value, with no checks.
 */
namespace RenraRix.Common
{
    public class KeyValueClass
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
