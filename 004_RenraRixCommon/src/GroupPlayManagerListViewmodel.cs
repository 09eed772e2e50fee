using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A course in a list, with what joining it after payment sends on: its groups, the user's
    /// groups and whether the user is already in.
    /// </summary>
    public class GroupPlayManagerListViewmodel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Groups { get; set; }

        public List<string> MyGroups { get; set; }

        public bool AutoAvailable { get; set; }

        public bool AlreadyJoined { get; set; }
    }
}
