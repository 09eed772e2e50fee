/*
 * Holds a league match result screen's view references, score and suspension state, and match card
 * image state. It saves the chosen home participant for a fixture and returns the fixture details
 * fetched again afterwards. It also opens a photo viewer for the match card and clears the image
 * state when the viewer reports a deletion. `Model` is set only when the home participant save
 * runs.
 */
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Common.BaseEntities;
using RenraRix.Common.Requests;
using RenraRix.Controls;
using RenraRix.ViewModels.Pickers;
using Prism.Commands;
using Prism.Navigation;
using RestSharp.Portable;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RenraRix.Helpers;
using Xamarin.Forms;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix.ViewModels.League
{
    public class LeagueViewModel : PageModelBase
    {
        private IDownloader downloader;
        RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView;
        public MyButton CancelButton { get; set; }
        /************************** views ********************************************/
        public MyImage imgSubMatchHelpTextHome { get; set; }
        public MyImage imgMRUHelpTextHome { get; set; }
        public MyImage imgMRUValueHelpTextHome { get; set; }
        public MyImage imgSubMatchHelpTextAway { get; set; }
        public MyImage imgMRUHelpTextAway { get; set; }
        public MyImage imgMRUValueHelpTextAway { get; set; }
        CustomDateView DatePicker { get; set; }
        CustomTimeView TimePicker { get; set; }
        CustomListPicker WinnerTypePicker { get; set; }

        public MyEntry Participant1RubbersEntry { get; set; }
        public MyEntry Participant2RubbersEntry { get; set; }
        public MyEntry Participant1Entry { get; set; }
        public MyEntry Participant2Entry { get; set; }
        public MyEntry Match1Entry { get; set; }
        public MyEntry Match2Entry { get; set; }
        public MyEntry ManualScore1Entry { get; set; }
        public MyEntry ManualScore2Entry { get; set; }
        public MyEditor NotesEditor { get; set; }
        public MyEditor VenueNotes { get; set; }
        string Season;
        CustomListPicker drpSelectHomeTeam { get; set; }
        CustomListPicker  drpVenue { get; set;}
        Image VenueDetailExpandArrow;
        Grid VenueDetailGrid1;
        MyLabel Player1NameLabel;
        MyLabel Player2NameLabel;
        MyLabel DLTargetScoreValueLabel;

        /// <summary>
        /// Does nothing when the view has no parent page or that page already shows a `ViewPhoto`,
        /// so repeated taps do not stack viewers.
        /// </summary>
        private async void OnLicenceCardImgTap(View view)
        {
            var page = this.GetParentContentPageFromView();
            ViewPhoto viewPhoto;
            if (page != null && !(page.Content is ViewPhoto))
            {                
                // For example, a `Uniqueid` of "m1" gives the base URL followed by
                // "renrarix/scorecard/m1.jpg".
                string imageurl = Helpers.Constants.BlobStorageBaseUrl + "renrarix/scorecard/" + Model.Uniqueid + ".jpg";

                // A file picked on this device is shown in preference to the stored card at the
                // URL.
                if (this.SelectedMediaFile != null)
                {
                    viewPhoto = new ViewPhoto(new MediaFile(), this.SelectedMediaFile);
                }
                else
                {
                    viewPhoto = new ViewPhoto(new MediaFile(imageurl), null);
                }
                // Subscribed before the push so that a deletion made in the viewer resets this
                // view model's image state.
                viewPhoto.ImageDeleted += ViewPhotoPage_ImageDeleted;
                 await page.Navigation.PushAsync(viewPhoto);
            }
        }

        /// <summary>
        /// Resets the icon to its default image and drops both the picked file and its string form.
        /// It then records the flag `e` on both this view model and `Model`.
        /// </summary>
        private void ViewPhotoPage_ImageDeleted(object sender, bool e)
        {
            LicenceCardIcon.Source = "Licence.png";
            this.SelectedMediaFile = null;
            ImageString = string.Empty;
            this.IsDeleteMatchCard = e;
            this.Model.HasMatchCardDeleted = e;
        }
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
        CheckBox AwayTeamBatFirstCheckbox;
        CheckBox HomeTeamBatFirstCheckbox;

        /// <summary>
        /// Start empty rather than null, so they can be added to straight away.
        /// </summary>
        List<SuspensionData> HomeTeamSuspensionScore = new List<SuspensionData>();
        List<SuspensionData> AwayTeamSuspensionScore = new List<SuspensionData>();
        MyLabel paymentHeaderLabel;
        CustomListPicker teamPaymentPicker;

        /// <summary>
        /// Does nothing itself, so `Model` stays null until `SaveHomeParticipantAndReloadResult`
        /// assigns it.
        /// </summary>
        public LeagueViewModel()
        {
        }

        /// <summary>
        /// Saves the chosen home participant with the fixture's own date, time and venue, then
        /// fetches the result screen again. Null, after the message is shown, when either fails.
        /// </summary>
        public async Task<RenraRix.Common.MatchResultView> SaveHomeParticipantAndReloadResult(RenraRix.Common.MatchResultView model, string homeParticipantId)
        {
            // Assigned before the save, so `Model` holds this match even when the save or the
            // reload fails.
            Model = model;
            // The fixture's date is sent as day-month-year with two-digit day and month, or null
            // when it has no date. `ActivityId` goes into `LeagueId` when `League` is set and into
            // `TournamentId` when `Tournament` is set, into both if both are set.
            var input = new LeagueMatchInput
            {
                MatchId = model.Match.Id,
                DivisionId = model.Match.DivisionId,
                ParticipantOne = model.Match.Home.ParticipantId,
                ParticipantTwo = model.Match.Away.ParticipantId,
                HomeParticipantId = homeParticipantId,
                Time = model.Match.Time,
                Venue = model.Match.VenueId,
                Result = MatchResult.None,
                PlayedOnForMobile = model.Match.PlayedOn?.ToString("dd-MM-yyyy"),
                Username = Settings.UserName,
                Id = Settings.CurrentCommunityId.StripCollectionName(),
                Season = model.Match.SeasonId,
                LeagueId = model.League != null ? model.ActivityId : null,
                TournamentId = model.Tournament != null ? model.ActivityId : null
            };
            var response = await new TeamServices().SaveTeamFixture(new SaveTeamFixtureObj { LeagueMatchInput = input });
            // Only the exact string "Success" counts as saved. Any other response text is shown as
            // the error message.
            if (response != "Success")
            {
                await MethodExtensions.ErrorMessage(null, response);
                return null;
            }
            // The reload request carries only the user, activity, match, activity type and
            // community id.
            var result = await new PlayerLeagueServices().GetFixtureDetails(new RenraRix.Common.MatchResultView
            {
                Username = Settings.UserName,
                ActivityId = model.ActivityId,
                MatchId = model.Match.Id,
                ActivityType = model.ActivityType,
                Id = Settings.CurrentCommunityId.StripCollectionName()
            });
            // A null result and a non-empty `ErrorMessage` are treated alike. When the result is
            // null the message passed on is null as well.
            if (result == null || !string.IsNullOrEmpty(result.ErrorMessage))
            {
                await MethodExtensions.ErrorMessage(null, result?.ErrorMessage);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Readable by callers, but it can be set only inside this class.
        /// </summary>
        public RenraRix.Common.MatchResultView Model { get; private set; }
        PlayersRecordSubView playersRecordSubView;

        /// <summary>
        /// Static, so every instance of this view model shares one byte array.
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

        private static string HomeWinText { get; set; }
        private static string AwayWinText { get; set; }
        private static string HomeWalkOverText { get; set; }
        private static string AwayWalkOverText { get; set; }
        private bool isCricket { get; set; }
        public MediaFile SelectedMediaFile { get; set; }
        private string ImageString { get; set; }
        public bool IsHomeAwayValueChange { get; set; }
        public bool IsDeleteMatchCard { get; set; }
        bool HomeParticipantIsHomeTeam;
        MyImage paymentImage;
        MyImage paymentImage2;
        TapGestureRecognizer paymentTapGestureRecognizer;
    }
}
