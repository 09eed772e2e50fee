/*
 * Result models for linked user data and for applying to a team. Each reply type has a small Obj
 * wrapper that nests it under Result or result. The team-application result reports per-group and
 * per-rule outcomes as GroupPassed and AndOrRules items, and can carry one RALRINORUserLinkedData
 * record.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class RalrinorLinkedDataResponse
    {
        /// <summary>
        /// Errors starts empty, so callers can enumerate it even when Success is true and no errors
        /// came back.
        /// </summary>
        public RalrinorLinkedDataResponse()
        {
            Errors = new List<string>();
        }

        public bool Success { get; set; }

        public List<string> Errors { get; set; }

        public string Messsage { get; set; }

        public string UserID { get; set; }
    }

    public class RalrinorLinkedDataResponseObj
    {
        public RalrinorLinkedDataResponse Result { get; set; }
    }

    /// <summary>
    /// All lists start empty, so they can be iterated even when the reply omits them.
    /// RalrinorUserLinkedData is not created here and may be null.
    /// </summary>
    public class ReturnResultForApplyforTeamModel
    {
        public ReturnResultForApplyforTeamModel()
        {
            this.AllGroups = new List<GroupPassed>();
            this.AnyGroups = new List<GroupPassed>();
            this.AllANDRules = new List<AndOrRules>();
            this.AllORRules = new List<AndOrRules>();
            this.AnyANDRules = new List<AndOrRules>();
            this.AnyORRules = new List<AndOrRules>();
            IxvodexUniversityList = new List<string>();
            RalrinorSchoolList = new List<string>();
        }

        /// <summary>
        /// Both bools default to false when the reply omits them.
        /// </summary>
        public bool Joined { get; set; }

        public string Message { get; set; }

        public List<GroupPassed> AllGroups { get; set; }

        public List<GroupPassed> AnyGroups { get; set; }

        /// <summary>
        /// Four lists of AndOrRules, split by the All/Any and AND/OR prefixes; each item records
        /// its own IsSatisfy outcome.
        /// </summary>
        public List<AndOrRules> AllANDRules { get; set; }

        public List<AndOrRules> AllORRules { get; set; }

        public List<AndOrRules> AnyANDRules { get; set; }

        public List<AndOrRules> AnyORRules { get; set; }

        public string GroupType { get; set; }

        public RALRINORUserLinkedData RalrinorUserLinkedData { get; set; }

        public string CommunityType { get; set; }

        public string CurrentUserId { get; set; }

        public bool IsCurrentUserCategoryAdmin { get; set; }

        public bool AlreadyJoinedTeam { get; set; }

        /// <summary>
        /// These two are public fields, not properties. Tools that only bind or serialize
        /// properties skip them.
        /// </summary>
        public List<string> IxvodexUniversityList;

        public List<string> RalrinorSchoolList;
    }

    /// <summary>
    /// Alternate wrapper for a reply whose result is a plain string; its property name is lowercase
    /// result.
    /// </summary>
    public class ReturnResultForApplyforTeamStringObj
    {
        public string result { get; set; }
    }

    public class ReturnResultForApplyforTeamObj
    {
        public ReturnResultForApplyforTeamModel Result { get; set; }
    }

    /// <summary>
    /// Membership outcome for one named group.
    /// </summary>
    public class GroupPassed
    {
        public bool IsMember { get; set; }

        public string GroupName { get; set; }
    }

    /// <summary>
    /// Outcome for one rule: the field and value it checks, a display label, and whether it was
    /// satisfied.
    /// </summary>
    public class AndOrRules
    {
        public bool IsSatisfy { get; set; }

        public string FieldName { get; set; }

        public string Value { get; set; }

        public string Label { get; set; }
    }

    /// <summary>
    /// Linked personal record. CourseEndDate and DateOfBirth are strings, so no date parsing or
    /// format check happens here.
    /// </summary>
    public class RALRINORUserLinkedData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsStudent { get; set; }

        public string TelNo { get; set; }

        public string Gender { get; set; }

        public string UniversityName { get; set; }

        public string UniversityEmail { get; set; }

        public string CourseEndDate { get; set; }

        public string DateOfBirth { get; set; }

        public string SchoolName { get; set; }

        public bool ShowDialog { get; set; }

        public bool OptIn1 { get; set; }

        public bool OptIn2 { get; set; }

        public bool OptIn3 { get; set; }

        public bool OptIn4 { get; set; }
    }

    /// <summary>
    /// Result is a public field holding a KeyValuePair struct. Until it is assigned, both Key and
    /// Value are null.
    /// </summary>
    public class ReturnKeyValue
    {
        public System.Collections.Generic.KeyValuePair<string, string> Result;
    }
}
