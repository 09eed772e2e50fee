/*
 * Describes one configured finder: its identity, QueryPath and PageInsert strings, plus display,
 * location and per-type settings. The constructor creates both config objects and an empty
 * TypeConfigs list so all three can be filled without null checks.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FinderBase
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string QueryPath { get; set; }
        public FinderDisplayConfig DisplayConfig { get; set; }
        public FinderLocationConfig LocationConfig { get; set; }
        public List<FinderTypeConfig> TypeConfigs { get; set; }
        public string PageInsert { get; set; }

        public FinderBase()
        {
            DisplayConfig = new FinderDisplayConfig();
            LocationConfig = new FinderLocationConfig();
            TypeConfigs = new List<FinderTypeConfig>();
        }
    }
}
