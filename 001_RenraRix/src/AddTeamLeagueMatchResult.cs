using RenraRix.Common;
using RenraRix.ViewModels.League;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        IDownloader downloader;
        RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView;
        AlertPopupView popupview;        
        MyButton CancelButton;
        /************************** views ********************************************/
        MyImage imgSubMatchHelpTextHome;
        MyImage imgMRUHelpTextHome;
        MyImage imgMRUValueHelpTextHome;
        MyImage imgSubMatchHelpTextAway;
        MyImage imgMRUHelpTextAway;
        MyImage imgMRUValueHelpTextAway;
        CustomDateView DatePicker;
        CustomTimeView TimePicker;
        RenraRix.ViewModels.Pickers.CustomListPicker WinnerTypePicker;

        MyEntry Participant1RubbersEntry;
        MyEntry Participant2RubbersEntry;
        MyEntry Participant1Entry;
        MyEntry Participant2Entry;
        MyEntry Match1Entry;
        MyEntry Match2Entry;
        MyEntry ManualScore1Entry;
        MyEntry ManualScore2Entry;
        MyEditor NotesEditor;
        MyEditor VenueNotes;
        string Season;
        RenraRix.ViewModels.Pickers.CustomListPicker drpSelectHomeTeam;
        RenraRix.ViewModels.Pickers.CustomListPicker drpVenue;
        Image VenueDetailExpandArrow;
        Grid VenueDetailGrid1;
        MyLabel Player1NameLabel;
        MyLabel Player2NameLabel;
        MyLabel DLTargetScoreValueLabel;

        Image HomeImage;
        Image HomeImage2;
        MyImage homePaymentImage;
        MyImage awayPaymentImage;
        StackLayout ScreenHeadingstk;
        MyLabel PageNamelbl;
        List<ScoreComponentValue> HomeScoreComponents;
        List<ScoreComponentValue> AwayScoreComponents;
        Grid ScoreComponentsGridLayout;

        int HomeTeamSuspentionCount = 0;
        int AwayTeamSuspentionCount = 0;
        StackLayout HomeTeamSuspensionDetailStackLayout;
        StackLayout AwayTeamSuspensionDetailStackLayout;
        MyImage HomeTeamSuspensionRemoveIcon;
        MyImage HomeTeamExpandImage;
        TapGestureRecognizer HomeTeamSuspensionRemoveTGR;

        MyImage AwayTeamSuspensionRemoveIcon;
        MyImage AwayTeamExpandImage;
        TapGestureRecognizer AwayTeamSuspensionRemoveTGR;
        RenraRix.Controls.CheckBox AwayTeamBatFirstCheckbox;
        RenraRix.Controls.CheckBox HomeTeamBatFirstCheckbox;

        List<SuspensionData> HomeTeamSuspensionScore = new List<SuspensionData>();
        List<SuspensionData> AwayTeamSuspensionScore = new List<SuspensionData>();
        MyLabel paymentHeaderLabel;
        RenraRix.ViewModels.Pickers.CustomListPicker teamPaymentPicker;

        /// <summary>
        /// The view keeps its own model field; it is separate from the view model's Model property.
        /// </summary>
        RenraRix.Common.MatchResultView Model;
        PlayersRecordSubView playersRecordSubView;

        /// <summary>
        /// Static like its view-model counterpart, so the resized image is shared across all
        /// instances of this view.
        /// </summary>
        public static byte[] resizedImage;

        public event EventHandler<RenraRix.Common.MatchResultView> ReloadResult;

        MyButton uploadMatchCardButton;
        TapGestureRecognizer LicenceCardImgTapGestureRecognizer;
        TapGestureRecognizer tgrHelpText;
        MyImage LicenceCardIcon;
        bool isFromTeamHub;

        public bool HasVoid { get; set; }
        public bool HasAbandoned { get; set; }
        public bool CanEdit { get; set; }
        List<int> OneZeroHomeAwayTeamIndex;
        List<int> TwoZeroHomeTeamTeamIndex;

        /// <summary>
        /// Static, so these texts are shared by every instance of this view.
        /// </summary>
        private static string HomeWinText { get; set; }
        private static string AwayWinText { get; set; }
        private static string HomeWalkOverText { get; set; }
        private static string AwayWalkOverText { get; set; }
        private bool isCricket { get; set; }
        public Plugin.Media.Abstractions.MediaFile SelectedMediaFile { get; set; }
        private string ImageString { get; set; }
        public bool IsHomeAwayValueChange { get; set; }
        public bool IsDeleteMatchCard { get; set; }
        bool HomeParticipantIsHomeTeam;

        /// <summary>
        /// Null when the BindingContext is not a LeagueViewModel, so callers must check before use.
        /// </summary>
        public LeagueViewModel ViewModel => BindingContext as LeagueViewModel;

        public DateTime DefaultDate { get; set; }
    }
}
