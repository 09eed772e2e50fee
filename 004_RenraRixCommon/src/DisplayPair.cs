/*
 * Pairs an identifier with a list of string key-value members.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DisplayPair
    {
        public string Id { get; set; }
        public List<KeyValuePair<string, string>> Members { get; set; }
    }
}
