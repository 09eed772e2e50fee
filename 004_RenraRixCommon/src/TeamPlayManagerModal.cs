/*
 * Data models for a team-selection manager: creating, editing, listing and deleting managers,
 * scheduling matches, showing per-date player availability and posting chat comments.
 * TeamPlayManagerUtitlity.IsValidTeamPlayManager holds the only logic. It checks a
 * CreateTeamManager's required strings in a fixed order and returns the first error message, or
 * "Success". Classes such as CreateTeamManagerObj, DeleteTeamMatchObj and
 * EditTeamManagerViewResult hold one nested model under a single property. Some constructors
 * create their lists up front, while other list members stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// Groups is a single string here, while CreateTeamManager.Groups is a List&lt;string&gt;;
    /// nothing here converts between them.
    /// </summary>
    public class TeamManagerModel
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public string Groups { get; set; }
    }

    /// <summary>
    /// The constructor creates an empty Members list. Id (an int) and teamId (a string) are
    /// separate properties with no link kept between them.
    /// </summary>
    public class TeamModel
    {
        public TeamModel()
        {
            this.Members = new List<MemberView>();
        }
        public string CommunityId { get; set; }
        public string CommunityName { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public bool IsCaptain { get; set; }
        public string teamId { get; set; }
        public IList<MemberView> Members { get; set; }
    }

    /// <summary>
    /// Request model for creating a team manager. The reminder counts are non-nullable ints, so an
    /// unset value reads as 0, unlike the int? fields on CreateTeamManagerInput. Groups is not
    /// created and stays null until assigned.
    /// </summary>
    public class CreateTeamManager
    {
        public string Id { get; set; }
        public string CurrentUser { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public List<string> Groups { get; set; }
        public int AvailabilityReminder { get; set; }
        public int MatchReminder { get; set; }
        public string CommunityId { get; set; }
        public string SelectedAvailabilityReminderType { get; set; }
        public string SelectedMatchReminderType { get; set; }
        public string Organiser { get; set; }
        public string CreateGroupName { get; set; }
        public string CreateGroupDescription { get; set; }
        public bool CreateGroupAdminOnly { get; set; }
        public bool CreateGroupNewsContribute { get; set; }
        public bool EnableJoin { get; set; }
        public string Team { get; set; }
        public bool HideDescriptionForTM { get; set; }
        public string DefaultHomeLocation { get; set; }
    }
    /// <summary>
    /// Wraps one CreateTeamManager under the property name TeamPlayManager; it is null until set.
    /// </summary>
    public class CreateTeamManagerObj
    {
        public CreateTeamManager TeamPlayManager { get; set; }
    }

    public class TeamPlayManagerUtitlity
    {
        /// <summary>
        /// Checks CommunityId, CurrentUser, Name, SelectedAvailabilityReminderType and
        /// SelectedMatchReminderType in that order. It returns the message for the first one that
        /// is null or empty. For example, an input with an empty Name and no reminder types returns
        /// only "Please insert team play name". A whitespace-only value passes, because
        /// IsNullOrEmpty does not trim. A null CTPM throws NullReferenceException on the first
        /// property read.
        /// </summary>
        public static string IsValidTeamPlayManager(CreateTeamManager CTPM)
        {
            if (string.IsNullOrEmpty(CTPM.CommunityId))
            {
                return "Community are not found.";
            }
            if (string.IsNullOrEmpty(CTPM.CurrentUser))
            {
                return "User are not found.";
            }
            if (string.IsNullOrEmpty(CTPM.Name))
            {
                return "Please insert team play name";
            }
            // The reminder types are only checked for presence, not against any list of allowed
            // values, and the reminder counts are not checked at all.
            if (string.IsNullOrEmpty(CTPM.SelectedAvailabilityReminderType))
            {
                return "Please select available reminder type";
            }
            if (string.IsNullOrEmpty(CTPM.SelectedMatchReminderType))
            {
                return "Please select play reminder type";
            }
            // Callers must compare the result with this exact string, because every failure also
            // returns a non-null message.
            return "Success";
        }
    }
    /// <summary>
    /// Form model for creating a manager. The constructor creates Input, Errors, Teams,
    /// ReminderTypes and Groups, so a freshly built view can be rendered without null checks.
    /// </summary>
    public class CreateTeamManagerView : BaseCommunityView
    {
        public CreateTeamManagerView()
        {
            Input = new CreateTeamManagerInput();
            Errors = new List<string>();
            this.Teams = new List<string>();
            ReminderTypes = new List<SelectListItem>();
            Groups = new List<CommunityGroup>();
        }

        public List<CommunityGroup> Groups { get; set; }

        public List<SelectListItem> ReminderTypes { get; set; }

        public List<string> Teams { get; set; }

        public CreateTeamManagerInput Input { get; set; }

        public bool HideDescriptionForTM { get; set; }
    }

    /// <summary>
    /// Wraps one CreateTeamManagerView; it is null until assigned.
    /// </summary>
    public class CreateTeamManagerModel
    {
        public CreateTeamManagerView TeamManagerData { get; set; }
    }
    /// <summary>
    /// Form input for creating a manager. The reminder counts are int?, so an absent value stays
    /// null rather than 0. SelectedGroups is not created and is null until bound.
    /// </summary>
    public class CreateTeamManagerInput : BaseCommunityInput
    {
        public string CommunityId { get; set; }

        public string CommunitySlug { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsActive { get; set; }

        public List<string> SelectedGroups { get; set; }

        /// <summary>
        /// Holds a number here while SelectedAvailabilityReminderType holds its unit or type as a
        /// separate string; both are needed to describe one reminder.
        /// </summary>
        public int? AvailabilityReminder { get; set; }

        public string SelectedAvailabilityReminderType { get; set; }

        public int? MatchReminder { get; set; }

        public string SelectedMatchReminderType { get; set; }

        public string CreateGroupName { get; set; }

        public string CreateGroupDescription { get; set; }

        public bool CreateGroupAdminOnly { get; set; }

        public bool CreateGroupNewsContribute { get; set; }
    }

    /// <summary>
    /// Identifies one match to delete, using string ids plus the acting user's name. The empty
    /// constructor leaves all four values null.
    /// </summary>
    public class DeleteTeamMatchInput
    {
        public DeleteTeamMatchInput()
        { }

        public string UserName { get; set; }
        public string RavenId { get; set; }
        public string MatchId { get; set; }
        public string TeamManagerId { get; set; }
    }
    /// <summary>
    /// Wraps one DeleteTeamMatchInput; it is null until assigned.
    /// </summary>
    public class DeleteTeamMatchObj
    {
        public DeleteTeamMatchInput DeleteTeamMatchInput { get; set; }
    }



    /// <summary>
    /// Identifies one manager to delete by id and name, with the acting user. All values start
    /// null.
    /// </summary>
    public class DeleteTeamPlayManagerInput
    {
        public DeleteTeamPlayManagerInput()
        { }

        public string UserName { get; set; }
        public string TeamManagerId { get; set; }
        public string Name { get; set; }
        public string RavenId { get; set; }
    }

    /// <summary>
    /// Wraps one DeleteTeamPlayManagerInput; it is null until assigned.
    /// </summary>
    public class DeleteTeamPlayManagerObj
    {
        public DeleteTeamPlayManagerInput DeleteTeamPlayManagerInput { get; set; }
    }

    /// <summary>
    /// Availability screen for one manager and date. With no constructor, every list here stays
    /// null until assigned, and SelectedDate defaults to DateTime.MinValue. Each player status has
    /// a KeyValueClass list and a parallel PlayerListWithDates list, and nothing here keeps the two
    /// in agreement.
    /// </summary>
    public class DisplayTeamManagerView : BaseCommunityView
    {
        public string TeamManagerId { get; set; }

        public string TeamManagerName { get; set; }

        /// <summary>
        /// MatchDates is a single string, not a list, so any separate dates must be packed into it
        /// and read back out by the code that uses it.
        /// </summary>
        public string MatchDates { get; set; }

        public DateTime SelectedDate { get; set; }

        public List<string> SelectedGroups { get; set; }

        public List<KeyValueClass> AvailablePlayers { get; set; }
        public List<KeyValueClass> NotAvailablePlayers { get; set; }

        public List<KeyValueClass> SelectedPlayers { get; set; }
        public List<KeyValueClass> TeamMembers { get; set; }
        public List<KeyValueClass> ReservedPlayers { get; set; }

        public List<PlayerListWithDates> SelectedPlayersDates { get; set; }

        public List<PlayerListWithDates> AvailablePlayersDates { get; set; }
        public List<PlayerListWithDates> NotAvailablePlayersDates { get; set; }

        public List<PlayerListWithDates> ReservedPlayersDates { get; set; }

        public TeamMatchInput MatchInput { get; set; }

        public bool HasMatch { get; set; }

        public string LoggedOnUserId { get; set; }

        public string Postcode { get; set; }
    }

    /// <summary>
    /// Edit form input. Unlike the create input it carries TeamManagerId, Organiser and EnableJoin.
    /// SelectedGroups stays null until bound.
    /// </summary>
    public class EditTeamManagerInput : BaseCommunityInput
    {
        public string TeamManagerId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Organiser { get; set; }

        public bool IsActive { get; set; }

        public List<string> SelectedGroups { get; set; }

        public int? AvailabilityReminder { get; set; }

        public string SelectedAvailabilityReminderType { get; set; }

        public int? MatchReminder { get; set; }

        public string SelectedMatchReminderType { get; set; }

        public bool EnableJoin { get; set; }
    }
    /// <summary>
    /// The constructor creates Input, Errors and MerchantList. ReminderTypes and CommunityGroups
    /// are not created and stay null until assigned.
    /// </summary>
    public class EditTeamManagerView : BaseCommunityView
    {
        public EditTeamManagerView()
        {
            Input = new EditTeamManagerInput();
            Errors = new List<string>();
            MerchantList = new List<SelectListItem>();
        }
        public List<SelectListItem> ReminderTypes { get; set; }

        public EditTeamManagerInput Input { get; set; }

        /// <summary>
        /// DisplayDate and TeamPlayDates are strings; any date parsing happens in the code that
        /// fills or reads them.
        /// </summary>
        public string DisplayDate { get; set; }

        public string TeamPlayDates { get; set; }

        public IList<CommunityGroup> CommunityGroups { get; set; }

        public string AddParticipantUrl { get; set; }

        public bool HideDescriptionForTM { get; set; }

        public string MerchantId { get; set; } 

        public bool CanEdit { get; set; }

    }
    /// <summary>
    /// Wraps one EditTeamManagerView under the property EditTeamPlayManagerDetail; it is null until
    /// set.
    /// </summary>
    public class EditTeamManagerViewResult
    {
        public EditTeamManagerView EditTeamPlayManagerDetail { get; set; }
    }

    /// <summary>
    /// Holds two string results alongside one typed GetTeamPlayDetailsForDateResult. Which of these
    /// is filled depends on the caller.
    /// </summary>
    public class TeamDetailsResult
    {
        public string GetTeamPlayDetailsForDateResult { get; set; }
        public GetTeamPlayDetailsForDateResult t { get; set; }
        public string GetTeamPlayDetailsForDate_V1Result { get; set; }
    }
    public class DisabledAvailablePlayer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Details of one date's team play. The constructor creates TodaysTimeIds and the eight
    /// MemberWithProfilePic lists, while allmembers, allMembersWithState and chatPosts stay null.
    /// MaxPlayers (int) and MaxPlayer/MinPlayer (strings) are independent values.
    /// </summary>
    public class GetTeamPlayDetailsForDateResult
    {
        /// <summary>
        /// TodaysTimeIds is a public field rather than a property, unlike every other member of
        /// this class.
        /// </summary>
        public List<TimeIdPair> TodaysTimeIds;
        public string Id { get; set; }
        public string AwayLocation { get; set; }
        public string MatchDescription { get; set; }
        public int MaxPlayers { get; set; }
        public string MatchDate { get; set; }
        public bool IsAway { get; set; }
        public string Against { get; set; }
        public string Postcode { get; set; }
        public List<Member> allmembers { get; set; }
        public List<Member> allMembersWithState { get; set; }
        public string teamPlayId { get; set; }
        public List<ChatItem> chatPosts { get; set; }
        public bool IsImported { get; set; }
        public bool IsLeaderBoardMatch { get; set; }
        public bool HasGuaranteed { get; set; }
        public int MaxGuaranteed { get; set; }
        public int MaxNonGuaranteed { get; set; }
        public List<MemberWithProfilePic> MembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> notAvailableMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> nonGuaranteedMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> selectedMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> reservedMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> availableMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> guaranteedMembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> disabledAvailableMembersWithProfilePic { get; set; }
        public string TeamSheetDeadLine { get; set; }
        public string MaxPlayer { get; set; }
        public string MinPlayer { get; set; }
        public string TeamManagerName { get; set; }
        public bool CanEdit { get; set; }
        public GetTeamPlayDetailsForDateResult()
        {
            this.TodaysTimeIds = new List<TimeIdPair>();
            MembersWithProfilePic = new List<MemberWithProfilePic>();
            notAvailableMembersWithProfilePic = new List<MemberWithProfilePic>();
            nonGuaranteedMembersWithProfilePic = new List<MemberWithProfilePic>();
            selectedMembersWithProfilePic = new List<MemberWithProfilePic>();
            reservedMembersWithProfilePic = new List<MemberWithProfilePic>();
            availableMembersWithProfilePic = new List<MemberWithProfilePic>();
            guaranteedMembersWithProfilePic = new List<MemberWithProfilePic>();
            disabledAvailableMembersWithProfilePic = new List<MemberWithProfilePic>();
        }
    }
    /// <summary>
    /// Pairs a time string with a match id, as one entry of TodaysTimeIds.
    /// </summary>
    public class TimeIdPair
    {
        public string Time { get; set; }
        public string MatchId { get; set; }
    }

    /// <summary>
    /// The constructor creates an empty TeamManagers list; CurrentMember stays null until assigned.
    /// </summary>
    public class ListMyTeamManagersView : BaseCommunityView
    {
        public MemberView CurrentMember { get; set; }
        public string UserId { get; set; }
        public List<DisplayTeamManagerView> TeamManagers { get; set; }
        public ListMyTeamManagersView()
        {
            this.TeamManagers = new List<DisplayTeamManagerView>();
        }
    }
    /// <summary>
    /// Carries a result as one string, with no typed form here.
    /// </summary>
    public class GetMyTeamPlayManagersResultModel
    {
        public string GetMyTeamPlayManagersResult { get; set; }
    }

    /// <summary>
    /// Does not derive from BaseCommunityView, so it declares its own Errors, Message and tab
    /// fields. The constructor creates only Errors, leaving TeamManagers null until assigned.
    /// </summary>
    public class ListTeamManagersView
    {
        public List<TeamManagerListViewmodel> TeamManagers { get; set; }

        public bool IsUserMember { get; set; }

        public bool IsUserRequester { get; set; }

        public bool IsUserAdministrator { get; set; }

        public bool IsPrivate { get; set; }

        public bool AllowRequests { get; set; }

        public string RequestReceiver { get; set; }

        public bool EnableTeamLeagues { get; set; }

        public string Id { get; set; }

        public string ViewTab { get; set; }

        public string Slug { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string County { get; set; }

        public string Sport { get; set; }

        public List<string> Errors { get; set; }
        public string Message { get; set; }
        public string ActiveTab { get; set; }
        public string ActiveSubNav { get; set; }
        public string RavenId { get; set; }

        public ListTeamManagersView()
        {
            this.Errors = new List<string>();
        }
    }

    /// <summary>
    /// One row in a list of managers; Groups is a single display string, not a list.
    /// </summary>
    public class TeamManagerListViewmodel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Groups { get; set; }
        public string JoinUpUrl { get; set; }
    }

    /// <summary>
    /// Wraps one ListTeamManagersView; it is null until assigned.
    /// </summary>
    public class GetTeamPlayManagers
    {
        public ListTeamManagersView GetTeamPlayManagersResult
        {
            get; set;
        }
    }
    /// <summary>
    /// Input for a team match. MatchDate and MatchTime are nullable and separate from the string
    /// forms MatchDateForMobile and MatchTimeForMobile, and nothing here keeps the two forms
    /// consistent.
    /// </summary>
    public class TeamMatchInput : BaseCommunityInput
    {
        public string TeamManagerId { get; set; }

        public string MatchId { get; set; }

        public string Captain { get; set; }

        public string Against { get; set; }

        public DateTime? MatchDate { get; set; }

        public TimeSpan? MatchTime { get; set; }

        public bool IsAway { get; set; }

        public string MatchDescription { get; set; }

        public string AwayLocation { get; set; }

        public int MaxPlayers { get; set; }

        public string Postcode { get; set; }

        public bool IsImported { get; set; }

        public bool IsLeaderBoardMatch { get; set; }

        /// <summary>
        /// The guaranteed and non-guaranteed player counts are ints defaulting to 0 and are not
        /// checked against MaxPlayers.
        /// </summary>
        public int NumberOfGurateedPlayers { get; set; }

        public int NumberOfNonGurateedPlayers { get; set; }

        public bool LeaderboardHasGuaranteed { get; set; }

        public string MatchDateForMobile { get; set; }
        public string MatchTimeForMobile { get; set; }
    }
    /// <summary>
    /// Chat comment input. The constructor creates an empty NameList; SelectedDate is a string left
    /// for the caller to parse.
    /// </summary>
    public class TeamPlayChatCommentInputModel
    {
        public TeamPlayChatCommentInputModel()
        {
            this.NameList = new List<string>();
        }
        public string UserName { get; set; }
        public string SelectedDate { get; set; }
        public string MatchId { get; set; }
        public string Body { get; set; }
        public string CommunityName { get; set; }
        public string TeamPlayManagerId { get; set; }
        public string ChatId { get; set; }
        public string TeamPlayManagerName { get; set; }

        public string RavenId { get; set; }

        public List<string> NameList { get; set; }
    }
    /// <summary>
    /// Wraps one TeamPlayChatCommentInputModel; it is null until assigned.
    /// </summary>
    public class TeamPlayChatCommentInputModelObject
    {
        public TeamPlayChatCommentInputModel TeamPlayCommentPostDetail { get; set; }
    }

    /// <summary>
    /// Chat post input. NameList is an IEnumerable&lt;string&gt; that is not created here, so it is
    /// null until assigned. The manager id is named TeamManagerId here, where the comment model
    /// uses TeamPlayManagerId.
    /// </summary>
    public class TeamPlayChatPostInputModel
    {
        public string MatchId { get; set; }

        public string Body { get; set; }

        public IEnumerable<string> NameList { get; set; }

        public string TeamPlayManagerName { get; set; }

        public string CommunityName { get; set; }

        public string SelectedDate { get; set; }

        public string TeamManagerId { get; set; }

        public string ListName { get; set; }

        public string UserName { get; set; }

        public string RavenId { get; set; }
    }
}
