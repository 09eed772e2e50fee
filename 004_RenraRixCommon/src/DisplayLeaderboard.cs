/*
 * Defines the data shapes for showing a leaderboard. There is a request wrapper that carries ids,
 * a slug and a page number, and a large view object that holds the leaderboard's settings and its
 * rows. There are also helper shapes for qualification between linked leaderboards, and two enums
 * for group type and row state. The reply nests a LeaderboardDisplay, which holds the settings
 * plus a list of LeaderboardRow, under GetLeaderboardDispalyResultModel. The only code is
 * constructors that start some lists empty, so any list left out of a constructor stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace RenraRix.Common
{
    #region "Display Leaderboard"

    public class DisplayLeaderboard
    {
        #region "Display Leaderboard API Request"
        /// <summary>
        /// Outer request shape whose only property nests BaseCommunityInputData under the name
        /// BaseCommunityInput, which is the key it sits under when serialized by name.
        /// </summary>
        public class DispalyLeaderboardInput
        {
            public BaseCommunityInputData BaseCommunityInput { get; set; }
        }

        public class BaseCommunityInputData
        {
            public string Id { get; set; }
            public string Username { get; set; }
            public string Slug { get; set; }
            public string InnerId { get; set; }
            /// <summary>
            /// IsApplyPagination and PageNumber default to false and 0 on a new instance, so paging
            /// has to be set explicitly by the caller.
            /// </summary>
            public bool IsApplyPagination { get; set; }
            public int PageNumber { get; set; }
        }
        #endregion

        #region "Display Infomration Classes"
        public class LeaderboardDisplay : BaseCommunityView
        {
            /// <summary>
            /// Starts four lists empty so callers can add to them without null checks: Errors (not
            /// declared here, so it comes from BaseCommunityView), MessageModals,
            /// LeaderboardMembers and LeaderboardRowsForDisplay. The option lists,
            /// QulifyingToppers, QulifyingLosers, LinkedLeaderboards and ParallelHeatLeaderboards
            /// stay null until assigned.
            /// </summary>
            public LeaderboardDisplay()
            {
                Errors = new List<string>();
                MessageModals = new List<ModalProperties>();
                LeaderboardMembers = new List<SelectListItem>();
                LeaderboardRowsForDisplay = new List<LeaderboardRow>();
            }

            public string LeaderboardId { get; set; }

            public string LeaderboardSlug { get; set; }

            public string LeaderboardName { get; set; }

            public string LeaderboardDescription { get; set; }
            /// <summary>
            /// NumInputsString sits beside the integer NumInputs, and nothing here keeps the two in
            /// step, so code that sets one must set the other if both are read.
            /// </summary>
            public string NumInputsString { get; set; }

            public int NumInputs { get; set; }

            public bool IsHeat { get; set; }

            public bool InputsHaveVoid { get; set; }

            public string InputType { get; set; }

            public bool TargetAttempts { get; set; }

            public string TargetLabel { get; set; }

            /// <summary>
            /// The six labels match by number the six InputValue properties on LeaderboardRow;
            /// nothing here limits how many are used to NumInputs.
            /// </summary>
            public string InputLabel1 { get; set; }

            public string InputLabel2 { get; set; }

            public string InputLabel3 { get; set; }

            public string InputLabel4 { get; set; }

            public string InputLabel5 { get; set; }

            public string InputLabel6 { get; set; }

            public string ScoreType { get; set; }

            public string ScoreBest { get; set; }

            public string ScoreLabel { get; set; }

            public bool IncludeDate { get; set; }

            public bool IncludeTime { get; set; }

            /// <summary>
            /// A plain DateTime, so an unset date is DateTime.MinValue rather than null;
            /// IncludeDate and IncludeTime are separate flags and do not change this value.
            /// </summary>
            public DateTime LeaderboardDate { get; set; }

            public string Location { get; set; }

            public int NumQualifiers { get; set; }

            public string Team { get; set; }

            /// <summary>
            /// Three value and label pairs; NumExtraFields is a separate count and is not derived
            /// from which pairs are filled.
            /// </summary>
            public string ExtraData1 { get; set; }

            public string ExtraData1Label { get; set; }

            public string ExtraData2 { get; set; }

            public string ExtraData2Label { get; set; }

            public string ExtraData3 { get; set; }

            public string ExtraData3Label { get; set; }

            public string AdminOnly { get; set; }

            /// <summary>
            /// HasGuaranteed, GuaranteedPlaces and NonGuaranteedPlaces are independent, and no code
            /// here checks that the place counts agree with the flag or with NumQualifiers.
            /// </summary>
            public bool HasGuaranteed { get; set; }

            public int GuaranteedPlaces { get; set; }

            public int NonGuaranteedPlaces { get; set; }

            /// <summary>
            /// Defaults to AllMembers, the first enum member, when never set.
            /// </summary>
            public LeaderboardSelectedGroupTypeIdEnum SelectedGroupTypeId { get; set; }

            public string SelectedGroupId { get; set; }

            public string LeaderboardType { get; set; }

            public string TargetValue { get; set; }

            public List<LeaderboardRow> LeaderboardRowsForDisplay { get; set; }

            public IList<string> InputTypeOptions { get; set; }

            public IList<string> ScoreBestOptions { get; set; }

            public IList<string> ScoreTypeOptions { get; set; }

            public IList<string> NumInputsOptions { get; set; }

            public List<ModalProperties> MessageModals { get; set; }

            public bool CommunityHasCompetitionManagement { get; set; }

            public string EmbedUrl { get; set; }

            public string JoinUpUrl { get; set; }

            public int ModalId { get; set; }

            /// <summary>
            /// A public field rather than a property, so code that reflects only over properties
            /// does not see it; the constructor's assignment replaces the list made by this
            /// initializer.
            /// </summary>
            public List<SelectListItem> LeaderboardMembers = new List<SelectListItem>();

            public bool IsNewTarget { get; set; }

            public int GroupMembersCount { get; set; }

            public bool DisableSaveLeaderboard { get; set; }

            public int NumExtraFields { get; set; }

            public List<int> QulifyingToppers { get; set; }

            public List<int> QulifyingLosers { get; set; }

            public List<LinkedLeaderboardsQualifiers> LinkedLeaderboardsQualifiers { get; set; }

            public LinkedLeaderboardsQualifyingLosers LinkedLeaderboardsQualifyingLosers { get; set; }

            public List<string> LinkedLeaderboards { get; set; }

            public List<string> ParallelHeatLeaderboards { get; set; }

            public int MembersCountForApp { get; set; }
        }

        public class LinkedLeaderboardsQualifiers
        {

            /// <summary>
            /// Only LeaderboardIds is created empty; Positions stays null until assigned.
            /// </summary>
            public LinkedLeaderboardsQualifiers()
            {
                LeaderboardIds = new List<string>();
            }

            public List<string> LeaderboardIds { get; set; }

            public List<int> Positions { get; set; }
        }

        public class LinkedLeaderboardsQualifiersInput
        {
            public LinkedLeaderboardsQualifiersInput()
            {
                LeaderboardIds = new List<string>();
                // PositionsFrom starts at 1 while PositionsTo stays 0, so a new instance reads
                // From 1, To 0 until PositionsTo is set.
                PositionsFrom = 1;
            }

            public List<string> LeaderboardIds { get; set; }

            public int PositionsFrom { get; set; }

            public int PositionsTo { get; set; }
        }

        public class LinkedLeaderboardsQualifyingLosers
        {
            /// <summary>
            /// NumberOfQualifyingLosers defaults to 0 and LeaderboardIds starts as an empty list.
            /// </summary>
            public LinkedLeaderboardsQualifyingLosers()
            {
                LeaderboardIds = new List<string>();
            }

            public int NumberOfQualifyingLosers { get; set; }

            public List<string> LeaderboardIds { get; set; }
        }
        #endregion

        #region Leaderboard Request / Response Model
        public class GetLeaderboardDispalyResultModel
        {
            /// <summary>
            /// The whole view sits under the property name LeaderboardDisplay in this result.
            /// </summary>
            public DisplayLeaderboard.LeaderboardDisplay LeaderboardDisplay { get; set; }
        }

        public class LeaderboardParticipant
        {
            public string Id { get; set; }

            public string TeamId { get; set; }
        }
        #endregion

        #region Leaderboard Row View
        public class LeaderboardRow
        {
            public string Id { get; set; }

            /// <summary>
            /// ParticipantPosition and ParticipantRowNumber are separate ints, and nothing here
            /// derives one from the other.
            /// </summary>
            public int ParticipantPosition { get; set; }

            public int ParticipantRowNumber { get; set; }

            public string ParticipantId { get; set; }

            public string ParticipantName { get; set; }

            public string ParticipantTeamName { get; set; }

            /// <summary>
            /// Defaults to Active, the first enum member, when never set.
            /// </summary>
            public LeaderboardRowStateEnum RowState { get; set; }

            public int RowPerformance { get; set; }

            public string TargetValueForRow { get; set; }

            /// <summary>
            /// Input, result and extra values are all strings, so any number formatting or parsing
            /// happens outside this class.
            /// </summary>
            public string InputValue1 { get; set; }

            public string InputValue2 { get; set; }

            public string InputValue3 { get; set; }

            public string InputValue4 { get; set; }

            public string InputValue5 { get; set; }

            public string InputValue6 { get; set; }

            public string ResultValue { get; set; }

            public string ExtraField1Value { get; set; }

            public string ExtraField2Value { get; set; }

            public string ExtraField3Value { get; set; }

            public bool CanEditResult { get; set; }
        }
        #endregion

        #region Message Like Javascript, ModalPorperties view and other misc classes

        /// <summary>
        /// Members are numbered 0 to 3 in declaration order; wherever values are stored or sent as
        /// integers, reordering or inserting members changes what a stored number means.
        /// </summary>
        public enum LeaderboardSelectedGroupTypeIdEnum
        {
            AllMembers,
            NewGroup,
            Teams,
            Signup
        }

        /// <summary>
        /// Ten states numbered 0 to 9 in declaration order, with the same caution on reordering; a
        /// name-based serializer emits Played_Winner with its underscore.
        /// </summary>
        public enum LeaderboardRowStateEnum
        {
            Active,
            Complete,
            Locked,
            LockSuccess,
            LockFail,
            NotAttempted,
            Next,
            Played,
            Played_Winner,
            Winner
        }
        #endregion
    }

    #endregion
}
