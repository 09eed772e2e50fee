/*
 * Defines the shapes used to show a ladder, list ladders, record a ladder match and delete one. A
 * ladder view holds ranked LadderListItem entries, each with its team and a short list of match
 * results, plus LadderMatchListItem entries for played matches. Requests such as
 * LadderDisplayInputModel, LadderMatchInput and DeleteLadderMatchInputModel travel inside small
 * wrapper objects whose single member names the payload. The only code is constructors that start
 * some lists empty; references without an initializer stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    #region Ladder View
    public class DisplayLadderView : BaseCommunityView
    {
        /// <summary>
        /// Starts seven lists empty, including Errors, which comes from BaseCommunityView because
        /// it is not declared here; SignupSheet, MatchElement and the nullable dates stay null.
        /// </summary>
        public DisplayLadderView()
        {
            Errors = new List<string>();
            Ladder = new List<LadderListItem>();
            Groups = new List<string>();
            ParticipantQueryList = new List<SelectListItem>();
            Matches = new List<LadderMatchListItem>();
            SendMessageMembers = new List<SendMessageMember>();
            CommunityGroups = new List<CommunityGroup>();
        }
        public string LadderId { get; set; }
        public string LadderSlug { get; set; }

        public string LadderName { get; set; }

        public string LadderDescription { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int NumberOfMRU { get; set; }
        public bool IsSingleMRUSport { get; set; }
        public TeamType TeamType { get; set; }
        public bool RequiresChampionshipTieBreak { get; set; }
        /// <summary>
        /// Nullable, so an unknown value (null) is kept apart from false, unlike
        /// RequiresChampionshipTieBreak, which is a plain bool.
        /// </summary>
        public bool? HasChampionshipTieBreak { get; set; }
        public int ChallengeSpan { get; set; }
        public int FreeChallenges { get; set; }
        public List<LadderListItem> Ladder { get; set; }
        public List<LadderMatchListItem> Matches { get; set; }
        /// <summary>
        /// MRU and its plural forms are display strings; NumberOfMRU and IsSingleMRUSport are
        /// stored separately and are not derived from them.
        /// </summary>
        public string MRU { get; set; }
        public string MRUPlural { get; set; }
        public string MRUValuePlural { get; set; }
        public string PlayerTerm { get; set; }
        public string PlayerTermPlural { get; set; }
        public MatchElement MatchElement { get; set; }
        public List<string> Groups { get; set; }
        public List<SelectListItem> ParticipantQueryList { get; set; }
        public string ParticipantId { get; set; }
        public bool CurrentUserCanEditMatch { get; set; }
        public bool WinningHasMorePoints { get; set; }
        public string LadderState { get; set; }
        public SignupSheet SignupSheet { get; set; }
        public bool AlreadySignedUp { get; set; }
        public bool IsGroupMember { get; set; }
        public int ModalId { get; set; }
        public string JoinUpUrl { get; set; }

        public string EmbedUrl { get; set; }
        public List<CommunityGroup> CommunityGroups { get; set; }
        public string AddParticipantUrl { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign the value, while any
        /// code can read it.
        /// </summary>
        public string ParticipantIds { get; internal set; }
        public bool IsCaptain { get; set; }
        public List<SendMessageMember> SendMessageMembers { get; set; }
        /// <summary>
        /// MatchCount and PageNumber are plain ints that default to 0.
        /// </summary>
        public int MatchCount { get; set; }
        public int PageNumber { get; set; }
    }

    public class LadderObj
    {
        /// <summary>
        /// The whole view sits under the property name Result in this wrapper.
        /// </summary>
        public DisplayLadderView Result { get; set; }
    }

    #endregion

    #region "Ladder"

    public class LadderDisplayInputModel
    {
        /// <summary>
        /// Empty constructor: every string starts null and PageNum starts at 0.
        /// </summary>
        public LadderDisplayInputModel()
        {
        }

        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string Id { get; set; }

        public int PageNum { get; set; }

        public string MemberId { get; set; }
    }

    public class LadderDetails
    {
        public LadderDisplayInputModel DisplayLadderDetail { get; set; }
    }

    public class LadderListItem
    {
        public LadderListItem()
        {
            // Team and Matches start empty; LastPlayed is nullable, so an unset date is null
            // rather than DateTime.MinValue.
            Team = new List<PlayerInput>();
            Matches = new List<LadderMatchItem>();
        }

        public string ParticipantId { get; set; }
        public string TeamString { get; set; }
        public bool ContainsCurrentUser { get; set; }
        public List<PlayerInput> Team { get; set; }
        public string LastMovement { get; set; }
        public DateTime? LastPlayed { get; set; }
        public List<LadderMatchItem> Matches { get; set; }
        /// <summary>
        /// Position and ChallengesRemaining are plain ints, and nothing here keeps Position unique
        /// across the ladder.
        /// </summary>
        public int Position { get; set; }
        public int ChallengesRemaining { get; set; }
        public bool Inactive { get; set; }
    }
    #endregion

    #region "Ladder Match"
    public class LadderMatchInput
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string LadderId { get; set; }
        public MatchResult Result { get; set; }
        public string ParticipantOne { get; set; }
        /// <summary>
        /// Each side's score is an array of nullable decimals, so single entries can be left null;
        /// the arrays themselves are never created here. PlayedOn is a string in this class, while
        /// LadderMatchListItem holds it as a nullable DateTime.
        /// </summary>
        public decimal?[] ParticipantOneSet { get; set; }
        public string ParticipantTwo { get; set; }
        public decimal?[] ParticipantTwoSet { get; set; }
        public string PlayedOn { get; set; }
        public string Notes { get; set; }
    }

    public class LadderMatchObj
    {
        public LadderMatchInput LadderMatchInput { get; set; }
    }

    public class DeleteLadderMatchInputModel
    {
        public DeleteLadderMatchInputModel()
        {
        }

        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string LadderId { get; set; }
        public string LadderMatchId { get; set; }
        public string Name { get; set; }
    }

    public class DeleteLadderMatchObj
    {
        /// <summary>
        /// A public field rather than a property, so code that reflects only over properties does
        /// not see it.
        /// </summary>
        public DeleteLadderMatchInputModel DeleteLadderMatchInputModel;
    }

    public class LadderMatchItem
    {
        public string Id { get; set; }
        /// <summary>
        /// Result is typed LadderMatchResultEnum, while LadderMatchInput uses MatchResult; they are
        /// different types.
        /// </summary>
        public LadderMatchResultEnum Result { get; set; }
    }

    public class LadderMatchListItem
    {
        /// <summary>
        /// The two winner flags are independent booleans, so nothing here stops both being false or
        /// both true.
        /// </summary>
        public bool IsParticipantOneWinner { get; set; }
        public bool IsParticipantTwoWinner { get; set; }
        public string ParticipantOne { get; set; }
        public string ParticipantTwo { get; set; }
        public DateTime? PlayedOn { get; set; }
        public string Score { get; set; }
        public string Notes { get; set; }
        public string MatchId { get; set; }
        /// <summary>
        /// The colour lists have no initializer and stay null unless filled.
        /// </summary>
        public List<string> ParticipantOneTeamColor { get; set; }
        public List<string> ParticipantTwoTeamColor { get; set; }
    }
    #endregion

    #region "List Ladders"
    public class ListLaddersView : BaseCommunityView
    {
        public ListLaddersView()
        {
            CurrentLadders = new List<LadderDisplayListItem>();
            PastLadders = new List<LadderDisplayListItem>();
        }

        public IList<LadderDisplayListItem> CurrentLadders { get; set; }
        public IList<LadderDisplayListItem> PastLadders { get; set; }
        public int ModalId { get; set; }
    }

    public class GetLadderListResultModel
    {
        /// <summary>
        /// Carries the result as one string rather than a typed view, so any structure in it must
        /// be parsed by whoever reads it.
        /// </summary>
        public string GetLadderListResult { get; set; }
    }

    public class ListMyLaddersView : BaseCommunityView
    {
        public ListMyLaddersView()
        {
            // Only CurrentLadders is created empty; CurrentMember stays null.
            CurrentLadders = new List<LadderDisplayListItem>();
        }
        public MemberView CurrentMember { get; set; }
        public IList<LadderDisplayListItem> CurrentLadders { get; set; }
    }

    public class GetMyLadderListResultModel
    {
        public string GetMyLadderListResult { get; set; }
    }

    public class LadderDisplayListItem
    {
        //Core information
        public string LadderId { get; set; }
        public string LadderSlug { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IAmParticipant is a string, not a bool, and TeamType here is a string while
        /// DisplayLadderView uses the TeamType type.
        /// </summary>
        public string IAmParticipant { get; set; }
        public string TeamType { get; set; }
        public string CurrentLeader { get; set; }
        public int NumberOfParticipants { get; set; }
        public int LadderRank { get; set; }
        public int LadderParticipantNumber { get; set; }
        /// <summary>
        /// Participants and ParticipantMembers have no initializer and stay null until set.
        /// </summary>
        public List<string> Participants { get; set; }
        public List<Member> ParticipantMembers { get; set; }
        public string JoinUpUrl { get; set; }
        public bool ShowEnterButton { get; set; }
        public string GroupPlayId { get; set; }
        public bool CanOpenItem { get; set; }
        //Display state
        public ActivityState LadderState { get; set; }

        public bool HasJoinedButIsNotOnLadder { get; set; }

        public bool IsFavorite { get; set; }
    }
    #endregion
}
