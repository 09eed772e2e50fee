/*
 * Details of one team: captain, manager, member lists, group, category, gender, colour and
 * permission flags. TeamdetailObj wraps a team under Result. There is no constructor, so every
 * list and TeamColor is null until the data supplies them, and consumers must check before
 * enumerating.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class Teams
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Captain { get; set; }
        public string CaptainId { get; set; }

        /// <summary>
        /// Members are plain strings. MemberSelectList, MemberList, NotInTeam and InTeam are
        /// separate collections with nothing keeping them in step.
        /// </summary>
        public List<string> Members { get; set; }
        public IEnumerable<SelectListItem> MemberSelectList { get; set; }
        public IList<MemberListItem> MemberList { get; set; }
        public List<MemberListItem> NotInTeam { get; set; }
        public List<MemberListItem> InTeam { get; set; }

        public string Group { get; set; }
        public string GroupId { get; set; }
        public string TeamCategoryId { get; set; }

        public string TeamGender { get; set; }

        public string JoinUpUrl { get; set; }

        /// <summary>
        /// These flags default to false when the data omits them.
        /// </summary>
        public bool UserCanEdit { get; set; }
        public bool HasTeamManager { get; set; }
        public string TeamManagerId { get; set; }
        public string TeamManagerName { get; set; }
        public string TeamManagerDescription { get; set; }
        public ColorConfiguration TeamColor { get; set; }
        public string TeamTypeId { get; set; }
        public bool CanCaptainEnterResult { get; set; }

        public bool AlreadyApply { get; set; }
    }

    public class TeamdetailObj
    {
        public Teams Result { get; set; }
    }
}
