using System.Collections.Generic;
using System.Linq;

namespace RenraRix.Common
{
    public class UserDataFieldForMobile
    {
        public string FieldName { get; set; }
        public string Label { get; set; }
        public string LabelLink { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// added for below Customdatatypes
        /// "CustomEmailAddress" for checking Email Validations
        /// "CustomPhoneNumber" for checking PhoneNumber Validation
        /// "CustomPassword" for checking Password Validation
        /// </summary>
        public string CustomDataType { get; set; }
        /// <summary>
        /// IsRequired of true will return null if value is empty
        /// </summary>
        public bool IsRequired { get; set; }
        public bool CanEdit { get; set; }
        public string HelpText { get; set; }
        public string ValidList { get; set; }
        public bool DisplayIfNull { get; set; }
        public List<string> Sports { get; set; }
        public List<string> DisplayViews { get; set; }

        public List<UserDataFieldValidation> Validation { get; set; }
        public string UsersValue { get; set; }
        public bool Isvalid { get; set; }
        /// <summary>
        /// This value will set to true incase of if DataType is set to "Custom Value" 
        /// and if number of custom data list is more than 30
        /// In this case we'll use typeahead option to pick value from drop down
        /// </summary>
        public bool Typeahead { get; set; }
        public List<SmartGroupRuleForMobile> AndRules { get; set; }
        public List<SmartGroupRuleForMobile> OrRules { get; set; }
        public SmartGroupRuleForMobile Rule { get; set; }
        /// <summary>
        /// Referes to datafields that should be added into report consideration
        /// Data fields with OnProfile set to true
        /// </summary>
        public bool IsReportField { get; set; }
        /// <summary>
        /// Stores the lookup list that's specifically assigned to datafield of type CustomValue
        /// This is added for improvements  in controller
        /// </summary>
        public List<string> Lookups { get; set; }
        /// <summary>
        /// This'll store wheather or not datafield has the option to create on the fly option 
        /// </summary>
        public bool IsCreateOption { get; set; }
        public bool MultiSelect { get; set; }
        /// <summary>
        /// If Certain data of one table is linked to other , the value stored here is used to dispaly the linked table
        /// </summary>
        public string LinkedDataBracket { get; set; }
        public List<ValueToFields> DependentFields { get; set; }
        /// <summary>
        /// Admin able to edit/override data even if datafield is hidden on profile
        /// </summary>
        public bool AdminEdit { get; set; }
        /// <summary>
        /// if true, then  record any changes to the user data made by admins
        /// </summary>
        public bool Audit { get; set; }
        public bool NetworkAdminCanEdit { get; set; }
        public bool ReloadIfNull { get; set; }
        public bool Hidden { get; set; }
        public bool IsFromDependentSoHide { get; set; }
        public bool IsActivationField { get; set; }
        /// <summary>
        /// if true, include this data field in license card printing 
        /// </summary>
        public bool LicenseCardInclude { get; set; }
        /// <summary>
        /// Hide true/false indicators on Edit Profile screen
        /// </summary>
        public bool HideDependentTickCross { get; set; }

    }

    public class ValueToFields
    {
        public string Value { get; set; }
        public List<string> Fields { get; set; }

    }

    

    

    public class UserDataFieldValidation
    {
        public string OperatorName { get; set; }

        public string OperatorValue { get; set; }
        public bool CheckIsNotNull { get; set; }

        public string ValidationText { get; set; }
        public bool DisplayValidationText { get; set; }

    }

    public class ValidLists
    {
        public string FieldName { get; set; }
        public List<string> ValidList { get; set; }
    }
    
    public class LinkedDataPartialViewForLinkedData : BaseCommunityView
    {
        /// <summary>
        /// Starts the group and valid-list collections empty so a fresh instance has no null lists.
        /// These lists can still be set to null later, which is why AndGroupsAndOrGroups checks for
        /// null.
        /// </summary>
        public LinkedDataPartialViewForLinkedData()
        {
            ListOfValidLists = new List<ValidLists>();
            AndGroups = new List<EligibilityGroupDetail>();
            OrGroups = new List<EligibilityGroupDetail>();
        }
        public string TeamId { get; set; }
        public string TeamTypeId { get; set; }
        public string TeamCategoryId { get; set; }
        public string TeamCategoryName { get; set; }
        public string CurrentViewString { get; set; }
        public string CurrentUriString { get; set; }
        public bool IsModal { get; set; }

        public bool IsAppliedMember { get; set; }

        public bool IsPaygate { get; set; }
        public bool IsDeferrable { get; set; }
        public bool IsAllowedOffline { get; set; }
        public bool HasOfflineFunds { get; set; }
        public double Amount { get; set; }
        public bool UserHasPaid { get; set; }
        public bool DeferPayment { get; set; }
        public bool MustBeTeamAdmin { get; set; }
        /// <summary>
        /// if true, then maximum number of entrants allowed for person to enter, has been reached.
        /// False, then extra signups are still allowed.  
        /// This can happen in edge cases where an individual may registration of behalf of several swimmers and some of them want to wait-list and other left for manual assigment.
        /// </summary>
        public bool MaxEntrantsReached { get; set; }

        //value should filled if UserData to display is returned empty
        public List<UserDataFieldForMobile> UserData { get; set; }
        /// <summary>
        /// Phase3 changes to return List<UserDataFieldForMobile> from backend for mobile
        /// </summary>
        public List<UserDataFieldForMobile> UserDataForMobile { get; set; }
        /// <summary>
        /// Phase3 changes to send list of valid lists for linkedDataId  
        /// </summary>
        public List<ValidLists> ListOfValidLists { get; set; }

        public string Source { get; set; }
        public string StripeAccountId { get; set; }
        public string StripePublicKey { get; set; }

        public string CIUrl { get; set; }


        public string loginFormData { get; set; }
        public string registerFormData { get; set; }


        public string CommunityId { get; set; }
        /// <summary>
        /// A separate property from CommunityId; nothing here keeps the two in sync.
        /// </summary>
        public string CommunityId1 { get; set; }


        public bool isActiveMember { get; set; }
        public bool IsLinkeDataAvailable { get; set; }
        public string TargetViewName { get; set; }
        public string CommunitySlug { get; set; }
        public bool JoinSuccess { get; set; }
        public bool ApplySuccess { get; set; }

        public List<EligibilityGroupDetail> AndGroups { get; set; }
        public List<EligibilityGroupDetail> OrGroups { get; set; }

        /// <summary>
        /// List<EligibilityGroupDetail> That includes Both And and Or Groups ordered
        /// </summary>
        public List<EligibilityGroupDetail> AndGroupsAndOrGroups
        {
            get
            {
                if (AndGroups != null && AndGroups.Count > 0 && OrGroups != null && OrGroups.Count > 0)
                {
                    // Concat keeps AndGroups ahead of OrGroups; callers that rely on this ordering
                    // would break if it were reversed.
                    return AndGroups.Concat(OrGroups).ToList();
                }
                else if (AndGroups != null && AndGroups.Count > 0)
                {
                    return AndGroups;
                }
                else if (OrGroups != null && OrGroups.Count > 0)
                {
                    return OrGroups;
                }
                else
                {
                    return null;
                }
            }

        }


        public bool UserNotActive { get; set; }
        /// <summary>
        /// List of Mobile UserData Fields to be display after elgibility check true
        /// </summary>
        public List<UserDataFieldForMobile> UserDataToDisplayForMobile { get; set; }
        /// <summary>
        /// Which returns as true if team data has been set
        /// </summary>
        public bool IsTeamAdmin { get; set; }
        /// <summary>
        /// for microsite 
        /// </summary>
        public List<LinkedDataUrlsForMobile> LinksForMobile { get; set; }

        /// <summary>
        /// Holds UserDataField items, while UserDataToDisplayForMobile holds UserDataFieldForMobile
        /// items. They are two separate lists and are not converted into each other here.
        /// </summary>
        public List<UserDataField> UserDataToDisplay { get; set; }
        public bool AdminOverride { get; set; }
        public string Flag { get; set; }
        public string LinkedDataId { get; set; }
        public TeamApply TeamApply { get; set; }
        public string ExtraData { get; set; }
        public bool IsSuccess { get; set; }

    }

    public class LinkedDataPartialViewForLinkedDataObj
    {
        public LinkedDataPartialViewForLinkedData LinkedDataPartialViewForLinkedData { get; set; }

    }

    public class LinkedDataPartialViewForLinkedDataResultObj
    {
        public LinkedDataPartialViewForLinkedData Result { get; set; }

    }

    public class LinkedDataUrlsForMobile
    {
        public string Text { get; set; }

        public string Link { get; set; }



    }


    /// <summary>
    /// Request body for a team eligibility check. The bool and int members default to false and 0
    /// when the client leaves them out.
    /// </summary>
    public class TeamEligibilityInput
    {
        public string TeamTypeId { get; set; }
        public string TeamCategoryId { get; set; }
        public string TeamId { get; set; }
        public string MemberId { get; set; }
        public string Flag { get; set; }
        public string CurrentView { get; set; }
        public string CommunityId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// If True that means User Has a Offline Payment Amount to Join a Team
        /// </summary>
        public bool UserHasOfflinePayment { get; set; }

        /// <summary>
        /// If True that means user has Paid the Amount to join a team
        /// </summary>
        public bool UserHasPaid { get; set; }

        /// <summary>
        /// If True that means user is going to defer the payment (to pay later) to join a team
        /// </summary>
        public bool DeferPayment { get; set; }

        /// <summary>
        /// If user is going to Apply for a Competiton or event, ‘competitionId’ should be sent
        /// </summary>
        public string CompetitionId { get; set; }
        /// <summary>
        /// Could Be Null if not a Parent
        /// If User is a Parent, the Parent Can Create More Teams on Other User’s Behalf
        /// NumberOfTeamsToCreate – Indidcates how many teams Parent wants to Create
        /// </summary>
        public int NumberOfTeamsToCreate { get; set; }

        /// <summary>
        /// If a Team is associated with TeamCategory and CaptainId, If true CaptainId Should be sent
        /// </summary>
        public string CaptainId { get; set; }

        /// <summary>
        /// If true Don't Free pass to join a Team
        /// If false, Free Pass to Join a Team
        /// </summary>
        public bool DirectEntry { get; set; }


    }

    public class TeamEligibilityInputObj
    {
        public TeamEligibilityInput TeamEligibilityInput { get; set; }
    }


    /// <summary>
    /// Same shape as EligibilityGroupDetail except that CommunityGroup is a CommunityGroup rather
    /// than a Group. The two are not interchangeable during deserialization.
    /// </summary>
    public class EligibilityGroupDetailForMobile
    {
        public EligibilityGroupDetailForMobile()
        {
            AndUserDataFields = new List<UserDataField>();
            OrUserDataFields = new List<UserDataField>();
            DisplayFieldsToCompare = new List<UserDataField>();
        }

        public CommunityGroup CommunityGroup { get; set; }

        public List<UserDataField> AndUserDataFields { get; set; }
        public List<UserDataField> OrUserDataFields { get; set; }

        public bool IsValid { get; set; }

        public List<UserDataField> DisplayFieldsToCompare { get; set; }
    }

    public class EligibilityGroupDetail
    {
        /// <summary>
        /// All three field lists start empty, so callers can add to them without a null check
        /// unless something assigns null.
        /// </summary>
        public EligibilityGroupDetail()
        {
            AndUserDataFields = new List<UserDataField>();
            OrUserDataFields = new List<UserDataField>();
            DisplayFieldsToCompare = new List<UserDataField>();
        }

        public Group CommunityGroup { get; set; }

        public List<UserDataField> AndUserDataFields { get; set; }
        public List<UserDataField> OrUserDataFields { get; set; }

        public bool IsValid { get; set; }

        public List<UserDataField> DisplayFieldsToCompare { get; set; }

    }


    public class Group
    {
        /// <summary>
        /// Every list starts empty so membership and sport checks can enumerate them directly.
        /// </summary>
        public Group()
        {
            SportsList = new List<string>();
            EntryGroups = new List<string>();
            CommunityCategoryIds = new List<string>();
            AllGroupList = new List<string>();
            AnyGroupList = new List<string>();
        }

        public string Id { get; set; }
        public string CommunityId { get; set; }
        public string CommunityType { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public string Description { get; set; }
        public bool AdminOnly { get; set; }
        public CreatedBy CreatedBy { get; set; }
        public bool SmartGroup { get; set; }
        public bool DefaultSignupsAnd { get; set; }
        public bool DefaultSignupsOr { get; set; }
        public List<string> EntryGroups { get; set; }
        public bool Hidden { get; set; }
        public List<string> AnyGroupList { get; set; }
        public List<string> AllGroupList { get; set; }
        public List<string> SportsList { get; set; }
        public List<string> CommunityCategoryIds { get; set; }
        public bool Share { get; set; }
        public bool Reporting { get; set; }
        public bool IsPreset { get; set; }
        public int MemberCount { get; set; }
    }

    public class SmartGroupRuleForMobile
    {
        public string FieldName { get; set; }
        public RuleOperator Operator { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Needed for between Operators
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// Needed for between Operators
        /// </summary>
        public string OtherValue { get; set; }
    }

    /// <summary>
    /// Result of validating a form. UserData and UserDataForMobile carry the fields that failed,
    /// and the ToDisplay lists carry the fields to render. Unlike the eligibility view, nothing
    /// here is initialised, so every list may be null.
    /// </summary>
    public class ValidCheckModel
    {

        /// <summary>
        /// Changes defined for phase3
        /// IsFormValid to send the validity of the form data
        /// UserData to send List of UserData that contains information regarding user fields that didn't satisfy the validation criteria
        /// UserDataForMobile to send List of UserDataFieldForMobile that contains information regarding user fields that didn't satisfy the validation criteria
        /// UserDataToDisplay to send List of UserData (list of UserData that should be displayed on the form)
        /// UserDataToDisplayForMobile to send List of UserDataFieldForMobile (list of UserData that should be displayed on the form)
        /// </summary>
        public List<UserDataField> UserDataToDisplay { get; set; }
        public bool IsFormValid{ get; set; }
        public List<UserDataField> UserData { get; set; }
        public List<UserDataFieldForMobile> UserDataForMobile { get; set; }
        public List<UserDataFieldForMobile> UserDataToDisplayForMobile { get; set; }
        public List<SelectListItem> ListOfFieldsValue { get; set; }

        public string TeamId { get; set; }
        public string MemberId { get; set; }
        public string CommunityId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string Id { get; set; }
        public string ApplyText { get; set; }
    }

    /// <summary>
    /// Wrapper whose member is named validCheckModel in camelCase, so the JSON key must match that
    /// casing.
    /// </summary>
    public class ValidCheckModelObj
    {
        public ValidCheckModel validCheckModel { get; set; }
    }


    public class ValidCheckModelResultObj
    {
        public ValidCheckModel Result { get; set; }
    }

    /// <summary>
    /// Inputs and results for the inactive or duplicate member check. Both member lists, the valid
    /// lists and UserDataForApp start empty so results can be appended without null checks.
    /// </summary>
    public class CheckUserInActiveInput
    {

        public CheckUserInActiveInput()
        {
            InActiveChildMember = new List<InActiveMemberDetails>();
            InActiveStandardMember = new List<InActiveMemberDetails>();

            ListOfValidLists = new List<ValidLists>();
            UserDataForApp = new List<UserDataFieldForMobile>();

        }
        public string Token { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string CommunityId { get; set; }
        public string CommunityType { get; set; }
        public bool IsDuplicateNotFound { get; set; }
        public List<InActiveMemberDetails> InActiveChildMember { get; set; }
        public List<InActiveMemberDetails> InActiveStandardMember { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public MemberManage SelectedMember { get; set; }
        public bool IsfromSearchFilter { get; set; }
        public List<ValidLists> ListOfValidLists { get; set; }

        public bool IsLinkedDataSetEnable { get; set; }
        public List<UserDataFieldForMobile> UserDataForApp { get; set; }
        public bool IsFromConfirmInvitation { get; set; }
    }

    /// <summary>
    /// Each EmailAddress and DateOFBirth has a matching Valid version held as a separate string.
    /// Nothing in this class links or checks one against the other.
    /// </summary>
    public class InActiveMemberDetails
    {
        public string UserId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public bool IsChildMember { get; set; }
        public bool IsStandardMember { get; set; }
        public string EmailAddress { get; set; }
        public string ValidEmailAddress { get; set; }
        public string DateOFBirth { get; set; }
        public string ValidDateOFBirth { get; set; }

        public string UserLinkedDataId { get; set; }

        /// <summary>
        /// Not initialised here, unlike on CheckUserInActiveInput, so it may be null.
        /// </summary>
        public List<UserDataFieldForMobile> UserDataForApp { get; set; }
        public bool IsAllDataValid { get; set; }

        public string ProfileURL { get; set; }

    }

    /// <summary>
    /// Carries a plain Password string along with the other override details.
    /// </summary>
    public class MemberOverrideInput
    {
        public string CommunityCode { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SelectedMemberUserId { get; set; }
        public bool IsFromConfirmInvitation { get; set; }
        public string CurrentUserName { get; set; }
        public string ExistingUserLinkedDataSetId { get; set; }
        public string CommunityType { get; set; }
    }

    public class MembershipRequestOutput
    {
        public string Message { get; set; }
        public bool IsRequester { get; set; }
    }


}
