/*
 * Keeps the app's per-device state as key/value pairs in the Plugin.Settings store reached through
 * AppSettings. Most public static properties map one key to a getter that returns the stored value
 * or its default, and to a setter that overwrites it. Strings, booleans, one integer and two
 * DateTimes go straight to the store. The tracker and Apple Health models are written as JSON text
 * on set and parsed back on get. Password lives in Xamarin.Essentials SecureStorage, and
 * CurrentUser is held only in memory; no property calls another, so no setup or call order is
 * needed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using RenraRix.Common;
using RenraRix.Common.Models.AppleHealthTracker;
using RenraRix.Common.Models.FitnessTrackers;
using Xamarin.Essentials;

namespace RenraRix.Helpers
{
    /// <summary>
    /// All members are static, so every caller in the process reads and writes the same store.
    /// There is no instance to create or dispose, and a value set from one page is seen by the next
    /// read anywhere else.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Expression-bodied, so CrossSettings.Current is fetched on every access rather than
        /// captured once. Each persisted property below goes through this one accessor, which makes
        /// it the single place to change if the backing store changes.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Constants

        /// <summary>
        /// The text of each key is what gets written to the device store. A constant can be renamed
        /// freely, but changing a key's text leaves values saved under the old text unreachable,
        /// and the getter then falls back to its default. Each Default field is what the matching
        /// getter returns while its key has never been written.
        /// </summary>
        private const string SportsKey = "sports_key";
        private static readonly string SportsDefault = string.Empty;

        /// <summary>
        /// Backs GeneralSettings, not a property named after the constant. Search by SettingsKey
        /// when tracing where this value is used.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        private const string UserIdKey = "userid_key";
        private static readonly string UserIdDefault = string.Empty;

        private const string UserNameKey = "username_key";
        private static readonly string UserNameDefault = string.Empty;

        /// <summary>
        /// This key text is used in two stores: SecureStorage under Password, and the plain
        /// settings store, where Password's setter writes this default.
        /// </summary>
        private const string PasswordKey = "password_key";
        private static readonly string PasswordDefault = string.Empty;

        private const string FirstNameKey = "firstname_key";
        private static readonly string FirstNameDefault = string.Empty;

        private const string ProfilePhotoKey = "profilephoto_key";
        private static readonly string ProfilePhotoDefault = string.Empty;

        private const string DeviceTokenKey = "devicetoken_key";
        private static readonly string DeviceTokenDefault = string.Empty;

        private const string CurrentCommunityNameKey = "current_community_name_key";
        private static readonly string CurrentCommunityNameDefault = string.Empty;

        private const string CurrentCommunityIdKey = "current_community_id_key";
        private static readonly string CurrentCommunityIdDefault = string.Empty;

        private const string CurrentCommunitySlugKey = "current_community_slug_key";
        private static readonly string CurrentCommunitySlugDefault = string.Empty;

        /// <summary>
        /// The only integer setting. UnReadNotification returns 0 until something is stored; after
        /// a setter writes 3, the next read returns 3.
        /// </summary>
        private const string UnReadNotificationKey = "un_read_notification_key";
        private static readonly int UnReadNotificationDefault = 0;

        private const string CurrentCommunityBigBannerImageUrlKey = "current_community_BigBannerImageUrl_key";
        private static readonly string CurrentCommunityBigBannerImageUrlDefault = string.Empty;

        private const string CurrentCommunityBigAvtarImageUrlKey = "current_community_BigAvtarImageUrl_key";
        private static readonly string CurrentCommunityBigAvtarImageUrlDefault = string.Empty;

        private const string CurrentCommunitySmallBannerImageUrlKey = "current_community_SmallBannerImageUrl_key";
        private static readonly string CurrentCommunitySmallBannerImageUrlDefault = string.Empty;

        private const string CurrentCommunitySmallAvtarImageUrlKey = "current_community_SmallAvtarImageUrl_key";
        private static readonly string CurrentCommunitySmallAvtarImageUrlDefault = string.Empty;

        /// <summary>
        /// The flag is stored and returned as text, not bool, and the literal "false" is its unset
        /// value. Callers compare or parse the string themselves.
        /// </summary>
        private const string CurrentCommunityIsDisablePrivateMessagingKey = "Current_Community_IsDisablePrivateMessaging_Key";
        private static readonly string CurrentCommunityIsDisablePrivateMessagingDefault = "false";

        /// <summary>
        /// Also a text flag, but its default is not "false" like the private-messaging flag above.
        /// Code that parses it has to handle the unset text as well as "true" and "false".
        /// </summary>
        private const string CurrentCommunityIsHidePersonalDetailsKey = "Current_Community_IsHidePersonalDetails_Key";
        private static readonly string CurrentCommunityIsHidePersonalDetailsDefault = string.Empty;

        /// <summary>
        /// Read and written through CurrentCommunityCurrentMemberId, whose name does not match this
        /// constant's. Search by CurrentMemberIdKey to find its uses.
        /// </summary>
        private const string CurrentMemberIdKey = "CurrentMemberId_Key";
        private static readonly string CurrentMemberIdDefault = string.Empty;

        private const string SharedCommunityBigBannerImageUrlKey = "Shared_community_BigBannerImageUrl_key";
        private static readonly string SharedCommunityBigBannerImageUrlDefault = string.Empty;

        private const string SharedCommunityBigAvtarImageUrlKey = "Shared_community_BigAvtarImageUrl_key";
        private static readonly string SharedCommunityBigAvtarImageUrlDefault = string.Empty;

        private const string SharedCommunitySmallBannerImageUrlKey = "Shared_community_SmallBannerImageUrl_key";
        private static readonly string SharedCommunitySmallBannerImageUrlDefault = string.Empty;

        private const string SharedCommunitySmallAvtarImageUrlKey = "Shared_community_SmallAvtarImageUrl_key";
        private static readonly string SharedCommunitySmallAvtarImageUrlDefault = string.Empty;

        /// <summary>
        /// Defaults to true, so IsFirstTime reads true on a fresh store until a caller writes
        /// false.
        /// </summary>
        private const string IsFirstTimeKey = "isfirsttime_key";
        private static readonly bool IsFirstTimeDefault = true;

        /// <summary>
        /// The Share* keys hold a community name, id and slug separate from the Current* community
        /// keys above. Writing one set never changes the other.
        /// </summary>
        private const string ShareCommunityNameKey = "share_community_name_key";
        private static readonly string ShareCommunityNameDefault = string.Empty;

        private const string ShareCommunityIdKey = "share_community_id_key";
        private static readonly string ShareCommunityIdDefault = string.Empty;

        private const string ShareCommunitySlugKey = "share_community_slug_key";
        private static readonly string ShareCommunitySlugDefault = string.Empty;

        private const string ShareSportKey = "share_Sport_key";
        private static readonly string ShareSportDefault = string.Empty;
        /// <summary>
        /// Colour settings come in text and background pairs, one pair per feature area. Their key
        /// text is the bare property name, without the _key suffix most keys above use, and stored
        /// values are found only under that exact text.
        /// </summary>
        private const string BannerTextColorKey = "BannerTextColor";
        private static readonly string BannerTextColorDefault = string.Empty;
        private const string BannerBackGroundColorKey = "BannerBackGroundColor";
        private static readonly string BannerBackGroundColorDefault = string.Empty;

        private const string TournamentsTextColorKey = "TournamentsTextColor";
        private static readonly string TournamentsTextColorDefault = string.Empty;
        private const string TournamentsBackGroundColorKey = "TournamentsBackGroundColor";
        private static readonly string TournamentsBackGroundColorDefault = string.Empty;

        private const string LeaguesTextColorKey = "LeaguesTextColor";
        private static readonly string LeaguesTextColorDefault = string.Empty;
        private const string LeaguesBackGroundColorKey = "LeaguesBackGroundColor";
        private static readonly string LeaguesBackGroundColorDefault = string.Empty;

        private const string LaddersTextColorKey = "LaddersTextColor";
        private static readonly string LaddersTextColorDefault = string.Empty;
        private const string LaddersBackGroundColorKey = "LaddersBackGroundColor";
        private static readonly string LaddersBackGroundColorDefault = string.Empty;

        private const string TeamManagersTextColorKey = "TeamManagersTextColor";
        private static readonly string TeamManagersTextColorDefault = string.Empty;
        private const string TeamManagersBackGroundColorKey = "TeamManagersBackGroundColor";
        private static readonly string TeamManagersBackGroundColorDefault = string.Empty;

        private const string GroupPlayManagersTextColorKey = "GroupPlayManagersTextColor";
        private static readonly string GroupPlayManagersTextColorDefault = string.Empty;
        private const string GroupPlayManagersBackGroundColorKey = "GroupPlayManagersBackGroundColor";
        private static readonly string GroupPlayManagersBackGroundColorDefault = string.Empty;

        private const string VolenteerTextColorKey = "VolenteerTextColor";
        private static readonly string VolenteerTextColorDefault = string.Empty;
        private const string VolenteerBackGroundColorKey = "VolenteerBackGroundColor";
        private static readonly string VolenteerBackGroundColorDefault = string.Empty;

        private const string CourseTextColorKey = "CourseTextColor";
        private static readonly string CourseTextColorDefault = string.Empty;
        private const string CourseBackGroundColorKey = "CourseBackGroundColor";
        private static readonly string CourseBackGroundColorDefault = string.Empty;

        private const string ArrangementsTextColorKey = "ArrangementsTextColor";
        private static readonly string ArrangementsTextColorDefault = string.Empty;
        private const string ArrangementsBackGroundColorKey = "ArrangementsBackGroundColor";
        private static readonly string ArrangementsBackGroundColorDefault = string.Empty;

        private const string PlaybookingsTextColorKey = "PlaybookingsTextColor";
        private static readonly string PlaybookingsTextColorDefault = string.Empty;
        private const string PlaybookingsBackGroundColorKey = "PlaybookingsBackGroundColor";
        private static readonly string PlaybookingsBackGroundColorDefault = string.Empty;

        private const string TeamLeaguesTextColorKey = "TeamLeaguesTextColor";
        private static readonly string TeamLeaguesTextColorDefault = string.Empty;
        private const string TeamLeaguesBackGroundColorKey = "TeamLeaguesBackGroundColor";
        private static readonly string TeamLeaguesBackGroundColorDefault = string.Empty;

        private const string SharedActiviesTextColorKey = "SharedActiviesTextColor";
        private static readonly string SharedActiviesTextColorDefault = string.Empty;
        private const string SharedActiviesBackGroundColorKey = "SharedActiviesBackGroundColor";
        private static readonly string SharedActiviesBackGroundColorDefault = string.Empty;

        private const string PaymentTextColorKey = "PaymentTextColor";
        private static readonly string PaymentTextColorDefault = string.Empty;
        private const string PaymentBackGroundColorKey = "PaymentBackGroundColor";
        private static readonly string PaymentBackGroundColorDefault = string.Empty;

        private const string ArrivalRegisterTextColorKey = "ArrivalRegisterTextColor";
        private static readonly string ArrivalRegisterTextColorDefault = string.Empty;
        private const string ArrivalRegisterBackGroundColorKey = "ArrivalRegisterBackGroundColor";
        private static readonly string ArrivalRegisterBackGroundColorDefault = string.Empty;

        private const string PointsTableTextColorKey = "PointsTableTextColor";
        private static readonly string PointsTableTextColorDefault = string.Empty;
        private const string PointsTableBackGroundColorKey = "PointsTableBackGroundColor";
        private static readonly string PointsTableBackGroundColorDefault = string.Empty;

        private const string LeaderboardTextColorKey = "LeaderboardTextColor";
        private static readonly string LeaderboardTextColorDefault = string.Empty;
        private const string LeaderboardBackGroundColorKey = "LeaderboardBackGroundColor";
        private static readonly string LeaderboardBackGroundColorDefault = string.Empty;

        private const string MembershipTextColorKey = "MembershipTextColor";
        private static readonly string MembershipTextColorDefault = string.Empty;
        private const string MembershipBackGroundColorKey = "MembershipBackGroundColor";
        private static readonly string MembershipBackGroundColorDefault = string.Empty;

        private const string EventsTextColorKey = "EventsTextColor";
        private static readonly string EventsTextColorDefault = string.Empty;
        private const string EventsBackGroundColorKey = "EventsBackGroundColor";
        private static readonly string EventsBackGroundColorDefault = string.Empty;

        private const string RewardsTextColorKey = "RewardsTextColor";
        private static readonly string RewardsTextColorDefault = string.Empty;
        private const string RewardsBackGroundColorKey = "RewardsBackGroundColor";
        private static readonly string RewardsBackGroundColorDefault = string.Empty;

        private const string OpenActiveDetailButtonTextColorKey = "OpenActiveDetailButtonTextColor";
        private static readonly string OpenActiveDetailButtonTextColorDefault = string.Empty;
        private const string OpenActiveDetailButtonBackGroundColorKey = "OpenActiveDetailButtonBackGroundColor";
        private static readonly string OpenActiveDetailButtonBackGroundColorDefault = string.Empty;

        private const string DiaryTextColorKey = "DiaryTextColor";
        private static readonly string DiaryTextColorDefault = string.Empty;
        private const string DiaryBackGroundColorKey = "DiaryBackGroundColor";
        private static readonly string DiaryBackGroundColorDefault = string.Empty;

        private const string NewsTextColorKey = "NewsTextColor";
        private static readonly string NewsTextColorDefault = string.Empty;
        private const string NewsBackGroundColorKey = "NewsBackGroundColor";
        private static readonly string NewsBackGroundColorDefault = string.Empty;

        private const string AdminButtonTextColorKey = "AdminButtonTextColor";
        private static readonly string AdminButtonTextColorDefault = string.Empty;
        /// <summary>
        /// The constant's name orders its words differently from its stored text,
        /// AdminButtonBackGroundColor. The AdminBackGroundButtonColor property reads and writes
        /// under that text.
        /// </summary>
        private const string AdminBackGroundButtonColorKey = "AdminButtonBackGroundColor";
        private static readonly string AdminBackGroundButtonColorDefault = string.Empty;

        /// <summary>
        /// A background colour with no matching text-colour key.
        /// </summary>
        private const string MobileAdminBackGroundButtonColorKey = "MobileAdminButtonBackGroundColor";
        private static readonly string MobileAdminBackGroundButtonColorDefault = string.Empty;

        private const string MemberTextColorKey = "MemberTextColor";
        private static readonly string MemberTextColorDefault = string.Empty;
        private const string MemberBackGroundColorKey = "MemberBackGroundColor";
        private static readonly string MemberBackGroundColorDefault = string.Empty;

        private const string GroupTextColorKey = "GroupTextColor";
        private static readonly string GroupTextColorDefault = string.Empty;
        private const string GroupBackGroundColorKey = "GroupBackGroundColor";
        private static readonly string GroupBackGroundColorDefault = string.Empty;

        private const string TeamTextColorKey = "TeamTextColor";
        private static readonly string TeamTextColorDefault = string.Empty;
        private const string TeamBackGroundColorKey = "TeamBackGroundColor";
        private static readonly string TeamBackGroundColorDefault = string.Empty;

        private const string MerchantTextColorKey = "MerchantTextColor";
        private static readonly string MerchantTextColorDefault = string.Empty;
        private const string MerchantBackGroundColorKey = "MerchantBackGroundColor";
        private static readonly string MerchantBackGroundColorDefault = string.Empty;

        private const string AvtarImageKey = "AvtarImage";
        private static readonly string AvtarImageDefault = string.Empty;

        private const string BannerImageKey = "BannerImage";
        private static readonly string BannerImageDefault = string.Empty;

        /// <summary>
        /// This key text backs the IsInChallenge property, so the challenge flag is stored under
        /// is_premium_feature_enabled. Its default is false.
        /// </summary>
        private const string IsPremiumFeatureEnabledKey = "is_premium_feature_enabled";
        private static readonly bool IsPremiumFeatureEnabledDefault = false;

        private const string ProgressPathBackGroundColorKey = "ProgressPathBackGroundColor";
        private static readonly string ProgressPathBackGroundColorDefault = string.Empty;
        private const string ProgressPathTextColorKey = "ProgressPathTextColor";
        private static readonly string ProgressPathTextColorDefault = string.Empty;

        private const string PrimaryContactNameKey = "current_community_primarycontactname_key";
        private static readonly string PrimaryContactNameDefault = string.Empty;

        private const string PrimaryContactIDKey = "current_community_primarycontactid_key";
        private static readonly string PrimaryContactIDDefault = string.Empty;

        private const string PrimaryContactMemberIdKey = "current_community_primarycontactmemberid_key";
        private static readonly string PrimaryContactMemberIdDefault = string.Empty;

        private const string PaymentReceiverKey = "current_community_paymentreceiver_key";
        private static readonly string PaymentReceiverDefault = string.Empty;

        private const string AllowAnyonePostNewsKey = "allowanyonepostnews_key";
        private static readonly bool AllowAnyonePostNewsDefault = false;

        /// <summary>
        /// Backs the IsPayAdministrator boolean, even though the key text names a community type.
        /// Its default is false.
        /// </summary>
        private const string IsPayAdministratorKey = "current_community_Type_key";
        private static readonly bool IsPayAdministratorDefault = false;

        private const string IsAdministratorKey = "isadministrator_key";
        private static readonly bool IsAdministratorDefault = false;

        private const string IsAdministratorOrOrganiserKey = "isadministratorororganiser_key";
        private static readonly bool IsAdministratorOrOrganiserDefault = false;

        private const string GoogleApiKeyKey = "google_api_key";
        private static readonly string GoogleApiKeyDefault = string.Empty;

        private const string IsVisibleQPKey = "IsVisibleQP_key";
        private static readonly bool IsVisibleQPDefault = false;

        /// <summary>
        /// Only AWMarkState's setter uses this key. There is no getter in this class, so a value
        /// written here can be read back only by going to the store with this key directly.
        /// </summary>
        private const string AWMarkStateKey = "awmarkstate_key";
        private static readonly Status AWMarkStateDefault = Status.Running;

        private const string CurrentUserKey = "current_user_key";
        private static readonly object CurrentUserDefault = null;

        private const string HasLinkedACKey = "haslinkedac_key";
        private static readonly bool HasLinkedACDefault = false;

        /// <summary>
        /// Backs IsCMCommunity, which reads false until written.
        /// </summary>
        private const string IsCMCommunityKey = "current_community_is_cm_or_not";
        private static readonly bool IsCMCommunityDefault = false;

        private const string IsAppleHealthConnectedKey = "Is_Apple_Health_Connected";
        private static readonly bool IsAppleHealthConnectedDefault = false;

        private const string AppleHealthDataImportedKey = "Apple_Health_Data_Imported";
        private static readonly bool AppleHealthDataImportedDefault = false;

        /// <summary>
        /// A second community id, kept under its own key apart from CurrentCommunityId. Nothing
        /// here keeps the two in step, so each needs its own write.
        /// </summary>
        private const string CurrentCommunityIdWithoutCollectionKey = "current_community_id_WithoutCollectionKey_key";
        private static readonly string CurrentCommunityIdWithoutCollectionDefault = string.Empty;

        private const string CurrentCommunityCodeKey = "CurrentCommunityCode_Key";
        private static readonly string CurrentCommunityCodeDefault = string.Empty;

        private const string CountryKey = "country_key";
        private static readonly string CountryDefault = string.Empty;

        private const string IsCommunityFollowerKey = "IsCommunityFollower_Key";
        private static readonly bool IsCommunityFollowerDefault = false;

        private const string MyCommunityBannerImageUrlKey = "MyCommunity_BigBannerImageUrl_key";
        private static readonly string MyCommunityBannerImageUrlDefault = string.Empty;

        private const string MyCommunityHeaderImageUrlKey = "MyCommunity_HeaderImageUrl_key";
        private static readonly string MyCommunityHeaderImageUrlDefault = string.Empty;

        private const string MyCommunityTextColorKey = "MyCommunity_TextColor_key";
        private static readonly string MyCommunityTextColorDefault = string.Empty;

        private const string AppThemeColor1Key = "AppThemeColor1_key";
        private static readonly string AppThemeColor1Default = string.Empty;

        private const string AppThemeColor2Key = "AppThemeColor2_key";
        private static readonly string AppThemeColor2Default = string.Empty;

        private const string CommuniteIconWidthKey = "CommuniteIconWidth_key";
        private static readonly string CommuniteIconWidthDefault = string.Empty;
        private const string ContentWidthKey = "ContentWidth_key";
        private static readonly string ContentWidthDefault = string.Empty;
        private const string ContentHeightKey = "ContentHeight_key";
        private static readonly string ContentHeightDefault = string.Empty;
        /// <summary>
        /// Payments default to enabled: EnablePayments reads true until false is stored.
        /// </summary>
        private const string EnablePaymentsKey = "EnablePayments_key";
        private static readonly bool EnablePaymentsDefault = true;
       
        private const string AskForLocationKey = "AskForLocation_key";
        private static readonly bool AskForLocationDefault = true;
       
        private const string AskForStorageKey = "AskForStorage_key";
        private static readonly bool AskForStorageDefault = true;
        /// <summary>
        /// The stored key text is StepCoutKey, so step data already saved lives under that
        /// spelling. StepCount reads and writes through this constant.
        /// </summary>
        private const string StepCountKey = "StepCoutKey";
        private static readonly string StepCoutKeydefault = string.Empty;

        /// <summary>
        /// Running totals are kept as text under separate keys: steps, walking/running, cycling,
        /// pushes, swimming and active energy. Nothing here parses them as numbers, so callers
        /// convert in both directions.
        /// </summary>
        private const string DistanceWalkingRunningKey = "DistanceWalkingRunningKey";
        private static readonly string  DistanceWalkingRunningKeydefault = string.Empty;

        private const string DistanceCyclingKey = "DistanceCyclingKey";
        private static readonly string DistanceCyclingKeydefault = string.Empty;

        private const string PushCountKey = "PushCountKey";
        private static readonly string PushCountKeydefault = string.Empty;

        private const string DistanceSwimmingKey = "DistanceSwimmingKey";
        private static readonly string  DistanceSwimmingKeydefault = string.Empty;

        private const string ActiveEnergyBurnedKey = "ActiveEnergyBurnedKey";
        private static readonly string ActiveEnergyBurnedKeydefault = string.Empty;

        /// <summary>
        /// DateTime.MinValue stands for no date. ChallengeStartDate and ChallengeEndDate return it
        /// until written, so callers can compare against MinValue to detect the unset case.
        /// </summary>
        private const string ChallengeStartDateKey = "ChallengeStartDateKey";
        private static readonly DateTime ChallengeStartDateDefault = DateTime.MinValue;

        private const string ChallengeEndDateKey = "ChallengeEndDateKey";
        private static readonly DateTime ChallengeEndDateDefault = DateTime.MinValue;

        /// <summary>
        /// The per-activity Apple Health service dates are plain strings, not DateTime. Their
        /// format is whatever the caller writes; nothing here parses or validates it.
        /// </summary>
        private const string AppleHelathServiceDateSwimmingKey = "AppleHelathServiceDateSwimmingKey";
        private static readonly string  AppleHelathServiceDateSwimmingDefault = string.Empty;

        private const string AppleHelathServiceDateCyclingKey = "AppleHelathServiceDateCyclingKey";
        private static readonly string  AppleHelathServiceDateCyclingDefault = string.Empty;

        private const string AppleHelathServiceDateWalkingRunningKey = "AppleHelathServiceDateWalkingRunningKey";
        private static readonly string  AppleHelathServiceDateWalkingRunningDefault = string.Empty;

        private const string AppleHelathServiceDateWorkoutKey = "AppleHelathServiceDateWorkoutKey";
        private static readonly string AppleHelathServiceDateWorkoutDefault = string.Empty;

        private const string AppleHelathServiceDateRunningKey = "AppleHelathServiceDateRunningKey";
        private static readonly string  AppleHelathServiceDateRunningDefault = string.Empty;

        /// <summary>
        /// The JSON-backed keys from here down have no Default field. Their getters pass empty text
        /// inline and turn an empty or missing value into a new, empty object or list.
        /// </summary>
        private const string FitBitDataKey = "FitBitData_key";

        /// <summary>
        /// Holds the TrackerActivityData list. Its setter uses Newtonsoft's default date format,
        /// unlike the TrackerActivityDetail lists below.
        /// </summary>
        private const string TrackerActivityListKey = "TrackerActivityList_Key";

        /// <summary>
        /// Each detail list has its own key, so writing one list leaves every other list untouched.
        /// </summary>
        private const string StepListKey = "StepListKey_Key";

        private const string DistanceWalkingRunningListKey = "DistanceWalkingRunningListKey_Key";

        /// <summary>
        /// Separate from DistanceWalkingRunningListKey: running alone and walking-plus-running are
        /// two distinct stored lists.
        /// </summary>
        private const string DistanceRunningListKey = "DistanceRunningListKey_Key";

        private const string DistanceCyclingListKey = "DistanceCyclingListKey_Key";

        private const string PushListKey = "PushListKey_Key";

        private const string DistanceSwimmingListKey = "DistanceSwimmingListKey_Key";

        private const string ActiveEnergyBurnedListKey = "ActiveEnergyBurnedListKey_Key";

        private const string ActivityTimeListKey = "ActivityTimeListKey_Key";

        private const string FlightsStairsListKey = "FlightsStairsListKey_Key";

        private const string WheelchairDistanceListKey = "WheelchairDistanceListKey_Key";

        /// <summary>
        /// Holds the single AppleHealthLastSync object as JSON, written with the Microsoft date
        /// format like the detail lists.
        /// </summary>
        private const string AppleHealthLastSyncKey = "AppleHealthLastSync_Key";

        /// <summary>
        /// A plain-string key with no Default field; RolerId passes string.Empty inline instead.
        /// </summary>
        private const string RolerIdKey = "RolerId_Key";

        #endregion

        /// <summary>
        /// Returns empty text until a value is stored. No parsing or validation happens, so
        /// whatever string was written is what comes back.
        /// </summary>
        public static string RolerId
        {
            get => AppSettings.GetValueOrDefault(RolerIdKey, string.Empty);
            set => AppSettings.AddOrUpdateValue(RolerIdKey, value);
        }

        /// <summary>
        /// Stored under CountryKey, whose name differs from the property's. Search by the constant
        /// when tracing uses.
        /// </summary>
        public static string SelectedCountry
        {
            get => AppSettings.GetValueOrDefault(CountryKey, CountryDefault);
            set => AppSettings.AddOrUpdateValue(CountryKey, value);
        }

        /// <summary>
        /// One opaque string under settings_key. Any structure inside it is encoded and decoded by
        /// callers, not here.
        /// </summary>
        public static string GeneralSettings
        {
            get => AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            set => AppSettings.AddOrUpdateValue(SettingsKey, value);
        }

        /// <summary>
        /// Reads false until a caller writes true.
        /// </summary>
        public static bool HasLinkedAC
        {
            get => AppSettings.GetValueOrDefault(HasLinkedACKey, HasLinkedACDefault);
            set => AppSettings.AddOrUpdateValue(HasLinkedACKey, value);
        }

        /// <summary>
        /// A single string under sports_key. Any list encoding inside it is up to callers.
        /// </summary>
        public static string Sports
        {
            get => AppSettings.GetValueOrDefault(SportsKey, SportsDefault);
            set => AppSettings.AddOrUpdateValue(SportsKey, value);
        }

        /// <summary>
        /// UserId and UserName are separate keys. Setting one never updates the other, so each
        /// needs its own write.
        /// </summary>
        public static string UserId
        {
            get => AppSettings.GetValueOrDefault(UserIdKey, UserIdDefault);
            set => AppSettings.AddOrUpdateValue(UserIdKey, value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(UserNameKey, UserNameDefault);
            set => AppSettings.AddOrUpdateValue(UserNameKey, value);
        }

        /// <summary>
        /// Kept in secure storage. A password saved in the plain settings by an earlier version is
        /// still read until the next save moves it and blanks the plain copy.
        /// </summary>
        public static string Password
        {
            // Result blocks the calling thread until SecureStorage answers. A null from secure
            // storage, meaning it has no entry under PasswordKey, sends the read to the plain
            // store. A non-null secure value wins even when a plain copy also exists.
            get => SecureStorage.GetAsync(PasswordKey).Result ?? AppSettings.GetValueOrDefault(PasswordKey, PasswordDefault);
            set
            {
                // Wait blocks until the secure write finishes. If that write faults, Wait throws
                // an AggregateException before the next line runs, so the plain copy is blanked
                // only after the secure copy has been stored.
                SecureStorage.SetAsync(PasswordKey, value).Wait();
                // Writes the empty default rather than removing the key. The plain entry stays
                // present but blank, so the getter's fallback yields empty text whenever secure
                // storage has no entry.
                AppSettings.AddOrUpdateValue(PasswordKey, PasswordDefault);
            }
        }

        public static string FirstName
        {
            get => AppSettings.GetValueOrDefault(FirstNameKey, FirstNameDefault);
            set => AppSettings.AddOrUpdateValue(FirstNameKey, value);
        }

        public static string ProfilePhoto
        {
            get => AppSettings.GetValueOrDefault(ProfilePhotoKey, ProfilePhotoDefault);
            set => AppSettings.AddOrUpdateValue(ProfilePhotoKey, value);
        }

        public static string DeviceToken
        {
            get => AppSettings.GetValueOrDefault(DeviceTokenKey, DeviceTokenDefault);
            set => AppSettings.AddOrUpdateValue(DeviceTokenKey, value);
        }

        /// <summary>
        /// Each Current* community property persists one field of the selected community under its
        /// own key, and nothing ties them together. Switching community means writing every field
        /// that should change; any field not written keeps its earlier value.
        /// </summary>
        public static string CurrentCommunityName
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityNameKey, CurrentCommunityNameDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityNameKey, value);
        }

        public static string CurrentCommunityId
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityIdKey, CurrentCommunityIdDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityIdKey, value);
        }

        public static string CurrentCommunitySlug
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunitySlugKey, CurrentCommunitySlugDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunitySlugKey, value);
        }

        /// <summary>
        /// The int overload of GetValueOrDefault is chosen by the type of the default passed. Keep
        /// the default an int, or a different overload and stored type would be used.
        /// </summary>
        public static int UnReadNotification
        {
            get => AppSettings.GetValueOrDefault(UnReadNotificationKey, UnReadNotificationDefault);
            set => AppSettings.AddOrUpdateValue(UnReadNotificationKey, value);
        }

        /// <summary>
        /// Four image URLs for the current community (big and small, banner and avatar), each under
        /// its own key and each empty until written.
        /// </summary>
        public static string CurrentCommunityBigBannerImageUrl
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityBigBannerImageUrlKey, CurrentCommunityBigBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityBigBannerImageUrlKey, value);
        }

        public static string CurrentCommunityBigAvtarImageUrl
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityBigAvtarImageUrlKey, CurrentCommunityBigAvtarImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityBigAvtarImageUrlKey, value);
        }

        public static string CurrentCommunitySmallBannerImageUrl
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunitySmallBannerImageUrlKey, CurrentCommunitySmallBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunitySmallBannerImageUrlKey, value);
        }

        public static string CurrentCommunitySmallAvtarImageUrl
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunitySmallAvtarImageUrlKey, CurrentCommunitySmallAvtarImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunitySmallAvtarImageUrlKey, value);
        }

        /// <summary>
        /// Returns text, not bool; an unset value reads as the text "false" from its default.
        /// </summary>
        public static string CurrentCommunityIsDisablePrivateMessaging
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityIsDisablePrivateMessagingKey, CurrentCommunityIsDisablePrivateMessagingDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityIsDisablePrivateMessagingKey, value);
        }

        public static string CurrentCommunityIsHidePersonalDetails
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityIsHidePersonalDetailsKey, CurrentCommunityIsHidePersonalDetailsDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityIsHidePersonalDetailsKey, value);
        }

        public static string CurrentCommunityCurrentMemberId
        {
            get => AppSettings.GetValueOrDefault(CurrentMemberIdKey, CurrentMemberIdDefault);
            set => AppSettings.AddOrUpdateValue(CurrentMemberIdKey, value);
        }

        /// <summary>
        /// The Shared* image URLs mirror the Current* set under different keys, so both sets can be
        /// held at once without one overwriting the other.
        /// </summary>
        public static string SharedCommunityBigBannerImageUrl
        {
            get => AppSettings.GetValueOrDefault(SharedCommunityBigBannerImageUrlKey, SharedCommunityBigBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(SharedCommunityBigBannerImageUrlKey, value);
        }

        public static string SharedCommunityBigAvtarImageUrl
        {
            get => AppSettings.GetValueOrDefault(SharedCommunityBigAvtarImageUrlKey, SharedCommunityBigAvtarImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(SharedCommunityBigAvtarImageUrlKey, value);
        }

        public static string SharedCommunitySmallBannerImageUrl
        {
            get => AppSettings.GetValueOrDefault(SharedCommunitySmallBannerImageUrlKey, SharedCommunitySmallBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(SharedCommunitySmallBannerImageUrlKey, value);
        }

        public static string SharedCommunitySmallAvtarImageUrl
        {
            get => AppSettings.GetValueOrDefault(SharedCommunitySmallAvtarImageUrlKey, SharedCommunitySmallAvtarImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(SharedCommunitySmallAvtarImageUrlKey, value);
        }

        public static bool IsFirstTime
        {
            get => AppSettings.GetValueOrDefault(IsFirstTimeKey, IsFirstTimeDefault);
            set => AppSettings.AddOrUpdateValue(IsFirstTimeKey, value);
        }

        public static string ShareCommunityName
        {
            get => AppSettings.GetValueOrDefault(ShareCommunityNameKey, ShareCommunityNameDefault);
            set => AppSettings.AddOrUpdateValue(ShareCommunityNameKey, value);
        }

        public static string ShareCommunityId
        {
            get => AppSettings.GetValueOrDefault(ShareCommunityIdKey, ShareCommunityIdDefault);
            set => AppSettings.AddOrUpdateValue(ShareCommunityIdKey, value);
        }

        public static string ShareCommunitySlug
        {
            get => AppSettings.GetValueOrDefault(ShareCommunitySlugKey, ShareCommunitySlugDefault);
            set => AppSettings.AddOrUpdateValue(ShareCommunitySlugKey, value);
        }

        /// <summary>
        /// ShareSport sits with the share community fields under its own mixed-case key text.
        /// Stored values are found only under that exact text.
        /// </summary>
        public static string ShareSport
        {
            get => AppSettings.GetValueOrDefault(ShareSportKey, ShareSportDefault);
            set => AppSettings.AddOrUpdateValue(ShareSportKey, value);
        }

        /// <summary>
        /// Colour values are raw strings with no parsing or validation here. Any text written is
        /// returned unchanged, and turning it into a colour is left to the reader. Each colour
        /// getter returns empty text until set.
        /// </summary>
        public static string BannerTextColor
        {
            get => AppSettings.GetValueOrDefault(BannerTextColorKey, BannerTextColorDefault);
            set => AppSettings.AddOrUpdateValue(BannerTextColorKey, value);
        }

        public static string BannerBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(BannerBackGroundColorKey, BannerBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(BannerBackGroundColorKey, value);
        }

        /// <summary>
        /// Tournaments, leagues, ladders, team managers and group play managers each get a text and
        /// background pair that follows the same read/write pattern as the banner pair.
        /// </summary>
        public static string TournamentsTextColor
        {
            get => AppSettings.GetValueOrDefault(TournamentsTextColorKey, TournamentsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(TournamentsTextColorKey, value);
        }

        public static string TournamentsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(TournamentsBackGroundColorKey, TournamentsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(TournamentsBackGroundColorKey, value);
        }

        public static string LeaguesTextColor
        {
            get => AppSettings.GetValueOrDefault(LeaguesTextColorKey, LeaguesTextColorDefault);
            set => AppSettings.AddOrUpdateValue(LeaguesTextColorKey, value);
        }

        public static string LeaguesBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(LeaguesBackGroundColorKey, LeaguesBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(LeaguesBackGroundColorKey, value);
        }

        public static string LaddersTextColor
        {
            get => AppSettings.GetValueOrDefault(LaddersTextColorKey, LaddersTextColorDefault);
            set => AppSettings.AddOrUpdateValue(LaddersTextColorKey, value);
        }

        public static string LaddersBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(LaddersBackGroundColorKey, LaddersBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(LaddersBackGroundColorKey, value);
        }

        public static string TeamManagersTextColor
        {
            get => AppSettings.GetValueOrDefault(TeamManagersTextColorKey, TeamManagersTextColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamManagersTextColorKey, value);
        }

        public static string TeamManagersBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(TeamManagersBackGroundColorKey, TeamManagersBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamManagersBackGroundColorKey, value);
        }

        public static string GroupPlayManagersTextColor
        {
            get => AppSettings.GetValueOrDefault(GroupPlayManagersTextColorKey, GroupPlayManagersTextColorDefault);
            set => AppSettings.AddOrUpdateValue(GroupPlayManagersTextColorKey, value);
        }

        public static string GroupPlayManagersBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(GroupPlayManagersBackGroundColorKey, GroupPlayManagersBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(GroupPlayManagersBackGroundColorKey, value);
        }

        /// <summary>
        /// The Volenteer spelling appears in both the property names and the stored key text.
        /// Renaming the property is harmless; editing the key text leaves stored values behind.
        /// </summary>
        public static string VolenteerTextColor
        {
            get => AppSettings.GetValueOrDefault(VolenteerTextColorKey, VolenteerTextColorDefault);
            set => AppSettings.AddOrUpdateValue(VolenteerTextColorKey, value);
        }

        public static string VolenteerBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(VolenteerBackGroundColorKey, VolenteerBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(VolenteerBackGroundColorKey, value);
        }

        /// <summary>
        /// The course, arrangements, playbookings and team leagues pairs each fall back to their
        /// own empty default when unset.
        /// </summary>
        public static string CourseTextColor
        {
            get => AppSettings.GetValueOrDefault(CourseTextColorKey, CourseTextColorDefault);
            set => AppSettings.AddOrUpdateValue(CourseTextColorKey, value);
        }

        public static string CourseBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(CourseBackGroundColorKey, CourseBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(CourseBackGroundColorKey, value);
        }

        public static string ArrangementsTextColor
        {
            get => AppSettings.GetValueOrDefault(ArrangementsTextColorKey, ArrangementsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(ArrangementsTextColorKey, value);
        }

        public static string ArrangementsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(ArrangementsBackGroundColorKey, ArrangementsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(ArrangementsBackGroundColorKey, value);
        }

        public static string PlaybookingsTextColor
        {
            get => AppSettings.GetValueOrDefault(PlaybookingsTextColorKey, PlaybookingsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(PlaybookingsTextColorKey, value);
        }

        public static string PlaybookingsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(PlaybookingsBackGroundColorKey, PlaybookingsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(PlaybookingsBackGroundColorKey, value);
        }

        public static string TeamLeaguesTextColor
        {
            get => AppSettings.GetValueOrDefault(TeamLeaguesTextColorKey, TeamLeaguesTextColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamLeaguesTextColorKey, value);
        }

        public static string TeamLeaguesBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(TeamLeaguesBackGroundColorKey, TeamLeaguesBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamLeaguesBackGroundColorKey, value);
        }

        /// <summary>
        /// The SharedActivies spelling is part of the stored key text; saved values are found only
        /// under that exact text.
        /// </summary>
        public static string SharedActiviesTextColor
        {
            get => AppSettings.GetValueOrDefault(SharedActiviesTextColorKey, SharedActiviesTextColorDefault);
            set => AppSettings.AddOrUpdateValue(SharedActiviesTextColorKey, value);
        }

        public static string SharedActiviesBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(SharedActiviesBackGroundColorKey, SharedActiviesBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(SharedActiviesBackGroundColorKey, value);
        }

        /// <summary>
        /// The payment pair's default fields are also the fallbacks used by the merchant pair
        /// below.
        /// </summary>
        public static string PaymentTextColor
        {
            get => AppSettings.GetValueOrDefault(PaymentTextColorKey, PaymentTextColorDefault);
            set => AppSettings.AddOrUpdateValue(PaymentTextColorKey, value);
        }

        public static string PaymentBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(PaymentBackGroundColorKey, PaymentBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(PaymentBackGroundColorKey, value);
        }

        public static string ArrivalRegisterTextColor
        {
            get => AppSettings.GetValueOrDefault(ArrivalRegisterTextColorKey, ArrivalRegisterTextColorDefault);
            set => AppSettings.AddOrUpdateValue(ArrivalRegisterTextColorKey, value);
        }

        public static string ArrivalRegisterBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(ArrivalRegisterBackGroundColorKey, ArrivalRegisterBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(ArrivalRegisterBackGroundColorKey, value);
        }

        /// <summary>
        /// The points table and leaderboard pairs use separate keys, so each area can carry its own
        /// colours.
        /// </summary>
        public static string PointsTableTextColor
        {
            get => AppSettings.GetValueOrDefault(PointsTableTextColorKey, PointsTableTextColorDefault);
            set => AppSettings.AddOrUpdateValue(PointsTableTextColorKey, value);
        }

        public static string PointsTableBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(PointsTableBackGroundColorKey, PointsTableBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(PointsTableBackGroundColorKey, value);
        }

        public static string LeaderboardTextColor
        {
            get => AppSettings.GetValueOrDefault(LeaderboardTextColorKey, LeaderboardTextColorDefault);
            set => AppSettings.AddOrUpdateValue(LeaderboardTextColorKey, value);
        }

        public static string LeaderboardBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(LeaderboardBackGroundColorKey, LeaderboardBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(LeaderboardBackGroundColorKey, value);
        }
        
        /// <summary>
        /// The membership, events and rewards pairs follow the same pattern, each stored under its
        /// own bare-name key.
        /// </summary>
        public static string MembershipTextColor
        {
            get => AppSettings.GetValueOrDefault(MembershipTextColorKey, MembershipTextColorDefault);
            set => AppSettings.AddOrUpdateValue(MembershipTextColorKey, value);
        }

        public static string MembershipBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(MembershipBackGroundColorKey, MembershipBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(MembershipBackGroundColorKey, value);
        }

        public static string EventsTextColor
        {
            get => AppSettings.GetValueOrDefault(EventsTextColorKey, EventsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(EventsTextColorKey, value);
        }

        public static string EventsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(EventsBackGroundColorKey, EventsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(EventsBackGroundColorKey, value);
        }

        public static string RewardsTextColor
        {
            get => AppSettings.GetValueOrDefault(RewardsTextColorKey, RewardsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(RewardsTextColorKey, value);
        }

        public static string RewardsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(RewardsBackGroundColorKey, RewardsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(RewardsBackGroundColorKey, value);
        }

        /// <summary>
        /// The open-active detail button colours are a text and background pair like the feature
        /// colours, under their own keys.
        /// </summary>
        public static string OpenActiveDetailButtonTextColor
        {
            get => AppSettings.GetValueOrDefault(OpenActiveDetailButtonTextColorKey, OpenActiveDetailButtonTextColorDefault);
            set => AppSettings.AddOrUpdateValue(OpenActiveDetailButtonTextColorKey, value);
        }

        public static string OpenActiveDetailButtonBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(OpenActiveDetailButtonBackGroundColorKey, OpenActiveDetailButtonBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(OpenActiveDetailButtonBackGroundColorKey, value);
        }

        /// <summary>
        /// Reads the merchant key but falls back to the payment text default, which is empty, so an
        /// unset merchant colour reads as empty text like the other colours.
        /// </summary>
        public static string MerchantTextColor
        {
            get => AppSettings.GetValueOrDefault(MerchantTextColorKey, PaymentTextColorDefault);
            set => AppSettings.AddOrUpdateValue(MerchantTextColorKey, value);
        }

        /// <summary>
        /// The fallback here is the payment background default, also empty text.
        /// </summary>
        public static string MerchantBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(MerchantBackGroundColorKey, PaymentBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(MerchantBackGroundColorKey, value);
        }

        /// <summary>
        /// The diary and news pairs are stored under their own bare-name keys and read empty until
        /// set.
        /// </summary>
        public static string DiaryTextColor
        {
            get => AppSettings.GetValueOrDefault(DiaryTextColorKey, DiaryTextColorDefault);
            set => AppSettings.AddOrUpdateValue(DiaryTextColorKey, value);
        }

        public static string DiaryBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(DiaryBackGroundColorKey, DiaryBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(DiaryBackGroundColorKey, value);
        }

        public static string NewsTextColor
        {
            get => AppSettings.GetValueOrDefault(NewsTextColorKey, NewsTextColorDefault);
            set => AppSettings.AddOrUpdateValue(NewsTextColorKey, value);
        }

        public static string NewsBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(NewsBackGroundColorKey, NewsBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(NewsBackGroundColorKey, value);
        }

        /// <summary>
        /// Pairs with AdminBackGroundButtonColor below, whose property name orders its words
        /// differently from its stored key text.
        /// </summary>
        public static string AdminButtonTextColor
        {
            get => AppSettings.GetValueOrDefault(AdminButtonTextColorKey, AdminButtonTextColorDefault);
            set => AppSettings.AddOrUpdateValue(AdminButtonTextColorKey, value);
        }

        public static string AdminBackGroundButtonColor
        {
            get => AppSettings.GetValueOrDefault(AdminBackGroundButtonColorKey, AdminBackGroundButtonColorDefault);
            set => AppSettings.AddOrUpdateValue(AdminBackGroundButtonColorKey, value);
        }

        public static string MobileAdminBackGroundButtonColor
        {
            get => AppSettings.GetValueOrDefault(MobileAdminBackGroundButtonColorKey, MobileAdminBackGroundButtonColorDefault);
            set => AppSettings.AddOrUpdateValue(MobileAdminBackGroundButtonColorKey, value);
        }

        /// <summary>
        /// The member, group and team pairs complete the per-area colour set; each reads and writes
        /// only its own key.
        /// </summary>
        public static string MemberTextColor
        {
            get => AppSettings.GetValueOrDefault(MemberTextColorKey, MemberTextColorDefault);
            set => AppSettings.AddOrUpdateValue(MemberTextColorKey, value);
        }

        public static string MemberBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(MemberBackGroundColorKey, MemberBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(MemberBackGroundColorKey, value);
        }

        public static string GroupTextColor
        {
            get => AppSettings.GetValueOrDefault(GroupTextColorKey, GroupTextColorDefault);
            set => AppSettings.AddOrUpdateValue(GroupTextColorKey, value);
        }

        public static string GroupBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(GroupBackGroundColorKey, GroupBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(GroupBackGroundColorKey, value);
        }

        public static string TeamTextColor
        {
            get => AppSettings.GetValueOrDefault(TeamTextColorKey, TeamTextColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamTextColorKey, value);
        }

        public static string TeamBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(TeamBackGroundColorKey, TeamBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(TeamBackGroundColorKey, value);
        }

        /// <summary>
        /// AvtarImage and BannerImage are stored apart from the community image URL keys above, so
        /// writing one set does not change the other.
        /// </summary>
        public static string AvtarImage
        {
            get => AppSettings.GetValueOrDefault(AvtarImageKey, AvtarImageDefault);
            set => AppSettings.AddOrUpdateValue(AvtarImageKey, value);
        }

        public static string BannerImage
        {
            get => AppSettings.GetValueOrDefault(BannerImageKey, BannerImageDefault);
            set => AppSettings.AddOrUpdateValue(BannerImageKey, value);
        }

        /// <summary>
        /// Stored under the is_premium_feature_enabled key text. The default is false, so a fresh
        /// store reads false.
        /// </summary>
        public static bool IsInChallenge
        {
            get => AppSettings.GetValueOrDefault(IsPremiumFeatureEnabledKey, IsPremiumFeatureEnabledDefault);
            set => AppSettings.AddOrUpdateValue(IsPremiumFeatureEnabledKey, value);
        }

        /// <summary>
        /// The progress path colours are a background and text pair, empty until written.
        /// </summary>
        public static string ProgressPathBackGroundColor
        {
            get => AppSettings.GetValueOrDefault(ProgressPathBackGroundColorKey, ProgressPathBackGroundColorDefault);
            set => AppSettings.AddOrUpdateValue(ProgressPathBackGroundColorKey, value);
        }

        public static string ProgressPathTextColor
        {
            get => AppSettings.GetValueOrDefault(ProgressPathTextColorKey, ProgressPathTextColorDefault);
            set => AppSettings.AddOrUpdateValue(ProgressPathTextColorKey, value);
        }

        /// <summary>
        /// Primary contact name, id, member id and payment receiver use current_community_ prefixed
        /// keys, but they are plain strings with no link to CurrentCommunityId. Switching community
        /// leaves them as written until they are replaced.
        /// </summary>
        public static string PrimaryContactName
        {
            get => AppSettings.GetValueOrDefault(PrimaryContactNameKey, PrimaryContactNameDefault);
            set => AppSettings.AddOrUpdateValue(PrimaryContactNameKey, value);
        }

        public static string PrimaryContactID
        {
            get => AppSettings.GetValueOrDefault(PrimaryContactIDKey, PrimaryContactIDDefault);
            set => AppSettings.AddOrUpdateValue(PrimaryContactIDKey, value);
        }

        public static string PrimaryContactMemberId
        {
            get => AppSettings.GetValueOrDefault(PrimaryContactMemberIdKey, PrimaryContactMemberIdDefault);
            set => AppSettings.AddOrUpdateValue(PrimaryContactMemberIdKey, value);
        }

        public static string PaymentReceiver
        {
            get => AppSettings.GetValueOrDefault(PaymentReceiverKey, PaymentReceiverDefault);
            set => AppSettings.AddOrUpdateValue(PaymentReceiverKey, value);
        }

        /// <summary>
        /// Read from the store on every access with no cache, so a change is seen by the next
        /// reader immediately. The default is false.
        /// </summary>
        public static bool AllowAnyonePostNews
        {
            get => AppSettings.GetValueOrDefault(AllowAnyonePostNewsKey, AllowAnyonePostNewsDefault);
            set => AppSettings.AddOrUpdateValue(AllowAnyonePostNewsKey, value);
        }

        /// <summary>
        /// A boolean stored under current_community_Type_key, false until written.
        /// </summary>
        public static bool IsPayAdministrator
        {
            get => AppSettings.GetValueOrDefault(IsPayAdministratorKey, IsPayAdministratorDefault);
            set => AppSettings.AddOrUpdateValue(IsPayAdministratorKey, value);
        }

        /// <summary>
        /// IsAdministrator and IsAdministratorOrOrganiser are separate keys. Setting
        /// IsAdministrator to true does not make IsAdministratorOrOrganiser true, so both have to
        /// be written for them to agree.
        /// </summary>
        public static bool IsAdministrator
        {
            get => AppSettings.GetValueOrDefault(IsAdministratorKey, IsAdministratorDefault);
            set => AppSettings.AddOrUpdateValue(IsAdministratorKey, value);
        }

        public static bool IsAdministratorOrOrganiser
        {
            get => AppSettings.GetValueOrDefault(IsAdministratorOrOrganiserKey, IsAdministratorOrOrganiserDefault);
            set => AppSettings.AddOrUpdateValue(IsAdministratorOrOrganiserKey, value);
        }

        /// <summary>
        /// A plain string read on each access; empty text means nothing has been stored yet.
        /// </summary>
        public static string GoogleApiKey
        {
            get => AppSettings.GetValueOrDefault(GoogleApiKeyKey, GoogleApiKeyDefault);
            set => AppSettings.AddOrUpdateValue(GoogleApiKeyKey, value);
        }

        /// <summary>
        /// Reads false until written.
        /// </summary>
        public static bool IsVisibleQP
        {
            get => AppSettings.GetValueOrDefault(IsVisibleQPKey, IsVisibleQPDefault);
            set => AppSettings.AddOrUpdateValue(IsVisibleQPKey, value);
        }

        /// <summary>
        /// Setter only: it writes text under AWMarkStateKey, and no getter exists to read it back.
        /// </summary>
        public static string AWMarkState
        {
            set => AppSettings.AddOrUpdateValue(AWMarkStateKey, value);
        }

        /// <summary>
        /// A public auto-property holding the current user in memory only. Nothing here writes it
        /// to the settings store, so it is null at process start, and after any restart, until
        /// assigned.
        /// </summary>
        public static UserDetailsInput _CurrentUser { get; set; }
        /// <summary>
        /// A plain pass-through to _CurrentUser, so assigning either property changes what the
        /// other returns.
        /// </summary>
        public static UserDetailsInput CurrentUser
        {
            get => _CurrentUser;
            set => _CurrentUser = value;
        }

        /// <summary>
        /// Reads false until written.
        /// </summary>
        public static bool IsCMCommunity
        {
            get => AppSettings.GetValueOrDefault(IsCMCommunityKey, IsCMCommunityDefault);
            set => AppSettings.AddOrUpdateValue(IsCMCommunityKey, value);
        }

        /// <summary>
        /// IsAppleHealthConnected and AppleHealthDataImported are independent flags, both false
        /// until written. Setting one does not change the other.
        /// </summary>
        public static bool IsAppleHealthConnected
        {
            get => AppSettings.GetValueOrDefault(IsAppleHealthConnectedKey, IsAppleHealthConnectedDefault);
            set => AppSettings.AddOrUpdateValue(IsAppleHealthConnectedKey, value);
        }
        
        public static bool AppleHealthDataImported
        {
            get => AppSettings.GetValueOrDefault(AppleHealthDataImportedKey, AppleHealthDataImportedDefault);
            set => AppSettings.AddOrUpdateValue(AppleHealthDataImportedKey, value);
        }

        public static string CurrentCommunityIdWithoutCollection
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityIdWithoutCollectionKey, CurrentCommunityIdWithoutCollectionDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityIdWithoutCollectionKey, value);
        }

        /// <summary>
        /// The community code has its own key, apart from the id, name and slug, and needs its own
        /// write.
        /// </summary>
        public static string CurrentCommunityCode
        {
            get => AppSettings.GetValueOrDefault(CurrentCommunityCodeKey, CurrentCommunityCodeDefault);
            set => AppSettings.AddOrUpdateValue(CurrentCommunityCodeKey, value);
        }

        /// <summary>
        /// Reads false until written.
        /// </summary>
        public static bool IsCommunityFollower
        {
            get => AppSettings.GetValueOrDefault(IsCommunityFollowerKey, IsCommunityFollowerDefault);
            set => AppSettings.AddOrUpdateValue(IsCommunityFollowerKey, value);
        }

        public static string MyCommunityBannerImageUrl
        {
            get => AppSettings.GetValueOrDefault(MyCommunityBannerImageUrlKey, MyCommunityBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(MyCommunityBannerImageUrlKey, value);
        }

        /// <summary>
        /// Reads its own key but falls back to the banner URL default, which is empty text.
        /// </summary>
        public static string MyCommunityHeaderImageUrl
        {
            get => AppSettings.GetValueOrDefault(MyCommunityHeaderImageUrlKey, MyCommunityBannerImageUrlDefault);
            set => AppSettings.AddOrUpdateValue(MyCommunityHeaderImageUrlKey, value);
        }
        public static string MyCommunityTextColor
        {
            get => AppSettings.GetValueOrDefault(MyCommunityTextColorKey, MyCommunityTextColorDefault);
            set => AppSettings.AddOrUpdateValue(MyCommunityTextColorKey, value);
        }

        /// <summary>
        /// Two theme colours stored as raw strings, empty until a caller writes them.
        /// </summary>
        public static string AppThemeColor1
        {
            get => AppSettings.GetValueOrDefault(AppThemeColor1Key, AppThemeColor1Default);
            set => AppSettings.AddOrUpdateValue(AppThemeColor1Key, value);
        }
        public static string AppThemeColor2
        {
            get => AppSettings.GetValueOrDefault(AppThemeColor2Key, AppThemeColor2Default);
            set => AppSettings.AddOrUpdateValue(AppThemeColor2Key, value);
        }

        /// <summary>
        /// Icon width and content width and height are stored as strings, not numbers. Callers
        /// parse them and must handle the empty default before converting.
        /// </summary>
        public static string CommuniteIconWidth
        {
            get => AppSettings.GetValueOrDefault(CommuniteIconWidthKey, CommuniteIconWidthDefault);
            set => AppSettings.AddOrUpdateValue(CommuniteIconWidthKey, value);
        }
        public static bool EnablePayments
        {
            get => AppSettings.GetValueOrDefault(EnablePaymentsKey, EnablePaymentsDefault);
            set => AppSettings.AddOrUpdateValue(EnablePaymentsKey, value);
        }
        public static string ContentWidth
        {
            get => AppSettings.GetValueOrDefault(ContentWidthKey, ContentWidthDefault);
            set => AppSettings.AddOrUpdateValue(ContentWidthKey, value);
        }
        public static string ContentHeight
        {
            get => AppSettings.GetValueOrDefault(ContentHeightKey, ContentHeightDefault);
            set => AppSettings.AddOrUpdateValue(ContentHeightKey, value);
        }

        /// <summary>
        /// Stored as text under StepCoutKey, so a count is converted to a string before writing and
        /// parsed after reading.
        /// </summary>
        public static string StepCount
        {
            get => AppSettings.GetValueOrDefault(StepCountKey, StepCoutKeydefault);
            set => AppSettings.AddOrUpdateValue(StepCountKey, value);
        }

        public static string DistanceWalkingRunning
        {
            get => AppSettings.GetValueOrDefault(DistanceWalkingRunningKey, DistanceWalkingRunningKeydefault);
            set => AppSettings.AddOrUpdateValue(DistanceWalkingRunningKey, value);
        }

        public static string DistanceCycling
        {
            get => AppSettings.GetValueOrDefault(DistanceCyclingKey, DistanceCyclingKeydefault);
            set => AppSettings.AddOrUpdateValue(DistanceCyclingKey, value);
        }

        public static string PushCount
        {
            get => AppSettings.GetValueOrDefault(PushCountKey, PushCountKeydefault);
            set => AppSettings.AddOrUpdateValue(PushCountKey, value);
        }

        public static string DistanceSwimming
        {
            get => AppSettings.GetValueOrDefault(DistanceSwimmingKey, DistanceSwimmingKeydefault);
            set => AppSettings.AddOrUpdateValue(DistanceSwimmingKey, value);
        }

        public static string ActiveEnergyBurned
        {
            get => AppSettings.GetValueOrDefault(ActiveEnergyBurnedKey, ActiveEnergyBurnedKeydefault);
            set => AppSettings.AddOrUpdateValue(ActiveEnergyBurnedKey, value);
        }

        /// <summary>
        /// Start and end are separate keys, and no ordering between them is enforced here. Either
        /// side reads as DateTime.MinValue until written.
        /// </summary>
        public static DateTime ChallengeStartDate
        {
            get => AppSettings.GetValueOrDefault(ChallengeStartDateKey, ChallengeStartDateDefault);
            set => AppSettings.AddOrUpdateValue(ChallengeStartDateKey, value);
        }

        public static DateTime ChallengeEndDate
        {
            get => AppSettings.GetValueOrDefault(ChallengeEndDateKey, ChallengeEndDateDefault);
            set => AppSettings.AddOrUpdateValue(ChallengeEndDateKey, value);
        }

        public static string AppleHelathServiceDateSwimming
        {
            get => AppSettings.GetValueOrDefault(AppleHelathServiceDateSwimmingKey, AppleHelathServiceDateSwimmingDefault);
            set => AppSettings.AddOrUpdateValue(AppleHelathServiceDateSwimmingKey, value);
        }

        public static string AppleHelathServiceDateCycling
        {
            get => AppSettings.GetValueOrDefault(AppleHelathServiceDateCyclingKey, AppleHelathServiceDateCyclingDefault);
            set => AppSettings.AddOrUpdateValue(AppleHelathServiceDateCyclingKey, value);
        }

        public static string AppleHelathServiceDateWalkingRunning
        {
            get => AppSettings.GetValueOrDefault(AppleHelathServiceDateWalkingRunningKey, AppleHelathServiceDateWalkingRunningDefault);
            set => AppSettings.AddOrUpdateValue(AppleHelathServiceDateWalkingRunningKey, value);
        }

        public static string AppleHelathServiceDateWorkout
        {
            get => AppSettings.GetValueOrDefault(AppleHelathServiceDateWorkoutKey, AppleHelathServiceDateWorkoutDefault);
            set => AppSettings.AddOrUpdateValue(AppleHelathServiceDateWorkoutKey, value);
        }

        /// <summary>
        /// Running keeps its own date apart from WalkingRunning, matching the separate running and
        /// walking-plus-running lists.
        /// </summary>
        public static string AppleHelathServiceDateRunning
        {
            get => AppSettings.GetValueOrDefault(AppleHelathServiceDateRunningKey, AppleHelathServiceDateRunningDefault);
            set => AppSettings.AddOrUpdateValue(AppleHelathServiceDateRunningKey, value);
        }

        /// <summary>
        /// Each get parses the stored JSON into a new FitBitResponseModel, so changing the returned
        /// object changes nothing stored. Assign the whole object back through the setter to
        /// persist an edit.
        /// </summary>
        public static FitBitResponseModel FitBitData
        {
            get
            {
                // A key that was never written and a key written with null both read as empty text
                // here.
                string data = AppSettings.GetValueOrDefault(FitBitDataKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    // Returns a new, empty model rather than null, so callers can read its members
                    // without a null check when nothing was stored.
                    return new FitBitResponseModel();
                }

                // Stored text that is not valid JSON for the model makes Newtonsoft throw here.
                // The setter below only ever writes JSON or empty text.
                return JsonConvert.DeserializeObject<FitBitResponseModel>(data);
            }
            set
            {
                // Starting from empty text means a null assignment clears the entry, and the next
                // get returns a new empty model.
                string data = string.Empty;
                if (value != null)
                {
                    // Uses Newtonsoft's default settings, so dates are written in ISO 8601 form.
                    data = JsonConvert.SerializeObject(value);
                }
                // Always writes, even empty text, so the key is never removed, only blanked.
                AppSettings.AddOrUpdateValue(FitBitDataKey, data);
            }
        }

        /// <summary>
        /// Same read/write cycle as FitBitData: each get returns a new list, so Add or Remove on
        /// the result persists only if the list is assigned back.
        /// </summary>
        public static List<TrackerActivity> TrackerActivityData
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(TrackerActivityListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    // Empty text yields a new list with Count 0, and a stored "[]" also
                    // deserializes to Count 0, so callers see both cases the same way.
                    return new List<TrackerActivity>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivity>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    // Default date handling (ISO 8601), unlike the detail lists below.
                    data = JsonConvert.SerializeObject(value);
                }
                AppSettings.AddOrUpdateValue(TrackerActivityListKey, data);
            }
        }
        
        /// <summary>
        /// Dates are written in the Microsoft "\/Date(...)\/" form. The getter reads with
        /// Newtonsoft's default settings, which recognise that form as well as ISO 8601, so either
        /// stored shape parses.
        /// </summary>
        public static List<TrackerActivityDetail> StepList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(StepListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    // A new settings object is built on each set; only DateFormatHandling differs
                    // from the defaults.
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                // Overwrites the whole stored list, with no append. Writing a two-entry list over
                // a stored ten-entry list leaves the next read with Count 2.
                AppSettings.AddOrUpdateValue(StepListKey, data);
            }
        }

        /// <summary>
        /// Walking-plus-running distances, same pattern as StepList under its own key.
        /// </summary>
        public static List<TrackerActivityDetail> DistanceWalkingRunningList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(DistanceWalkingRunningListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(DistanceWalkingRunningListKey, data);
            }
        }

        /// <summary>
        /// Running-only distances, kept apart from DistanceWalkingRunningList; updating one list
        /// does not touch the other.
        /// </summary>
        public static List<TrackerActivityDetail> DistanceRunningList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(DistanceRunningListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value,jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(DistanceRunningListKey, data);
            }
        }

        /// <summary>
        /// A null assignment stores empty text, so the following get returns a new empty list
        /// instead of null.
        /// </summary>
        public static List<TrackerActivityDetail> DistanceCyclingList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(DistanceCyclingListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(DistanceCyclingListKey, data);
            }
        }

        /// <summary>
        /// Each set re-encodes every entry in the list, so the cost of a write grows with the
        /// list's length, not with how much changed.
        /// </summary>
        public static List<TrackerActivityDetail> PushList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(PushListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(PushListKey, data);
            }
        }

        /// <summary>
        /// Each get deserializes the whole stored text, so two reads in a row return two distinct
        /// lists with equal contents; comparing them by reference finds them different.
        /// </summary>
        public static List<TrackerActivityDetail> DistanceSwimmingList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(DistanceSwimmingListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(DistanceSwimmingListKey, data);
            }
        }

        /// <summary>
        /// Energy entries share the TrackerActivityDetail shape with the distance lists but live
        /// under their own key.
        /// </summary>
        public static List<TrackerActivityDetail> ActiveEnergyBurnedList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(ActiveEnergyBurnedListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(ActiveEnergyBurnedListKey, data);
            }
        }

        /// <summary>
        /// Activity time entries use the same Microsoft date format on write, so they parse with
        /// the default reader like the other detail lists.
        /// </summary>
        public static List<TrackerActivityDetail> ActivityTimeList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(ActivityTimeListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(ActivityTimeListKey, data);
            }
        }

        /// <summary>
        /// The flights list follows the same empty-means-new-list rule, so a first read before any
        /// write has Count 0.
        /// </summary>
        public static List<TrackerActivityDetail> FlightsStairsList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(FlightsStairsListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(FlightsStairsListKey, data);
            }
        }

        /// <summary>
        /// For data written by its setter, this getter never returns null: a null write stores
        /// empty text, and empty text reads as a new list.
        /// </summary>
        public static List<TrackerActivityDetail> WheelchairDistanceList
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(WheelchairDistanceListKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return new List<TrackerActivityDetail>();
                }

                return JsonConvert.DeserializeObject<List<TrackerActivityDetail>>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(WheelchairDistanceListKey, data);
            }
        }

        /// <summary>
        /// The property shares its name with its type. Inside the accessors, new
        /// AppleHealthLastSync() and the generic argument resolve to the type, as C# allows when a
        /// member and its type have the same name.
        /// </summary>
        public static AppleHealthLastSync AppleHealthLastSync
        {
            get
            {
                string data = AppSettings.GetValueOrDefault(AppleHealthLastSyncKey, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    // Unset reads as a new default object, so callers see its constructor's values
                    // rather than null.
                    return new AppleHealthLastSync();
                }

                return JsonConvert.DeserializeObject<AppleHealthLastSync>(data);
            }
            set
            {
                string data = string.Empty;
                if (value != null)
                {
                    // Written with the Microsoft date format and read back with default settings,
                    // which accept that form, so dates written here parse on the next read.
                    var jsonSerializerSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
                    data = JsonConvert.SerializeObject(value, jsonSerializerSettings);
                }
                AppSettings.AddOrUpdateValue(AppleHealthLastSyncKey, data);
            }
        }
    }
}
