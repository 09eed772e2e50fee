using System.Collections.Generic;

namespace RenraRix
{
    /// <summary>
    /// The set score entries the scorecard builds, found again by their ClassId.
    /// </summary>
    public class setEntry
    {
        public List<MyEntry> lstEntry { get; set; } = new List<MyEntry>();
    }
}
