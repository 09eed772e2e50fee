/*
 * Request and view shapes for tournaments. Inputs name a tournament and, where needed, a round and
 * match position, and most are wrapped in an Obj-style holder. The view tree runs from
 * TournamentView to Rounds of TournamentRoundView, each with Matches of TournamentMatchView, whose
 * Home and Away TournamentSideView and ScoreCard of TournamentRubber hold the result.
 * TournamentListItem and TournamentRound form a separate summary shape built on Match.
 * Constructors create most child collections and sides so nested reads do not hit null, but some
 * members are left unset, as noted below.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{

    /// <summary>
    /// Identifies the match by TournamentId plus RoundIndex and MatchIndex, and the constructor
    /// creates Match so callers can fill its fields straight away.
    /// </summary>
    public class SaveTournamentMatchInputModel
    {
        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }


        public string TournamentId { get; set; }

        public int RoundIndex { get; set; }

        public int MatchIndex { get; set; }

        public TournamentMatchViewInput Match { get; set; }

        public SaveTournamentMatchInputModel()
        {
            Match = new TournamentMatchViewInput();
        }
    }

    /// <summary>
    /// TournamentMatchView class
    /// </summary>
    public class TournamentMatchViewInput
    {
        #region Properties
        
        public string Id { get; set; }

        public MatchResult Result { get; set; }

        /// <summary>
        /// Winner is an IList here but a List on TournamentMatchView, so copying it across needs a
        /// conversion such as new List&lt;PlayerInput&gt;(...).
        /// </summary>
        public System.Collections.Generic.IList<PlayerInput> Winner { get; set; }

        public int? Seed { get; set; }

        public string WinningSide { get; set; }

        public TournamentSideView Home { get; set; }

        public TournamentSideView Away { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// PlayedOn is a string here but DateTime? on TournamentMatchView, so moving between the
        /// two needs a parse or format step.
        /// </summary>
        public string PlayedOn { get; set; }

        public string Notes { get; set; }

        public string Time { get; set; }

        public string HomeParticipantId { get; set; }

        public string VenueId { get; set; }

        /// <summary>
        /// ScoreCard and PlayerScore start null in this input type, whereas TournamentMatchView
        /// creates its ScoreCard in its constructor.
        /// </summary>
        public TournamentScoreCard ScoreCard { get; set; }

        public PlayerLeagueScoreCard PlayerScore { get; set; }

        #endregion

        /// <summary>
        /// Creates Winner and both sides, each of which starts with empty Members and Scores.
        /// </summary>
        public TournamentMatchViewInput()
        {
            this.Winner = new List<PlayerInput>();
            this.Home = new TournamentSideView();
            this.Away = new TournamentSideView();
        }
    }

    /// <summary>
    /// Save Match to server Obj
    /// </summary>
    public class SaveTournamentMatchObj
    {
        public SaveTournamentMatchInputModel SaveTournamentMatchInputModel { get; set; }

    }
    /// <summary>
    /// Class of the Team detail input 
    /// </summary>

    public class GetTeamDetailInput
    {
        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string TeamName { get; set; }

    }

    public class GetTeamDetailInutobj
    {
        public GetTeamDetailInput GetTeamDetailInutModel { get; set; }

    }

    /// <summary>
    /// input to get match detail
    /// </summary>

    public class TournamentMatchDisplayInput
    {
        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// RoundId and MatchId are ints, while SetRoundDateInputModel carries RoundIndex as a
        /// string.
        /// </summary>
        public int RoundId { get; set; }

        public int MatchId { get; set; }

    }

    public class TournamentMatchDisplayInputObj
    {
        public TournamentMatchDisplayInput MatchDisplayTournamentDetail { get; set; }

    }

    /// <summary>
    /// save rou date input
    /// </summary>
    /// 
    public class SetMatchDataInput
    {
        public int RoundIndex { get; set; }

        public int MatchIndex { get; set; }

        /// <summary>
        /// Carries the full TournamentMatchView rather than TournamentMatchViewInput, and sits
        /// unwrapped with its own Username, CommunityId and TournamentId.
        /// </summary>
        public TournamentMatchView Match { get; set; }

        public bool IsScorecardEnabled { get; set; }

        public string Username { get; set; }

        public string CommunityId { get; set; }

        public string TournamentId { get; set; }

    }

    /// <summary>
    /// set round date 
    /// </summary>
    /// 
    public class SetRoundDateInputModel
    {
        /// <summary>
        /// Empty constructor: every property starts null.
        /// </summary>
        public SetRoundDateInputModel()
        {


        }
        public string Id { get; set; }

        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        /// <summary>
        /// RoundIndex and PlayBy are strings, so any consumer must parse them; an unparseable value
        /// is not caught here.
        /// </summary>
        public string RoundIndex { get; set; }

        public string PlayBy { get; set; }
    }

    public class SetRoundDetailObj
    {
        public SetRoundDateInputModel SetRoundDetail { get; set; }

    }

    /// <summary>
    /// get tournament view by id
    /// </summary>
    /// 
    public class TournamentDisplayInputModel
    {
        /// <summary>
        /// Empty constructor: CurrentUser, CommunityId and Id all start null.
        /// </summary>
        public TournamentDisplayInputModel()
        {
            
        }
        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string Id { get; set; }

    }

    public class TournamentDetails
    {
        public TournamentDisplayInputModel DisplayTournamentDetail { get; set; }
    }


    /// <summary>
    /// Fuller match view than TournamentMatchViewInput, adding venue choices, team categories and
    /// captain details.
    /// </summary>
    public class TournamentMatchView
    {
        #region Properties
        
        public string Id { get; set; }

        public MatchResult Result { get; set; }

        public System.Collections.Generic.List<PlayerInput> Winner { get; set; }

        public int? Seed { get; set; }

        public string WinningSide { get; set; }

        public TournamentSideView Home { get; set; }

        public TournamentSideView Away { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// PlayedOn is nullable, so an unplayed match can have no date; PlayedOnForMobile is a
        /// separate string that nothing here derives from it.
        /// </summary>
        public DateTime? PlayedOn { get; set; }

        public string Time { get; set; }

        public string Notes { get; set; }

        public string PlayedOnForMobile { get; set; }

        public TournamentScoreCard ScoreCard { get; set; }

        public string VenueNotes { get; set; }

        public string HomeParticipantId { get; set; }

        public TeamCategory TeamCategory1 { get; set; }

        public TeamCategory TeamCategory2 { get; set; }

        public System.Collections.Generic.IList<SelectListItem> Venues { get; set; }

        public string VenueId { get; set; }

        public bool IsMatchCaptain { get; set; }

        public MemberListItem Captain1 { get; set; }

        public MemberListItem Captain2 { get; set; }

        public bool IsMatchMember { get; set; }

        public PlayerLeagueScoreCard PlayerScore { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates Winner, both sides, ScoreCard, Venues and both captains; TeamCategory1,
        /// TeamCategory2 and PlayerScore stay null.
        /// </summary>
        public TournamentMatchView()
        {
            this.Winner = new List<PlayerInput>();
            this.Home = new TournamentSideView();
            this.Away = new TournamentSideView();
            this.ScoreCard = new TournamentScoreCard();

            this.Venues = new List<SelectListItem>();
            this.Captain1 = new MemberListItem();
            this.Captain2 = new MemberListItem();


        }
        #endregion
    }

    /// <summary>
    /// TournamentScoreCard class
    /// </summary>
    public class TournamentScoreCard
    {


        #region Properties
        
        /// <summary>
        /// HomePlayers and AwayPlayers are created by the constructor, but HomeTeamMembers and
        /// AwayTeamMembers are not and stay null until set.
        /// </summary>
        public System.Collections.Generic.IList<string> HomePlayers { get; set; }

        public System.Collections.Generic.IList<string> AwayPlayers { get; set; }

        public System.Collections.Generic.IList<TournamentRubber> Rubbers { get; set; }

        public List<string> HomeTeamMembers { get; set; } 

        public List<string> AwayTeamMembers { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Starts with no rubbers and no players.
        /// </summary>
        public TournamentScoreCard()
        {
            this.Rubbers = new List<TournamentRubber>();
            this.HomePlayers = new List<string>();
            this.AwayPlayers = new List<string>();
        }
        #endregion
    }

    /// <summary>
    /// TournamentRubber class
    /// </summary>
    public class TournamentRubber
    {
        #region Properties
        

        /// <summary>
        /// List of names
        /// </summary>
        public List<string> HomePlayers { get; set; }

        /// <summary>
        /// List of names
        /// </summary>
        public List<string> AwayPlayers { get; set; }

        /// <summary>
        /// Sets are held as strings, one list per side; nothing here checks that HomeSets and
        /// AwaySets have the same length.
        /// </summary>
        public System.Collections.Generic.IList<string> HomeSets { get; set; }

        public System.Collections.Generic.IList<string> AwaySets { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates only the two set lists; HomePlayers and AwayPlayers stay null until assigned.
        /// </summary>
        public TournamentRubber()
        {
            this.HomeSets = new List<string>();
            this.AwaySets = new List<string>();
            
        }
        #endregion
    }
    /// <summary>
    /// TournamentRoundView class
    /// </summary>
    public class TournamentRoundView
    {


        #region Properties
        
        /// <summary>
        /// PlayBy is nullable, so a round can exist with no play-by date.
        /// </summary>
        public System.DateTime? PlayBy { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }
        public List<TournamentMatchView> Matches { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Starts with no matches; Number defaults to 0 and Name to null.
        /// </summary>
        public TournamentRoundView()
        {
            this.Matches = new List<TournamentMatchView>();
        }
        #endregion
    }

    /// <summary>
    /// Represents one side of a tournament match
    /// </summary>
    public class TournamentSideView
    {
        #region Properties
        /// <summary>
        /// Scores holds nullable decimals, so a missing score can differ from a score of zero.
        /// </summary>
        public List<PlayerInput> Members { get; set; }
        public int? Seed { get; set; }
        public List<decimal?> Scores { get; set; }
        public string PreviousMatchId { get; set; }
        /// <summary>
        /// The internal setter lets only code in this assembly assign Id; other code can read it.
        /// </summary>
        public string Id { get; internal set; }
        
        public bool IsCaptain { get; set; }

        /// <summary>
        /// MRU is decimal? and MRUValuePlural int here, whereas DisplayTournamentView holds MRU and
        /// MRUValuePlural as strings.
        /// </summary>
        public decimal? MRU { get; set; }
        public int MRUValuePlural { get; set; }

        public decimal? MRUValue { get; set; }

        public decimal? SubMatch { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates empty Members and Scores; Seed and the decimal values stay null.
        /// </summary>
        public TournamentSideView()
        {
            this.Members = new List<PlayerInput>();
            this.Scores = new List<decimal?>();
        }
        #endregion
    }


    /// <summary>
    /// TournamentView class
    /// </summary>
    public class TournamentView
    {


        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Ture if its a knockout event and a third fourth playoff is supported
        /// </summary>
		public bool SupportThirdFourthPlacePlayoff { get; set; }

        public  TeamType TeamType { get; set; } 
        /// <summary>
        /// Number of most recently used members in a team
        /// </summary>
        public int NumberOfMRU { get; set; }

        /// <summary>
        /// True if knockout and match is to be converted to 5 alive deciders.
        /// </summary>
		public bool? HasChampionshipTiebreak { get; set; }

        public  ActivityState TournamentState { get; set; }

        public DateTime? StartDate { get; set; }
        public List<TournamentRoundView> Rounds { get; set; }

        /// <summary>
        /// Its a winner 
        /// </summary>
        public List<PlayerInput> Winner { get; set; }
		public int? Seed { get; set; }

        public List<string> Groups { get; set; }

        /// <summary>
        /// DivNo is a string while SeasonNo is an int.
        /// </summary>
        public string DivNo { get; set; }

        public string LeagueId { get; set; }

        public int SeasonNo { get; set; }

        /// <summary>
        /// Creates Rounds, Winner and Groups; StartDate, Seed and HasChampionshipTiebreak stay
        /// null, and SeasonNo is 0.
        /// </summary>
        public TournamentView()
        {
            this.Rounds = new List<TournamentRoundView>();
            this.Winner = new List<PlayerInput>();

            this.Groups = new List<string>();
        }
    }

    /// <summary>
    /// TournamentListItem class
    /// </summary>
    public class TournamentListItem
    {


        #region Properties


		/// <summary>
		/// Summary row for listing tournaments, lighter than TournamentView: TeamType is a string,
		/// Winner holds MemberView rather than PlayerInput, and Rounds hold TournamentRound rather
		/// than TournamentRoundView.
		/// </summary>
		public string Id { get; set; }
        public string Name { get; set; }

		public bool CurrentMemberIsParticipant { get; set; }

        public string TeamType { get; set; }

        public IList<MemberView> Winner { get; set; }

        public ActivityState TournamentState { get; set; }

        public DateTime? StartDate { get; set; }

        public string JoinUpUrl { get; set; }

        /// <summary>
        /// CanSignUp and ParticipantCount are plain values set by whoever builds the item; nothing
        /// here derives one from the other.
        /// </summary>
        public bool CanSignUp { get; set; }

        public int ParticipantCount { get; set; }

		public IList<TournamentRound> Rounds { get; set; }

        public string GroupPlayId { get; set; }

        /// <summary>
        /// For users and captains false but for group admins true
        /// On group page if can open 
        /// </summary>
        public bool CanOpenItem { get; set; }

        /// <summary>
        /// True if is favorite
        /// </summary>
        public bool IsFavorite { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates empty Winner and Rounds; the flags default to false.
        /// </summary>
        public TournamentListItem()
        {
            Winner = new List<MemberView>();
            Rounds = new List<TournamentRound>();
        }
        #endregion
    }

    /// <summary>
    /// Round shape used by TournamentListItem, holding Match objects rather than
    /// TournamentMatchView.
    /// </summary>
    public class TournamentRound
    {
        #region Properties
        public DateTime? PlayBy { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }

        public System.Collections.Generic.IList<Match> Matches { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Example: new TournamentRound(1, "Final", null) gives Number 1, Name "Final", no PlayBy
        /// date and an empty Matches list.
        /// </summary>
        public TournamentRound(int number, string name, DateTime? playbyDate)
        {
            Number = number;
            Name = name;
            PlayBy = playbyDate;
            Matches = new List<Match>();
        }
        /// <summary>
        /// Leaves Number at 0 and Name and PlayBy null, but still creates Matches so it is never
        /// null after construction.
        /// </summary>
        public TournamentRound()
        {
            Matches = new List<Match>();
        }
        #endregion
    }

    // This class is used to underneath chart on client side
    public class TrackerActivityDetail
    {
        /// <summary>
        /// Date is a non-nullable DateTime, so an unset point reads as DateTime.MinValue; Value and
        /// TimeValue are separate doubles for the same date.
        /// </summary>
        public double Value { get; set; }

        public DateTime Date { get; set; }

        public double TimeValue { get; set; }

    }
}
