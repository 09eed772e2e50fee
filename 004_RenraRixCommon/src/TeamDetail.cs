using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One team of a team signup: an existing team or a new one with its name, category, type,
    /// captain and the answers to the activity's team fields.
    /// </summary>
    public class TeamDetail
    {
        public string ExistingTeamId { get; set; }
        public string Name { get; set; }
        public string ResultantName { get; set; }
        public string CategoryId { get; set; }
        public string TeamTypeId { get; set; }
        public string CaptainId { get; set; }
        public List<TeamLinkedDataInputField> TeamLinkedDataInputFields { get; set; }
    }
}
