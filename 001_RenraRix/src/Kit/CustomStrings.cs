/*
 * Fixed display texts as const fields. They are compiled into every caller as literals, so a
 * changed text reaches other assemblies only when those are rebuilt.
 */
namespace RenraRix
{
    /// <summary>
    /// Fixed texts of the app: labels, placeholders, headers and messages.
    /// </summary>
    public static class CustomStrings
    {
        public const string SynoRexUrl = "www.synorex.com";
        public const string TorraDexText = "TorraDex";
        public const string AWFinderText = "Activity Finder";

        // Menu
        public const string HomeTxt = "Home";
        public const string backtoFindertxt = "Back to finder";
        public const string MyCommunitiesTxt = "My communities";
        public const string MyActivitiesTxt = "My activities";
        public const string MyTeamsTxt = "My teams";
        public const string MyDetailsTxt = "My details";
        public const string BookingHistoryTxt = "Booking history";
        public const string ChangePwdTxt = "Change password";
        public const string HelpSupportTxt = "Help & support";
        public const string FitnessTrackerTxt = "Fitness trackers";
        public const string LogoutTxt = "Logout";
        public const string HistoryTxt = "History";
        public const string FindNewCommunityTxt = "Find a new community";
        public const string LinkedToOrganisationTxt = "Linked to organisation";
        public const string PrivateTxt = "Private";
        public const string currentUserTxt = "Current user";
        public const string addNewLinkedAccTxt = "Add new linked account";

        // Common
        public const string Save = "Save";
        public const string Cancel = "Cancel";
        /// <summary>
        /// Common_Details, Tournament_Details and PlayeLadder_Details all hold the same word but
        /// are independent fields.
        /// </summary>
        public const string Common_Details = "Details";
        public const string AboutLabelText = "About";
        public const string Payments = "Payments";
        public const string Fixtures = "Fixtures";
        public const string Stats_Stats = "Stats";
        public const string SelectCountry = "Select country";
        public const string SearchTextPlaceHolder = "Search";
        public const string SearchTextMyActivity = "Search my activities";
        public const string SearchMembers = "Search members";
        public const string SearchForMember = "Search for a member";
        public const string SearchForNewCommunity = "Search for a new community";
        public const string Location_Placeholder = "Location";
        public const string Description_Placeholder = "Description";
        public const string NotloggedInStoreMsg = "Please log in to the store to continue.";

        // Community
        public const string CreateCommunity = "Create community";
        public const string EditCommunity = "Edit community";
        public const string CreateCommunityButtonText = "Create a community";
        /// <summary>
        /// This and the two following messages end with a space, so a community name appended
        /// directly stays separated from the text; trimming that space would join the words.
        /// </summary>
        public const string CommunityJoinMessage = "You have joined ";
        public const string CommunityFollowMessage = "You are now following ";
        public const string CommunityUnFollowMessage = "You are no longer following ";
        public const string CommunityLeaveMessage = "You have left the community.";
        /// <summary>
        /// Upper-case field labels for the community form; each constant's text matches its name
        /// with underscores shown as spaces.
        /// </summary>
        public const string NAME = "NAME";
        public const string TYPE = "TYPE";
        public const string SPORT = "SPORT";
        public const string LOCATION = "LOCATION";
        public const string POSTCODE = "POSTCODE";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string PRIMARY_CONTACT = "PRIMARY CONTACT";
        public const string NETWORK_CODE = "NETWORK CODE";
        public const string PRIVATE = "PRIVATE";
        public const string WEBSITE = "WEBSITE";
        public const string FACEBOOK = "FACEBOOK";
        public const string TWITTER = "TWITTER";
        public const string INSTAGRAM = "INSTAGRAM";

        // News
        public const string NewsBody = "Write your news here";
        public const string News_PostButton = "Post";
        public const string AllMembers_Group_Text = "All Members";

        // Messages
        public const string MessageView_Message_Header = "Message";
        public const string MessageView_SendMessage_Label = "Send message";
        public const string MessageView_Group_Label = "Group";
        public const string MessageView_Subject_Placeholder = "Subject";
        public const string MessageView_Message_Placeholder = "Message";
        public const string MessageView_Comment_Placeholder = "Write a comment";
        public const string MessageView_Send_Button = "Send";
        public const string MessageView_Cancel_Button = "Cancel";
        public const string MessageView_No_Member_ErrorMessage = "Please select at least one member.";

        // Just play
        public const string ManageJustPlay_Notes_Label = "Notes";
        public const string ManageJustPlay_Location_Map_Label = "Location (map)";
        public const string ManageJustPlay_Location_Non_Map_Label = "Location";
        public const string ManageJustPlay_URL_Label = "URL";
        public const string ManageJustPlay_Members_Label = "Members";
        public const string ManageJustPlay_Groups_Label = "Groups";
        public const string ManageJustPlay_Number_Of_People_Label = "Number of people";
        public const string ManageJustPlay_Invite_Label = "Invite";
        public const string ManageJustPlay_Invitation_Label = "Invitation";
        public const string ManageJustPlay_Invite_Members_In_Order_Label = "Invite members in order of preference";
        /// <summary>
        /// This and SaveInvitationHelpText are whole sentences, unlike the short labels around
        /// them.
        /// </summary>
        public const string InviteOrderOfPreferenceHelpText = "Invitations go out one at a time in the order of the list; the next member is invited when the previous one declines.";
        public const string SaveInvitationHelpText = "Saves the invitation so it can be sent again later.";
        public const string Qp_Description_P1 = "Set up a quick game and invite members to join.";
        public const string Qp_Description_P2 = "Members receive the invitation and can accept or decline it.";
        public const string ManageFixtureMessage_Notes_Label = "Notes";

        // Fixtures and results
        public const string FixtureHeaderText = "Upcoming fixtures";
        public const string FixtureFilterHeaderText = "Filter fixtures";
        public const string ResultFilterHeaderText = "Results";
        public const string ResultScreen_SelectResult = "Select result";
        public const string FixtureCalender_FromDate = "From date";
        public const string FixtureCalender_ToDate = "To date";
        /// <summary>
        /// Both of these texts end with a colon and a space, so a number appended to them reads as
        /// a label and value.
        /// </summary>
        public const string PointsAdjustmentTxt = "Points adjustment: ";
        public const string ScoredifferenceTxt = "Score difference: ";

        // Tournament
        public const string Tournament_Board = "Board";
        public const string Tournament_Details = "Details";
        public const string Tournament_Playby = "Play by";
        public const string Tournament_Number_Of_Match = "Number of matches";
        public const string Tournament_DisplaySignUpSheet = "Sign-up sheet";
        public const string SignUpSheet_SelfSignUp = "Sign me up";

        // Player league
        public const string PlayerLeague_Position = "Pos";
        public const string PlayerLeague_Name = "Name";
        public const string PlayerLeague_Played = "P";
        public const string PlayerLeague_Won = "W";
        public const string PlayerLeague_Drawn = "D";
        public const string PlayerLeague_Lost = "L";
        public const string PlayerLeague_Points = "Pts";
        public const string PlayerLeague_NetRunRate = "NRR";
        public const string PlayerLeague_Adjusted = "Adj";
        public const string PlayerLeague_AdjustedComment = "Adjustment comment";

        // Player ladder
        public const string PlayeLadder_Ladder = "Ladder";
        public const string PlayeLadder_Details = "Details";
        public const string PlayeLadder_Matches = "Matches";
        public const string PlayeLadder_Results = "Results";
        public const string PlayeLadder_Position = "Position";
        public const string PlayeLadder_PlayerName = "Player";
        public const string PlayeLadder_PlayerNotSet = "Player not set";
        public const string PlayeLadder_Retired = "Retired";
        /// <summary>
        /// PlayeLadder_AddResult and PlayeLadder_AddResultHeader hold the same text but are
        /// separate constants.
        /// </summary>
        public const string PlayeLadder_AddResult = "Add result";
        public const string PlayeLadder_AddResultHeader = "Add result";

        // Payments
        public const string RequestPayment = "Request Payment";
        public const string RefundPayment = "Refund Payment";
        public const string CreditPayemnt = "Credit Payment";

        // Subscription
        public const string MySubscription_UserSubscription = "My subscription";
        public const string MySubscription_MonthlySubscriptionButtonText = "Monthly";
        public const string MySubscription_AnnualSubscriptionButtonText = "Annual";
        /// <summary>
        /// This and MySubscription_ConnectingStoreText end with an ellipsis or full stop, unlike
        /// the short button texts before them.
        /// </summary>
        public const string MySubscription_Processing = "Processing...";
        public const string MySubscription_ConnectingStoreText = "Connecting to the store...";
        public const string MySubscription_ErrorSetupText = "The store could not be set up.";
        public const string MySubscription_NoInfoFoundText = "No subscription information found.";
        public const string MySubscription_NoSubscriptionText = "You have no subscription.";
    }
}
