/*
 * Data for a publish or message dialog: subject, body, recipients, team-type choices and
 * team-sheet and deadline settings for an activity. PublishModal extends BaseCommunityInput; its
 * list properties start empty, while TeamTypeList stays null until assigned. IdText and
 * TeamTypeMessageInput are small helper shapes used by its lists.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public  class PublishModal : BaseCommunityInput
    {
        public MessageModalTypes MessageType { get; set; }

        public string ModalId { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string ShareUrl { get; set; }

        public List<SendMessageMember> SendMessageMemberList { get; set; } = new List<SendMessageMember>();

        public List<SendMessageMember> SendMessageDivMemberList { get; set; } = new List<SendMessageMember>();

        public string Heading { get; set; }

        public string Name { get; set; }

        public string ActivityName { get; set; }

        public string ActivityId { get; set; }

        public string CommunityId { get; set; }

        public string CurrentUser { get; set; }

        public string MessageSource { get; set; }

        public bool SendMessage { get; set; }
        public List<TeamTypeMessageInput> TeamTypeInputList { get; set; } = new List<TeamTypeMessageInput>();

        /// <summary>
        /// Unlike the lists around it, this IEnumerable has no initializer, so it is null until
        /// set.
        /// </summary>
        public IEnumerable<SelectListItem> TeamTypeList { get; set; }

        public List<string> TeamTypeIds { get; set; } = new List<string>();

        public List<Common.IdText> TeamTypeIdTextList { get; set; } = new List<IdText>();

        public TeamType TeamType { get; set; }
        /// <summary>
        /// TeamSheetDeadline and ActivityDate are strings, while TeamSheetDate is DateTime?, so
        /// moving between them needs a parse or format step.
        /// </summary>
        public string TeamSheetDeadline { get; set; }
        public string ActivityDate { get; set; }

        public bool IsOneDay { get; set; }

        public string TeamCategoryContactString { get; set; }

        public PublishOption PublishOption { get; set; }

        public DateTime? TeamSheetDate { get; set; }

        /// <summary>
        /// The nullable counts here let "not set" differ from zero, unlike the plain ints on
        /// DisplayTournamentView.
        /// </summary>
        public int? MinPlayersPerTeam { get; set; }

        public bool UseGtd { get; set; }

        public int? MaxPlayersPerTeam { get; set; }

        public int? Guaranteed { get; set; }

        public int? NonGuaranteed { get; set; }

        public int NumberOfDaysForDeadline { get; set; }

        public SelectFromTeamType SelectFromTeamType { get; set; }

    }

    public class IdText
    {
        /// <summary>
        /// Lower-case id and text names are used as they stand; renaming them changes the names any
        /// serializer or binder sees.
        /// </summary>
        public string id { get; set; }
        public string text { get; set; }
    }

    public class TeamTypeMessageInput
    {
        public string TeamTypeId { get; set; }
        public string TeamTypeName { get; set; }
        public List<string> ContactNames { get; set; } = new List<string>();
    }

   
}
