/*
 * Holds the app's fixed settings and the plain data shapes it exchanges with its web services and
 * address lookups. ServiceHelper exposes static names, keys and URLs. Its service URLs are built
 * by concatenation from ServerUrl when the type is first initialised, so they keep those values
 * even if ServerUrl is reassigned later. The other classes are property bags with no behaviour
 * beyond constructors that pre-create lists and BaseView's Id accessor. The *Obj classes wrap one
 * input or result under a single named property, and several geocoding types are declared twice,
 * once nested and once at namespace level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models;
using Xamarin.Forms;

namespace RenraRix.Common
{
	/// <summary>
	/// Every member is static or const, so callers read these settings without creating an
	/// instance.
	/// </summary>
	public class ServiceHelper
	{
		/// <summary>
		/// Being const, this false is copied into each compiled caller, so changing it means
		/// rebuilding the code that reads it, unlike the static fields below.
		/// </summary>
		public const bool NewDataServer = false;

		/// <summary>
		/// Expression-bodied, so it returns true on every read and cannot be assigned.
		/// </summary>
		public static bool DynamicServiceURL => true;

		public static string AppName => "fenrivex";

		public static string AppNameForMessage => "FenriVex Intramural Sports";
        
		/// <summary>
		/// The only auto-property with a setter here; it stays null until some caller assigns it.
		/// </summary>
		public static string StripeApiKey { get; set; }

		/// <summary>
		/// Must stay declared above ServiceFolderUrl: static field initializers run in textual
		/// order, and if this were still null then, ServiceFolderUrl would come out as just
		/// "WebServices/".
		/// </summary>
		public static string ServerUrl = "https://app.synorex.com/";
        
		/// <summary>
		/// Written out in full rather than derived; its text matches ServiceUrl's starting value,
		/// but reassigning ServerUrl or ServiceUrl leaves it unchanged.
		/// </summary>
		public static string GetServiceUrlServer = "https://app.synorex.com/WebServices/RenraRixService.svc/";

		public static string StravaKey = string.Empty;

		public static string StravaSecret = string.Empty;

		public static string GarminCallBackUrl = string.Empty;

		public static string GarminKey = string.Empty;

		public static string GarminSecret = string.Empty;

		public static string FitBitKey = string.Empty;

		public static string FitBitSecret = string.Empty;

		public static string GoogleFitCallBackUrl = string.Empty;

		public static string GoogleFitKey = string.Empty;

		public static string GoogleFitSecret = string.Empty;

		public static string GoogleFitScope = string.Empty;

		/// <summary>
		/// Evaluated once during type initialisation as ServerUrl followed by "WebServices/"; later
		/// writes to ServerUrl do not reach this field or any URL built from it.
		/// </summary>
		public static string ServiceFolderUrl = ServerUrl + "WebServices/";

		/// <summary>
		/// With the default values this is ServerUrl + "WebServices/" + "RenraRixService.svc/",
		/// ready for an operation name to be appended.
		/// </summary>
		public static string ServiceUrl = ServiceFolderUrl + "RenraRixService.svc/";

		/// <summary>
		/// This and SynorexServiceUrl share the same folder prefix. Each ends with a slash so that
		/// an operation name can be appended directly.
		/// </summary>
		public static string AWServiceUrl = ServiceFolderUrl + "DorvaVikService.svc/";

		public static string SynorexServiceUrl = ServiceFolderUrl + "SynorexService.svc/";

		/// <summary>
		/// Built from ServiceFolderUrl at type initialisation, like the service URLs, and ends with
		/// a slash.
		/// </summary>
		public static string BannerUrl = ServiceFolderUrl + "Banners/";

		/// <summary>
		/// These four image names each start with a slash and end in .png; they carry no folder of
		/// their own.
		/// </summary>
		public static string BigBannerName = "/BigBanner.png";

		public static string BigAvtarName = "/BigAvtar.png";

		public static string SmallBannerName = "/SmallBanner.png";

		public static string SmallAvtarName = "/SmallAvtar.png";

		/// <summary>
		/// Banner folder of communities that have no avatar of their own.
		/// </summary>
		public static string CommunityGeneralUrl = "General";

		/// <summary>
		/// Ends with "&amp;" so further name=value query parameters can be appended directly.
		/// </summary>
		public static string WeatherUrl = "http://api.openweathermap.org/data/2.5/forecast/daily?APPID=YOUR_OPENWEATHERMAP_APP_ID&";

		/// <summary>
		/// These four strings are the header, body and two button labels of a generic error
		/// message.
		/// </summary>
		public static string ErrorMessageHeader = "Oops";

		public static string ErrorMessageDescription = "Something went wrong";

		public static string ErrorMessageOKText = "Close";

		public static string ErrorMessageSupportText = "Contact Support";

		public static string ZendeskSupportUrl = "";

		/// <summary>
		/// The menu's Help page; the menu hides its Help row while this is empty.
		/// </summary>
		public static string HelpUrl = "";
	}

	/// <summary>
	/// Eligibility limits on an Item; when a value is absent from the data, the ints default to 0
	/// and gender to null.
	/// </summary>
	public class Restrictions
	{
		public int minAge { get; set; }

		public int maxAge { get; set; }

		public string gender { get; set; }
	}

	/// <summary>
	/// One scheduled start of an Item, with its own availability and checkoutUrl besides the
	/// checkoutUrl on Item itself.
	/// </summary>
	public class Occurrence
	{
		public DateTime start { get; set; }

		public string availability { get; set; }

		public string checkoutUrl { get; set; }
	}

	/// <summary>
	/// disabilitySupport is typed as object, so its entries keep whatever runtime type the
	/// deserializer produces.
	/// </summary>
	public class Categories
	{
		public List<string> activities { get; set; }

		public List<object> disabilitySupport { get; set; }
	}

	/// <summary>
	/// Reached through Location.coordinates, alongside the lat and lng that Location also holds
	/// directly.
	/// </summary>
	public class Coordinates
	{
		public double lat { get; set; }

		public double lng { get; set; }
	}

public class Organisation
	{
		public string website { get; set; }

		public string address { get; set; }

		public string telephone { get; set; }
	}

	public class PointOfContact
	{
		public string name { get; set; }

		public string telephone { get; set; }
	}

	/// <summary>
	/// Groups the organisation's details with a named person; either part is null if absent.
	/// </summary>
	public class Contact
	{
		public Organisation organisation { get; set; }

		public PointOfContact pointOfContact { get; set; }
	}

	/// <summary>
	/// price is a string paired with priceCurrency, so callers must parse it before doing
	/// arithmetic.
	/// </summary>
	public class Offer
	{
		public string name { get; set; }

		public string type { get; set; }

		public string price { get; set; }

		public string identifier { get; set; }

		public string description { get; set; }

		public string priceCurrency { get; set; }
	}

	/// <summary>
	/// One activity listing: its schedule comes from weekdays, occurrences and durationMins,
	/// eligibility from restrictions, and booking from offers and checkoutUrl. Declared outside
	/// GetAddresswizezipcode, so location binds to the namespace-level Location.
	/// </summary>
	public class Item
	{
		public string description { get; set; }

		public List<string> tags { get; set; }

		public Restrictions restrictions { get; set; }

		public List<int> weekdays { get; set; }

		public List<Occurrence> occurrences { get; set; }

        /// <summary>
        /// A plain int, so a missing value reads as 0 minutes.
        /// </summary>
        public int durationMins { get; set; }

		public string title { get; set; }

		public Categories categories { get; set; }
        public string id { get; set; }
        public string image { get; set; }

		public string cost { get; set; }

		public Location location { get; set; }

		public Contact contact { get; set; }

		public string href { get; set; }

		public List<Offer> offers { get; set; }

		public string checkoutUrl { get; set; }
	}

	/// <summary>
	/// Gathers one member's activities across the community's features into a single view.
	/// </summary>
	public class MyActivitiesView : BaseCommunityView
	{
		public MemberView CurrentMember { get; set; }

		public List<MemberView> Members { get; set; }

		public List<JustPlayArrangement> MyJustPlays { get; set; }

		public List<TournamentListItem> CurrentTournaments { get; set; }

		public List<LadderDisplayListItem> CurrentLadders { get; set; }

		public List<DisplayTeamManagerView> CurrentTeamManager { get; set; }

		public List<DisplayGroupPlayManagerView> CurrentGroupPlayManager { get; set; }

		public List<LeagueFixturesView> CurrentLeague { get; set; }

		public List<MyActivitiesTeamleagueView> CurrentTeamLeagues { get; set; }

		public IList<TeamModel> CurrentTeams { get; set; }

		public bool ShowAdsOnMyActivities { get; set; }

		public List<MyPlaybookingsModel> Playbookings { get; set; }

		public IEnumerable<SelectListItem> Status { get; set; }

		public EditAdvertsView AdvertsInActivities { get; set; }

		public string UserId { get; set; }

		public IList<DisplayCommunityProgressPathViewModel> ProgressPaths { get; set; }

        /// <summary>
        /// Pre-creates most lists so callers can enumerate them without null checks; CurrentMember,
        /// CurrentTeams and AdvertsInActivities are not set here and start as null.
        /// </summary>
        public MyActivitiesView()
        {
            // Status is declared as IEnumerable but starts as an empty List.
            Status = new List<SelectListItem>();
            // The empty braces are an empty collection initializer, the same as a plain new list.
            Members = new List<MemberView>{};
            MyJustPlays = new List<JustPlayArrangement>();
            CurrentTournaments = new List<TournamentListItem>();
            CurrentLadders = new List<LadderDisplayListItem>();
            CurrentTeamManager = new List<DisplayTeamManagerView>();
            CurrentGroupPlayManager = new List<DisplayGroupPlayManagerView>();
            CurrentLeague = new List<LeagueFixturesView>();
            Playbookings = new List<MyPlaybookingsModel>();
            CurrentTeamLeagues = new List<MyActivitiesTeamleagueView>();
            ProgressPaths = new List<DisplayCommunityProgressPathViewModel>();
        }
	}

	/// <summary>
	/// Wraps a result delivered as one string under the property GetMyActivitiesResult.
	/// </summary>
	public class MyActivitiesStringResult
	{
		public string GetMyActivitiesResult { get; set; }
	}

	/// <summary>
	/// No constructor, so Groups is null until assigned.
	/// </summary>
	public class DisplayCommunityProgressPathViewModel
	{
		public string ProgressPathId { get; set; }

		public string Name { get; set; }

        public bool IsUserProgressPathMember { get; set; }

        public bool IsUserProgressPathStarted { get; set; }

        public string Status { get; set; }

        public List<CommunityGroup> Groups { get; set; }
	}

	/// <summary>
	/// One on/off change to an activity; ToggleInputObj wraps one of these and ToggleInputListObj
	/// wraps several.
	/// </summary>
	public class ToggleActivityInput
	{
		public string RavenId { get; set; }

		public bool toggle { get; set; }

		public string activity { get; set; }

        public string UserName { get; set; }
	}

	public class ToggleInputObj
	{
		public ToggleActivityInput ToggleInput { get; set; }
	}

	public class ToggleInputListObj
	{
		public List<ToggleActivityInput> ToggleInputList { get; set; }
	}


	/// <summary>
	/// Feature switches for the community given by Id; each of these flags also appears on
	/// CommunitySettings, which holds more.
	/// </summary>
	public class CommunityFeaturesInput
	{
		public string Id { get; set; }

		public string Username { get; set; }

		public bool EnableArrivalRegisters { get; set; }

		public bool EnableFixtures { get; set; }

		public bool EnableTournaments { get; set; }

		public bool EnableJustPlays { get; set; }

		public bool EnableLadders { get; set; }

		public bool EnableTeams { get; set; }

		public bool EnableGroupPlayManagers { get; set; }

		public bool EnablePlaybookings { get; set; }

		public bool EnablePlayerLeagues { get; set; }

		public bool EnableProgressPath { get; set; }

		public bool EnableLeaderboards { get; set; }

		public bool EnableDiary { get; set; }

		public bool EnablePointsTables { get; set; }

		public bool EnableTeamLeagues { get; set; }

		public bool EnablePayments { get; set; }
	}

	/// <summary>
	/// FeaturesInputList holds a single CommunityFeaturesInput, not a collection.
	/// </summary>
	public class CommunityFeaturesInputObj
	{
		public CommunityFeaturesInput FeaturesInputList { get; set; }
	}

	public class AdministratorModel
	{
		public string UserId { get; set; }

		public string MemberId { get; set; }

		public string Name { get; set; }

		public string Slug { get; set; }

		public string EmailAddress { get; set; }

		public bool Invite { get; set; }
	}

	/// <summary>
	/// AttachmentId and Attachment are separate properties, and nothing here keeps them consistent.
	/// </summary>
	public class Advert
	{
		public string Id { get; set; }

		public string AttachmentId { get; set; }

		public AdvertAttachment Attachment { get; set; }
	}

	/// <summary>
	/// Through this constructor and EditAdvertsViewInput's, new
	/// EditAdvertsView().Input.AttachedFiles is already an empty list.
	/// </summary>
	public class EditAdvertsView : BaseCommunityView
	{
		public EditAdvertsView()
		{
			Input = new EditAdvertsViewInput();

			Adverts = new List<Advert>();
		}

		public EditAdvertsViewInput Input { get; set; }

		public IList<Advert> Adverts { get; set; }
	}

	public class EditAdvertsViewInput : BaseCommunityInput
	{
		public EditAdvertsViewInput()
		{
			AttachedFiles = new List<FileAttachmentDisplayModel>();
		}

		public string AdvertId { get; set; }

		public string Title { get; set; }

		public string TargetUrl { get; set; }

		public List<FileAttachmentDisplayModel> AttachedFiles { get; set; }
	}

	public class FileAttachmentDisplayModel
	{
		public string Id { get; set; }

		public string FileName { get; set; }
	}

	/// <summary>
	/// Has no members of its own; it groups the nested types, which callers name as
	/// ArrivalRegisterCreate.CreateRegisterView and so on.
	/// </summary>
	public class ArrivalRegisterCreate
	{
		public class CreateRegisterView : BaseCommunityView
		{
            /// <summary>
            /// Only DateOptions is pre-created; To starts as null and the strings as null.
            /// </summary>
            public CreateRegisterView()
            {
			    DateOptions = new List<SelectListItem>();
            }

		    /// <summary>
		    /// Date is text while To is a nullable DateTime, so a missing end reads as null;
		    /// DateForMobile and ToForMobile carry separate string forms.
		    /// </summary>
		    public string Date { get; set; }

			public DateTime? To { get; set; }

			public string DateOption { get; set; }

			public List<SelectListItem> DateOptions { get; set; }
			public string DateForMobile { get; set; }
			public string ToForMobile { get; set; }
		}
		public class CreateRegisterViewObj
		{
			public CreateRegisterView CreateRegisterView { get; set; }
		}
		public class ArrivalRegisterObj
		{
			public ArrivalRegister Result { get; set; }
		}

		/// <summary>
		/// Has every field of DisplayRegisterView and adds CommunityId and Username plus its own
		/// Slug, InnerId and ActivityId, which DisplayRegisterView inherits from BaseView. Not
		/// being a BaseView, it has no Id accessor.
		/// </summary>
		public class SaveArrivalRegisterInput
		{
			public ArrivalRegister Register { get; set; }
			public string RegisterId { get; set; }
			public List<SelectListItem> ActivityList { get; set; }
			public List<SelectListItem> TeamCategories { get; set; }
			public string CategoryId { get; set; }
			public string TeamId { get; set; }
			public List<SelectListItem> Teams { get; set; }
			public bool ShowTeams { get; set; }
			public bool ShowTeamTypes { get; set; }
			public bool ShowTeamCategories { get; set; }
			/// <summary>
			/// These six counters are stored as given; nothing here derives them from the ticks
			/// inside Register.
			/// </summary>
			public int MembersTickedCount { get; set; }
			public int MembersUnticked { get; set; }
			public int CategoriesTicked { get; set; }
			public int CategoriesUnticked { get; set; }
			public int TeamsTicked { get; set; }
			public int TeamsUnTicked { get; set; }
			public string TeamCategoryStringPlural { get; set; }
			public string MemberSearch { get; set; }
			public string CommunityId { get; set; }
			public string Slug { get; set; }
			public string InnerId { get; set; }
			public string Username { get; set; }
			public string ActivityId { get; set; }
		}

		public class SaveArrivalRegisterInputObj
		{
			public SaveArrivalRegisterInput SaveArrivalRegisterInput { get; set; }
		}

		/// <summary>
		/// Inherits BaseView, so its Id passes through StripCollectionName.
		/// </summary>
		public class DisplayRegisterView : BaseView
		{
			public ArrivalRegister Register { get; set; }
			public string RegisterId { get; set; }
			public List<SelectListItem> ActivityList { get; set; }
			public List<SelectListItem> TeamCategories { get; set; }
			public string CategoryId { get; set; }
			public string TeamId { get; set; }
			public List<SelectListItem> Teams { get; set; }
			public bool ShowTeams { get; set; }
			public bool ShowTeamTypes { get; set; }
			public bool ShowTeamCategories { get; set; }
			public int MembersTickedCount { get; set; }
			public int MembersUnticked { get; set; }
			public int CategoriesTicked { get; set; }
			public int CategoriesUnticked { get; set; }
			public int TeamsTicked { get; set; }
			public int TeamsUnTicked { get; set; }
			public string TeamCategoryStringPlural { get; set; }
			public string MemberSearch { get; set; }
		}

		public class DisplayRegisterViewObj
		{
			public DisplayRegisterView Result { get; set; }
		}
	}

	public class ArrivalRegisterList
	{
		/// <summary>
		/// A fresh instance has ArrivalRegisters as an empty list, not null.
		/// </summary>
		public class ListRegisterView : BaseView
		{
			public ListRegisterView()
			{
				ArrivalRegisters = new List<ArrivalRegister>();
			}

			public List<ArrivalRegister> ArrivalRegisters { get; set; }
		}
	}

	/// <summary>
	/// Ticks are kept in two places: AllMembers is a flat member list, while TeamCategories nests
	/// categories, their teams and each level's members.
	/// </summary>
	public class ArrivalRegister
    {
        /// <summary>
        /// Both lists start empty so the register can be filled without null checks; the id, name
        /// and date fields start as null.
        /// </summary>
        public ArrivalRegister()
        {
			TeamCategories = new List<CategoryListSection>();
			AllMembers = new List<CheckboxNameIdGroup>();
		}

        public string Id { get; set; }

        public string CommunityId { get; set; }

        public string Name { get; set; }

        public string Date { get; set; }

		public DateTime? To { get; set; }

        public List<CheckboxNameIdGroup> AllMembers { get; set; }

		public List<CategoryListSection> TeamCategories { get; set; }
		public string DateForMobile { get; set; }
		public string ToForMobile { get; set; }
    }

	/// <summary>
	/// One tickable member entry, with the same shape reused in a register, a category and a team.
	/// </summary>
	public class CheckboxNameIdGroup
	{
		public bool IsTicked { get; set; }

		public string MemberId { get; set; }

		public string MemberName { get; set; }

		public bool IsHidden { get; set; }

		public bool CanEdit { get; set; }
	}

	/// <summary>
	/// A category can hold members directly in Members and indirectly through each TeamSection in
	/// Teams; both lists start empty.
	/// </summary>
	public class CategoryListSection
	{
		public CategoryListSection()
		{
			this.Teams = new List<TeamSection>();
			
			Members = new List<CheckboxNameIdGroup>();
		}

		public string Name { get; set; }

		public string CategoryId { get; set; }

		public bool IsTicked { get; set; }

		public List<TeamSection> Teams { get; set; }

		public List<CheckboxNameIdGroup> Members { get; set; }

		public bool CanEdit { get; set; }
	}

	/// <summary>
	/// One team inside a category, with its own tick, edit flag and member list.
	/// </summary>
	public class TeamSection
	{
		public TeamSection()
		{
			Members = new List<CheckboxNameIdGroup>();
		}

		public string Name { get; set; }

		public string TeamId { get; set; }

		public bool IsTicked { get; set; }

		public List<CheckboxNameIdGroup> Members { get; set; }

		public bool CanEdit { get; set; }
	}

    /// <summary>
    /// Shared base of DisplayRegisterView and ListRegisterView, among others.
    /// </summary>
    public class BaseView
    {
        /// <summary>
        /// Holds the value already passed through StripCollectionName by the setter.
        /// </summary>
        private string id;

		public string Id
        {
            // Both accessors route through StripCollectionName, so a read applies it again to a
            // value that was processed once on write.
            get { return Common.Helpers.Util.StripCollectionName(id); }
            set { id = Common.Helpers.Util.StripCollectionName(value); }
        }

        public bool IsPrivate { get; set; }

        public bool HasUpgradedFeature { get; set; }

        public bool CanCreate { get; set; }

		/// <summary>
		/// FreeInstanceIds and Errors have no initializer and are null until assigned.
		/// </summary>
		public List<string> FreeInstanceIds { get; set; }

        public string MemberId { get; set; }

		public IList<string> Errors { get; set; }

        public string Message { get; set; }

        public string ActiveTab { get; set; }

        public string ActiveSubNav { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsMember { get; set; }

        public string InnerId { get; set; }

        public string ActivityId { get; set; }

        public string ActivityName { get; set; }

        public ThemeConfiguration Theme { get; set; }

        public string Slug { get; set; }

        public string Name { get; set; }

        public bool IsUserAdministrator { get; set; }

        public bool IsUserMember { get; set; }

        public bool IsCMCommunity { get; set; }

        public bool IsNetworkAdmin { get; set; }

        public bool IsPrimaryContact { get; set; }

        /// <summary>
        /// Null until assigned, so callers must check it before reading the feature flags.
        /// </summary>
        public CommunitySettings Settings { get; set; }

        public bool IsTeamAdmin { get; set; }
    }

    // Entity holding community settings details
    public class CommunitySettings
    {
        public bool HideCommunity { get; set; }

        public bool EnableTournaments { get; set; }

        public bool EnableTeamLeagues { get; set; }

        public bool EnableJustPlays { get; set; }

        public bool EnableLadders { get; set; }

        public bool EnableTeamManagers { get; set; }

        public bool EnableTeams { get; set; }

        public bool EnableGroupPlayManagers { get; set; }

        public bool EnableVolunteeringManagers { get; set; }

        public bool EnableCourseManagers { get; set; }

        public bool EnablePlaybookings { get; set; }

        public bool EnablePlayerLeagues { get; set; }

        public bool EnableProgressPath { get; set; }

        public bool EnableLeaderboards { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from an explicit false; HidePersonalDetails below works
        /// the same way.
        /// </summary>
        public bool? EnablePrivateMessaging { get; set; }

        public bool? HidePersonalDetails { get; set; }

        public string QuickPlayString { get; set; }

        public string GroupPlayString { get; set; }

        public string TeamCategorySingleString { get; set; }

        public string TeamCategoryPluralString { get; set; }

        public string TeamCategoryContactString { get; set; }

        public bool IsPrivate { get; set; }

		public bool EnableArrivalRegisters { get; set; }

		public bool EnablePointsTables { get; set; }

		public bool EnableDiary { get; set; }

		public bool HasActivityFinder { get; set; }

		public bool EnableFixtures { get; set; }

		public bool EnableReporting { get; set; }

		public bool EnableFollow { get; set; }

		public bool EnablePayments { get; set; }
		
		/// <summary>
		/// EnablePayments and DisablePayments are independent bools; neither is derived from the
		/// other here.
		/// </summary>
		public bool DisablePayments { get; set; }

		public bool EnableQualification { get; set; }

		public bool EnableMembership { get; set; }

		public bool EnableVolunteering { get; set; }
		
        public bool EnableEvents { get; set; }

        public string LicenseCardsString { get; set; }

        public bool EnableRewardsFeature { get; set; }

        public FixturePermissionRoles WhoCanEnterResults { get; set; }

        public FixturePermissionRoles WhoCanChangeFixtureDates { get; set; }

        public string TeamCaptainSingleString { get; set; }

        public string TeamCaptainPluralString { get; set; }

        public string TournamentTitleString { get; set; }

        public string LeagueTitleString { get; set; }

        public string HelpguidTitleString { get; set; }

        public string TeamTitleString { get; set; }

        public string FixtureTitleString { get; set; }

        public string TournamentFinalRoundString { get; set; }

        public string NewsFeedTitleString { get; set; }

        public string LeaderboardTitleString { get; set; }

        public string TeamSupportTitleString { get; set; }

        public string TeamTypeSingleString { get; set; }

		public TeamNamingType TeamNamingType { get; set; }
	}

    /// <summary>
    /// Wraps the nested ArrivalRegisterList.ListRegisterView under Result, as ArrivalRegisterObj
    /// and DisplayRegisterViewObj do for theirs.
    /// </summary>
    public class ArrivalRegisterListObj
    {
        public ArrivalRegisterList.ListRegisterView Result { get; set; }
    }

	/// <summary>
	/// status is kept as text, so callers compare it as a string, and predictions is null if
	/// absent.
	/// </summary>
	public class GetAddressResponseModel
	{
		public List<Prediction> predictions { get; set; }

		public string status { get; set; }
	}

	/// <summary>
	/// Marks a span in text: offset 4 with length 3 covers the three characters starting at offset
	/// 4. The three substring classes have the same shape but are distinct, unconvertible types.
	/// </summary>
	public class MatchedSubstring
	{
		public int length { get; set; }

		public int offset { get; set; }
	}

	public class MainTextMatchedSubstring
	{
		public int length { get; set; }

		public int offset { get; set; }
	}

	public class SecondaryTextMatchedSubstring
	{
		public int length { get; set; }

		public int offset { get; set; }
	}

	/// <summary>
	/// Splits a suggestion into main and secondary text, each with its own list of matched spans.
	/// </summary>
	public class StructuredFormatting
	{
		public string main_text { get; set; }

		public List<MainTextMatchedSubstring> main_text_matched_substrings { get; set; }

		public string secondary_text { get; set; }

		public List<SecondaryTextMatchedSubstring> secondary_text_matched_substrings { get; set; }
	}

	/// <summary>
	/// Only an offset is stored; the span's length is that of value itself.
	/// </summary>
	public class Term
	{
		public int offset { get; set; }

		public string value { get; set; }
	}

	/// <summary>
	/// Its nested types reuse names of namespace-level types; inside this class, unqualified
	/// Location, Geometry, AddressComponent, Northeast, Southwest and Viewport resolve to the
	/// nested versions, so its Geometry uses the lat/lng-only Location.
	/// </summary>
	public class GetAddresswizezipcode
	{
		public class AddressComponent
		{
			public string long_name { get; set; }

			public string short_name { get; set; }

			public List<string> types { get; set; }
		}

		public class Northeast
		{
			public double lat { get; set; }

			public double lng { get; set; }
		}

		public class Southwest
		{
			public double lat { get; set; }

			public double lng { get; set; }
		}

		public class Bounds
		{
			public Northeast northeast { get; set; }

			public Southwest southwest { get; set; }
		}

		public class Location
		{
			public double lat { get; set; }

			public double lng { get; set; }
		}

		/// <summary>
		/// Same shape as Northeast and Southwest, but distinct types, so Viewport and Bounds do not
		/// share classes.
		/// </summary>
		public class Northeast2
		{
			public double lat { get; set; }

			public double lng { get; set; }
		}

		public class Southwest2
		{
			public double lat { get; set; }

			public double lng { get; set; }
		}

		public class Viewport
		{
			public Northeast2 northeast { get; set; }

			public Southwest2 southwest { get; set; }
		}

		/// <summary>
		/// Unlike the namespace-level Geometry, this one also carries bounds and location_type.
		/// </summary>
		public class Geometry
		{
			public Bounds bounds { get; set; }

			public Location location { get; set; }

			public string location_type { get; set; }

			public Viewport viewport { get; set; }
		}

		public class Result
		{
			public List<AddressComponent> address_components { get; set; }

			public string formatted_address { get; set; }

			public Geometry geometry { get; set; }

			public string place_id { get; set; }

			public List<string> types { get; set; }
		}

		/// <summary>
		/// Top-level shape of this lookup: a list of results plus a status string.
		/// </summary>
		public class RootLocationLatLongObject
		{
			public List<Result> results { get; set; }

			public string status { get; set; }
		}
	}

	/// <summary>
	/// Declared outside GetAddresswizezipcode, so MapResult binds to the namespace-level Geometry
	/// and AddressComponent.
	/// </summary>
	public class GetPlaceDetailByAddress
	{
		public List<MapResult> results { get; set; }

		public string status { get; set; }
	}

	public class MapResult
	{
		public Geometry geometry { get; set; }

		public List<AddressComponent> address_components { get; set; }
	}

	public class AddressComponent
	{
		public string long_name { get; set; }

		public string short_name { get; set; }

		public List<string> types { get; set; }
	}

	/// <summary>
	/// Shared by Item.location and Geometry.location, so one type carries lat and lng together with
	/// coordinates, distance and address; fields missing from the data keep 0 or null.
	/// </summary>
	public class Location
	{
		public double lat { get; set; }

		public double lng { get; set; }

		public Coordinates coordinates { get; set; }

		public double distance { get; set; }

		public string address { get; set; }
	}

	public class Northeast
	{
		public double lat { get; set; }

		public double lng { get; set; }
	}

	public class Southwest
	{
		public double lat { get; set; }

		public double lng { get; set; }
	}

	public class Viewport
	{
		public Northeast northeast { get; set; }

		public Southwest southwest { get; set; }
	}

	/// <summary>
	/// Has only location and viewport, not the bounds and location_type of the nested version.
	/// </summary>
	public class Geometry
	{
		public Location location { get; set; }

		public Viewport viewport { get; set; }
	}
}
