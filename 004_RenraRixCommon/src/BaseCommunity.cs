/*
 * Holds the request and response shapes for community operations. BaseCommunityInput carries
 * request parameters with paging defaults, BaseCommunityInputObj nests one such input a level
 * down, and BaseCommunityView carries a community's feature flags, settings and per-user role
 * flags back out. The one piece of logic is the RavenId getter on BaseCommunityView, which builds
 * a value from Id when none was set explicitly. ThemeConfiguration groups the colour and image
 * settings a view refers to through its Theme property.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common.Helpers;

namespace RenraRix.Common
{
    public class BaseCommunityInput
    {
        /// <summary>
        /// Errors starts as an empty list so messages can be added without a null check, and a
        /// fresh input names page 1 at 100 items per page. Members not set here keep the language
        /// defaults: strings null, bools false, nullable coordinates null.
        /// </summary>
        public BaseCommunityInput()
        {
            Errors = new List<string>();
            PageNumber = 1;
            PageSize = 100;
        }

        public string Id { get; set; }

        public string RavenId { get; set; }
        public string CommunityId { get; set; }
        public string UserId { get; set; }
        public string Slug { get; set; }
        public string InnerId { get; set; }
        public string InnerName { get; set; }
        public string ViewTab { get; set; }
        /// <summary>
        /// Defaults to 1 through the constructor, so a caller that never sets it sends 1 rather
        /// than 0.
        /// </summary>
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public string Username { get; set; }

        public string Message { get; set; }

        public List<string> Errors { get; set; }

        public string MemberId { get; set; }
        public string NameFilter { get; set; }

        // Leaderboard Input
        public string LdbTemplate { get; set; }
        public ActivityType ActivityType { get; set; }

        public string AppName { get; set; }

        public string MatchId { get; set; }
        public bool IsApplyPagination { get; set; }
        public bool IsFromApp { get; set; }
        public string SearchTerm { get; set; }
        public string AppCurrentLocation { get; set; }
        public string FilterNetworkId { get; set; }
        public bool IsFromAddMember { get; set; }
        public bool IsFromReport { get; set; }

        public string GroupId { get; set; }
        public string NetworkCode { get; set; }
        public GpType GPTypeFilter { get; set; }

        /// <summary>
        /// Nullable, so a missing coordinate is told apart from 0, which is a real latitude or
        /// longitude.
        /// </summary>
        public double? Lat { get; set; }
        public double? Lng { get; set; }
    }

    /// <summary>
    /// Adds one level of nesting around a single input; the property has no initializer and is null
    /// until assigned.
    /// </summary>
    public class BaseCommunityInputObj
    {
        public BaseCommunityInput BaseCommunityInput { get; set; }
    }

    public class BaseCommunityView
    {
        /// <summary>
        /// Backing value for RavenId; while it is null the getter falls back to a value derived
        /// from Id.
        /// </summary>
        private string _ravenId { get; set; }

        public string RavenId
        {
            get
            {
                // An explicitly set value wins, but only when it passes IsNotNullAndEmpty; setting
                // a value that fails that check behaves the same as never setting it.
                if (_ravenId.IsNotNullAndEmpty<char>() == true)
                {
                    return _ravenId;
                }
                // Otherwise the result is built from Id and the collection name CommunityDocuments
                // through Util.AddCollectionName. It is computed on every read rather than stored,
                // so it follows later changes to Id.
                if (_id.IsNotNullAndEmpty<char>() == true)
                {
                    return Util.AddCollectionName(_id, "CommunityDocuments");
                }
                // With neither value usable the getter returns an empty string, never null, so
                // callers should test for emptiness rather than null.
                return string.Empty;
            }
            set
            {
                _ravenId = value;
            }
        }

        /// <summary>
        /// Backs Id and is read directly by the RavenId getter.
        /// </summary>
        private string _id { get; set; }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Independent role flags; nothing in this class keeps them consistent, so a view can
        /// report, for example, both IsUserMember and IsUserRequester as true.
        /// </summary>
        public bool IsUserMember { get; set; }
        public bool IsUserRequester { get; set; }

        public bool IsUserAdministrator { get; set; }

        public bool IsUserOrganiser { get; set; }

        public bool IsUserNetworkAdmin { get; set; }


        public bool IsPrivate { get; set; }

        public bool IsPayAdministrator { get; set; }

        public string Type { get; set; }

        public bool AllowRequests { get; set; }

        public string RequestReceiver { get; set; }

        public bool EnableTeamLeagues { get; set; }

        /// <summary>
        /// The Disable flags and the Has flags further down are stored separately, and this class
        /// derives neither from the other, so code that sets one must set its counterpart itself.
        /// </summary>
        public bool DisableTournaments { get; set; }
        public bool DisablePlayerLeagues { get; set; }
        public bool DisableJustPlays { get; set; }
        public bool DisableLadders { get; set; }
        public bool DisableTeamManagers { get; set; }
        public bool DisableGroupPlayManagers { get; set; }
        public bool DisablePlaybookings { get; set; }
        public bool DisableTeamLeagues { get; set; }
        public bool DisableSharedActivities { get; set; }
        public bool DisableDiary { get; set; }
        public bool DisableTeams { get; set; }

        public bool DisableLeaderboards { get; set; }
        public bool DisableArrivalRegisters { get; set; }

        public string QuickPlayString { get; set; }
        public string GroupPlayString { get; set; }

        public bool HasLeagues { get; set; }
        public bool HasTournaments { get; set; }
        public bool HasLadders { get; set; }
        public bool HasGroupPlay { get; set; }
        public bool HasVolunteering { get; set; }
        public bool HasQualification { get; set; }
        public bool HasTeamManager { get; set; }
        public bool HasQuickPlay { get; set; }
        public bool HasBookings { get; set; }
        public bool HasTeamLeagues { get; set; }
        public bool HasTeams { get; set; }
        public bool HasLeaderboards { get; set; }
        public bool HasArrivalRegisters { get; set; }
        public bool HasPointsTables { get; set; }

        public bool DisablePointsTables { get; set; }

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
        public string CommunityCode { get; set; }

        public string DefaultLocation { get; set; }

        public bool DisablePrivateMessaging { get; set; }

        /// <summary>
        /// Nullable, as are HideMemberNames, LockFixtureDates and DisableCaptainResultEntry, so
        /// null is a third state distinct from false that readers must handle.
        /// </summary>
        public bool? HidePersonalDetails { get; set; }

        public bool? HideMemberNames { get; set; }

        public bool DisableProgressPath { get; set; }

        public bool HasProgressPath { get; set; }
        /// <summary>
        /// Theme, SportConfig, MerchantList, Qualifications and VolunteeringTypes are not created
        /// by the constructor and stay null until assigned.
        /// </summary>
        public ThemeConfiguration Theme { get; set; }
        public bool IsCMCommunity { get; set; }

        public bool IsValidUserData { get; set; }

        public List<SelectListItem> MerchantList { get; set; }

        public bool? LockFixtureDates { get; set; }

        public bool IsMerchant { get; set; }
        public bool HasUpgradedFeature { get; set; }

        public bool CanCreate { get; set; }

        public List<string> FreeInstanceIds { get; set; }
        public CommunitySettings Settings { get; set; }
        public SportConfigurationDocument SportConfig { get; set; }

        public string ActivityId { get; set; }

        public string ActivityName { get; set; }

        public string InlineManualUser { get; set; }

        public bool IsUserFollower { get; set; }
        public bool DisableFixtures { get; set; }
        public bool? DisableCaptainResultEntry { get; set; }

        public string Username { get; set; }

        public bool HasFixtures { get; set; }

        public string PrimaryContact { get; set; }

        public double MemberBalance { get; set; }

        public bool Personalisation { get; set; }

        public bool EnablePersonalisation { get; set; }

        public bool IsKeepOldPosts { get; set; }


        public bool AllowAnyonePostNews { get; set; }


        public string TeamSheetDeadline { get; set; }
        public string CommunityType { get; set; }
        public string Country { get; set; }
        public bool IsPremiumFeatureEnabled { get; set; }
        public List<Qualification> Qualifications { get; set; }
        public List<VolunteeringType> VolunteeringTypes { get; set; }
        public bool IsNetworkAdmin { get; set; }
        public string MemberId { get; set; }
        public string PrimaryContactId { get; set; }
        public MerchantSetupPermissions WhoCanRecivePayments { get; set; }
        public ActivityType ActivityType { get; set; }
        public bool IsFavouriteCommunity { get; set; }
        public bool IsFavourite { get; set; }
        /// <summary>
        /// Only Errors, Settings and FreeInstanceIds are created here, so those three can be used
        /// at once; the other list and object members start null.
        /// </summary>
        public BaseCommunityView()
        {
            Errors = new List<string>();
            Settings = new CommunitySettings();
            FreeInstanceIds = new List<string>();
        }
    }

    /// <summary>
    /// Has no constructor, so every colour and attachment member is null until assigned, and
    /// readers must handle a theme with only some entries set.
    /// </summary>
    public class ThemeConfiguration
    {
        public ColorConfiguration BannerColor { get; set; }
        public ColorConfiguration TournamentsColor { get; set; }
        public ColorConfiguration LeaguesColor { get; set; }
        public ColorConfiguration LaddersColor { get; set; }
        public ColorConfiguration TeamManagersColor { get; set; }
        public ColorConfiguration GroupPlayManagersColor { get; set; }
        public ColorConfiguration VolunteeringColor { get; set; }
        public ColorConfiguration QualificationColor { get; set; }
        public ColorConfiguration ArrangementsColor { get; set; }
        public ColorConfiguration PlaybookingsColor { get; set; }
        public ColorConfiguration TeamLeaguesColor { get; set; }
        public ColorConfiguration SharedActiviesColor { get; set; }
        public ColorConfiguration PaymentColor { get; set; }
        public ColorConfiguration MerchantColor { get; set; }
        public ColorConfiguration DiaryColor { get; set; }
        public ColorConfiguration NewsColor { get; set; }
        public ColorConfiguration AdminButtonColor { get; set; }
        public ColorConfiguration MobileAdminButtonColor { get; set; }
        public RenraRixAttachment AvtarImage { get; set; }
        public RenraRixAttachment BannerImage { get; set; }
        public ColorConfiguration MemberColor { get; set; }
        public ColorConfiguration GroupColor { get; set; }
        public ColorConfiguration TeamColor { get; set; }
        public ColorConfiguration ProgressPathColor { get; set; }
        public ColorConfiguration DateSetColor { get; set; }
        public ColorConfiguration OpenActiveDetailButtonColor { get; set; }
        public ColorConfiguration OpenActiveBookButtonColor { get; set; }
        public ColorConfiguration LeaderboardColor { get; set; }
        public ColorConfiguration ArrivalRegisterColor { get; set; }
        public ColorConfiguration PointsTableColor { get; set; }
        public ColorConfiguration MembershipColor { get; set; }
        public ColorConfiguration EventColor { get; set; }
        public ColorConfiguration RewardsColor { get; set; }
        public ColorConfiguration TileLabelColor { get; set; }
        public RenraRixAttachment CoverImage { get; set; }
        public RenraRixAttachment TileBackgroundImage { get; set; }
    }
}
