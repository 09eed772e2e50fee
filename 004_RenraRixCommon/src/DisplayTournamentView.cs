/*
 * A view model that gathers what is shown for one tournament page: naming terms, scoring settings,
 * state, placings, sign-up and messaging details. It extends BaseCommunityView, whose Errors list
 * the constructor creates, and every List property starts empty so views can iterate or add
 * without null checks. Single-object members such as Tournament, SignupSheet, MatchElement, Group
 * and FixtureFilterInput start null, while PublishModal is created up front.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DisplayTournamentView : BaseCommunityView
    {
        public string TournamentId { get; set; }

        public string TournamentSlug { get; set; }

        public string TournamentName { get; set; }

        public string TournamentDescription { get; set; }

        /// <summary>
        /// NumberOfMRU is an int while MaxGames, MRU and the plural terms below are strings, so
        /// only NumberOfMRU can be used in arithmetic without parsing.
        /// </summary>
        public int NumberOfMRU { get; set; }

        public string MaxGames { get; set; }

        public string MRU { get; set; }

        public string MRUPlural { get; set; }

        public string MRUValuePlural { get; set; }
        public string SubMatchPlural { get; set; }


        public bool IsSingleMRUSport { get; set; }

        public string PlayerTerm { get; set; }

        public string PlayerTermPlural { get; set; }

        public bool RequiresChampionshipTieBreak { get; set; }

        public bool WinningHasMorePoints { get; set; }

        public TeamType TeamType { get; set; }

        public ActivityState TournamentState { get; set; }

        public string CurrentMemberId { get; set; }

        public MatchElement MatchElement { get; set; }

        /// <summary>
        /// Each placing is a list of PlayerInput rather than one player, and all four start empty,
        /// not null.
        /// </summary>
        public List<PlayerInput> FirstPlace { get; set; } = new List<PlayerInput>();

        public List<PlayerInput> SecondPlace { get; set; } = new List<PlayerInput>();

        public List<PlayerInput> ThirdPlace { get; set; } = new List<PlayerInput>();

        public List<PlayerInput> FourthPlace { get; set; } = new List<PlayerInput>();

        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Starts null; code reading Rounds or Winner through it must check that it has been
        /// assigned.
        /// </summary>
        public TournamentView Tournament { get; set; }

        public List<SelectListItem> ParticipantList { get; set; } = new List<SelectListItem>();

        public SignupSheet SignupSheet { get; set; }

        public bool AlreadySignedUp { get; set; }

        public bool IsGroupMember { get; set; }

        /// <summary>
        /// ModalId is an int here but a string on PublishModal, so copying it across needs a
        /// conversion.
        /// </summary>
        public int ModalId { get; set; }

        public bool IsAutoDraw { get; set; }

        public string JoinUpUrl { get; set; }

        public string EmbedUrl { get; set; }

        public List<CommunityGroup> CommunityGroups { get; set; } = new List<CommunityGroup>();

        public string AddParticipantUrl { get; set; }

        public bool IncludeScoreCard { get; set; }

        public int NumberOfPlayers { get; set; }

        public int NumberDoublesRubbers { get; set; }

        public int NumberSetsInRubber { get; set; }

        public int NumberSinglesRubbers { get; set; }

        public string SubMatch { get; set; }

        public bool FixedPairings { get; set; }

        public bool IsCaptain { get; set; }

        public bool HasWalkovers { get; set; }

        /// <summary>
        /// canEditScore and CurrentUserCanEditMatch are separate flags set by whoever builds the
        /// view; nothing here keeps them in step.
        /// </summary>
        public bool canEditScore { get; set; }

        public bool CurrentUserCanEditMatch { get; set; }

        public bool RecordPlayers { get; set; }

        public int PlayerPerTeam { get; set; }

        /// <summary>
        /// Get all selected team members to choose from selecting the player to play the match for a team
        /// </summary>
        public List<TeamMembersModel> TeamMembers { get; set; } = new List<TeamMembersModel>();

        public List<PaymentRequestMember> PaymentRequestMembers { get; set; } = new List<PaymentRequestMember>();

        public List<SendMessageMember> SendMessageMembers { get; set; } = new List<SendMessageMember>();

        public string GroupPlaymanagerId { get; set; }

        public string GroupPlayId { get; set; }

        public CommunityGroup Group { get; set; }

        public PublishModal PublishModal { get; set; }

        /// <summary>
        /// Errors is declared on BaseCommunityView and assigned here; PublishModal is created so
        /// views can bind its fields without a null check.
        /// </summary>
        public DisplayTournamentView()
        {
            this.Errors = new List<string>();
            this.PublishModal = new PublishModal();
        }

        public bool IsOneDay { get; set; }

        /// <summary>
        /// Plain ints default to 0, so an unset minimum or maximum team size reads as zero, unlike
        /// the nullable counterparts on PublishModal.
        /// </summary>
        public int MinPlayersPerTeam { get; set; }

        public int MaxPlayersPerTeam { get; set; }

        public ParticipantType ParticipantType { get; set; }

        public bool SelectFromTeamSheets { get; set; }

        /// <summary>
        /// Filtering the only teams list not eligible to win against 
        /// </summary>
        public FixtureFilterInput FixtureFilterInput { get; set; }
    }
}
