/*
 * Carries one add-member request, and the same type comes back as the reply inside
 * AddMemberInputResultObj.Result. The request side holds the community, the current user, the
 * member type and one of three name sets: an adult, a child with a parent, or a child alone. Each
 * child set has its date of birth and address as strings. The later fields hold duplicate flags,
 * community lists, eligibility linked data, the created member's id and the message texts.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A member to add (an adult, or a child with or without a parent's email) and the server's answer: duplicates found, linked data or eligibility still to fill, or the created member.
    /// </summary>
    public class AddMemberInput
    {
        public bool IsFromApp { get; set; }

        public string CurrentCommunityId { get; set; }

        public string CurrentUserName { get; set; }

        public MemberType CreatedMemberType { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public string ChildName { get; set; }

        public string ChildDateOfBirth { get; set; }

        public string ChildAddress { get; set; }

        public string ParentName { get; set; }

        public string ParentEmailAddress { get; set; }

        public string OnlyChildName { get; set; }

        public string OnlyChildDateOfBirth { get; set; }

        public string OnlyChildAddress { get; set; }

        /// <summary>
        /// Each IsFrom flag travels with the id that follows it: TeamId, GroupPlayManagerId,
        /// GPMGroupId, or GroupPlayId with MsuDate.
        /// </summary>
        public bool IsFormTeamHub { get; set; }

        public string TeamId { get; set; }

        public bool IsFromGroupPlayManager { get; set; }

        public string GroupPlayManagerId { get; set; }

        public bool IsFromGroupGPM { get; set; }

        public string GPMGroupId { get; set; }

        public bool IsFromSessionGPM { get; set; }

        public string GroupPlayId { get; set; }

        public string MsuDate { get; set; }

        public bool IsDuplicateNameFound { get; set; }

        /// <summary>
        /// These lists stay null unless they are assigned, since no constructor creates them.
        /// </summary>
        public List<MembersCommunities> ExistingChildMembersCommunities { get; set; }

        public List<MembersCommunities> ExistingParentsMembersCommunities { get; set; }

        public List<NameIdPair> UserCommunities { get; set; }

        public bool IsEmailAddressAlreadyExists { get; set; }

        public string HasNoCommunityMessage { get; set; }

        public bool IsAddNewUser { get; set; }

        public bool IsExistingUserSelected { get; set; }

        public string SelectedMemberEmailAddress { get; set; }

        public MemberManage MemberManage { get; set; }

        public bool IsEmailValid { get; set; }

        public bool IsLinkedDataEnable { get; set; }

        public LinkedDataPartialView CommunityLinkedData { get; set; }

        public bool IsTeamEligibilityEnable { get; set; }

        public bool IsSignUpEligibilityEnable { get; set; }

        public LinkedDataPartialViewForLinkedData UserEligibilityLinkedData { get; set; }

        public string CreatedMemberId { get; set; }

        public string LinkedMemberUserName { get; set; }

        public string SuccessMsg { get; set; }

        public string ErrorMessage { get; set; }
    }
}
