/*
 * Holds two lists of field names, both created empty so callers can add to them without a null
 * check.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FinderResultsConfig
    {
        public List<string> DisplayFields { get; set; }
        public List<string> ExpandedFields { get; set; }

        public FinderResultsConfig()
        {
            DisplayFields = new List<string>();
            ExpandedFields = new List<string>();
        }
    }
}
