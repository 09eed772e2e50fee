/*
 * Names a group of filters; Filters has no initializer and starts null.
 */
using System.Collections.Generic;
namespace RenraRix.Common
{
    public class FinderFilterGroup
    {
        public string Name { get; set; }
        public List<FinderFilterConfig> Filters { get; set; }
    }
}
