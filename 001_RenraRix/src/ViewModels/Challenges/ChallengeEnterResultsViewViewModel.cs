/*
 * Holds one user's result entry for a challenge and sends it as an attempt. The view binds the
 * value properties. It also hands over its time picker value and shows media previews through
 * MessagingCenter messages. SubmitResultAsync checks the entry, uploads any photo or video to an
 * address the server issues, creates the attempt and clears the entry. The leaderboard page owns
 * an instance: it sets Model after each reload, calls LoadEvents to fill the session strip, and
 * watches FilteredGroupPlay, which SelectEvent sets when a session is tapped, to reload its rows.
 * After a successful save a static flag is set on the leaderboard or the admin results page, and
 * "ChallengeResultCreated" is sent.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common.Models.Community;
using RenraRix.Views.Challenges;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// The result entry panel of a challenge: a score, a time or a "completed" switch, with an
    /// optional photo or video as evidence, sent as one attempt. On the leaderboard it also holds
    /// the strip of the challenge's sessions and which session the leaderboard shows.
    /// </summary>
    public class ChallengeEnterResultsViewViewModel : BindableBase
    {
        /// <summary>
        /// Resolved once from the service locator in the constructor; every server call of the
        /// panel goes through it.
        /// </summary>
        private readonly IApiClient _apiClient;
        private readonly string _communityId;
        private readonly string _challengeId;
        /// <summary>
        /// Compared with "Results" after a save. That value flags the leaderboard for reload; any
        /// other value, including the "Leaderboard" the leaderboard passes, flags the admin results
        /// page.
        /// </summary>
        private readonly string _fromPage;

        private ChallengeModel _model;
        private bool _hasJoined;
        private string _participantId;
        private bool _binaryValue;
        private double _numericValue;
        private TimeSpan _timeValue;
        private DateTime? _selectedDateTime;
        private bool _enterATeam;
        private bool _isBusy;
        /// <summary>
        /// Backing field of FilteredGroupPlay; a change to it is what makes the leaderboard reload
        /// its rows.
        /// </summary>
        private string _filteredGroupPlay;
        private bool _isFutureDate;
        private bool _hasEvents;
        /// <summary>
        /// Evidence picked so far. Each pick method clears the other field, so at most one of
        /// _photo and _video is set.
        /// </summary>
        private MediaFile _photo;
        private MediaFile _video;

        public ChallengeEnterResultsViewViewModel(string communityId, string challengeId, ChallengeMeasurementType measurementType, string unitLabel, bool mustUploadMedia, string fromPage, ChallengeModel model)
        {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            _communityId = communityId;
            _challengeId = challengeId;
            _fromPage = fromPage;
            MeasurementType = measurementType;
            UnitLabel = unitLabel;
            MustUploadMedia = mustUploadMedia;
            Model = model;

            // DelegateCommand runs these as fire-and-forget async lambdas, so each target method
            // handles its own exceptions instead of passing them to a caller.
            SubmitResultCommand = new DelegateCommand(async () => await SubmitResultAsync());
            AddPhotoCommand = new DelegateCommand(async () => await AddPhotoAsync());
            AddVideoCommand = new DelegateCommand(async () => await AddVideoAsync());
            // Both session commands go through SelectEvent. They differ only in the IsFutureDate
            // flag that the leaderboard query is sent with.
            UpdateLeadearboardEntriesForGPClickCommand = new DelegateCommand<ChallengeEnterResultEventViewModel>(item => SelectEvent(item, false));
            FutureEventClickCommand = new DelegateCommand<ChallengeEnterResultEventViewModel>(item => SelectEvent(item, true));
            JoinClickCommand = new DelegateCommand<ChallengeEnterResultEventViewModel>(async item => await NavigateToChallengeSignUpAsync(item?.Date));
        }

        public DelegateCommand SubmitResultCommand { get; }
        public DelegateCommand AddPhotoCommand { get; }
        public DelegateCommand AddVideoCommand { get; }
        public DelegateCommand<ChallengeEnterResultEventViewModel> UpdateLeadearboardEntriesForGPClickCommand { get; }
        public DelegateCommand<ChallengeEnterResultEventViewModel> FutureEventClickCommand { get; }
        public DelegateCommand<ChallengeEnterResultEventViewModel> JoinClickCommand { get; }

        public ChallengeMeasurementType MeasurementType { get; }
        public string UnitLabel { get; }
        public bool MustUploadMedia { get; }

        /// <summary>
        /// The challenge as the leaderboard last loaded it; null when an organiser enters results
        /// from the results tab. Setting it takes the user's joined state, participant and team
        /// choice from it.
        /// </summary>
        public ChallengeModel Model
        {
            get => _model;
            set
            {
                // SetProperty returns false for the same instance, so assigning the current model
                // again leaves later edits to HasJoined, ParticipantId and EnterATeam alone. A
                // null model also keeps them.
                if (SetProperty(ref _model, value) && value != null)
                {
                    HasJoined = value.HasJoined;
                    ParticipantId = value.ParticipantId;
                    EnterATeam = value.CanEnterTeam;
                }
            }
        }

        public bool HasJoined
        {
            get => _hasJoined;
            set => SetProperty(ref _hasJoined, value);
        }

        public string ParticipantId
        {
            get => _participantId;
            set => SetProperty(ref _participantId, value);
        }

        public bool BinaryValue
        {
            get => _binaryValue;
            set => SetProperty(ref _binaryValue, value);
        }

        public double NumericValue
        {
            get => _numericValue;
            set => SetProperty(ref _numericValue, value);
        }

        public TimeSpan TimeValue
        {
            get => _timeValue;
            set => SetProperty(ref _timeValue, value);
        }

        /// <summary>
        /// The session chosen in the strip; the view highlights it and then clears this.
        /// </summary>
        public DateTime? SelectedDateTime
        {
            get => _selectedDateTime;
            set => SetProperty(ref _selectedDateTime, value);
        }

        public bool EnterATeam
        {
            get => _enterATeam;
            set => SetProperty(ref _enterATeam, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// The session whose leaderboard is shown; null for the overall leaderboard.
        /// </summary>
        public string FilteredGroupPlay
        {
            get => _filteredGroupPlay;
            private set => SetProperty(ref _filteredGroupPlay, value);
        }

        public bool IsFutureDate
        {
            get => _isFutureDate;
            private set => SetProperty(ref _isFutureDate, value);
        }

        public bool HasEvents
        {
            get => _hasEvents;
            private set => SetProperty(ref _hasEvents, value);
        }

        /// <summary>
        /// Computed from the two fields, so code that changes _photo or _video raises this change
        /// by hand.
        /// </summary>
        public bool HasMedia => _photo != null || _video != null;

        /// <summary>
        /// Sends the challenge's sessions to the strip; the view adds the "Overall" entry after the
        /// last past session.
        /// </summary>
        public void LoadEvents(ChallengeEvent? filterType)
        {
            // With no model, sessions is null. HasEvents follows the extension check, and when it
            // is false no strip data is sent.
            var sessions = Model?.GroupPlayListWithUserStatus;
            HasEvents = sessions.IsNotNullAndEmpty();
            if (!HasEvents)
            {
                return;
            }
            // Each session becomes one strip cell. The date parts use the current culture:
            // abbreviated month (MMM), abbreviated weekday (ddd) and two-digit day (dd), so day 7
            // shows as "07".
            var events = new ObservableCollection<ChallengeEnterResultEventViewModel>(sessions.Select(session => new ChallengeEnterResultEventViewModel(new ChallengeEventsModel
            {
                EventMonth = session.Date.ToString("MMM"),
                EventDay = session.Date.ToString("ddd"),
                EventDate = session.Date.ToString("dd"),
                IsPastEvent = session.IsPast,
                GPId = session.GroupPlayId,
                IsJoinBtn = session.IsJoin,
                Status = session.Status,
                Date = session.Date,
                GroupPlayTime = session.GroupPlayTime
            })));
            // The view builds the strip when it receives "ChallengeEventsData". FilterType carries
            // the ChallengeEvent parsed from the page's message, or null when the leaderboard
            // reloads the challenge.
            MessagingCenter.Instance.Send(new ChallengeEnterResultEventViewModelObject { Data = events, FilterType = filterType }, "ChallengeEventsData");
        }

        /// <summary>
        /// Opens the sign-up of the challenge's session (of the given date, or the next one).
        /// </summary>
        public async Task NavigateToChallengeSignUpAsync(DateTime? sessionDate = null)
        {
            try
            {
                if (Model == null)
                {
                    return;
                }
                await MethodExtensions.OpenGroupPlayDetailPage(Model.GroupPlayManagerId, sessionDate, _communityId, true, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void SelectEvent(ChallengeEnterResultEventViewModel item, bool isFutureDate)
        {
            if (item == null)
            {
                return;
            }
            // Set before "UpdateSelectedValue" goes out, because MessagingCenter delivers
            // synchronously and the view reads the new date while handling the message.
            SelectedDateTime = item.Date;
            MessagingCenter.Instance.Send(this, "UpdateSelectedValue");
            // Must be set before FilteredGroupPlay: the FilteredGroupPlay change triggers the
            // leaderboard reload, which reads IsFutureDate for its query. Picking the session
            // already shown raises no change, so no reload happens.
            IsFutureDate = isFutureDate;
            // The Overall cell maps to null, which makes the leaderboard fetch the list without a
            // session filter.
            FilteredGroupPlay = item.IsOverall ? null : item.GPId;
        }

        private async Task AddPhotoAsync()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                // A cancelled pick returns null and leaves the current evidence as it is.
                var photo = await CrossMedia.Current.PickPhotoAsync();
                if (photo != null)
                {
                    _photo = photo;
                    // Picking a photo drops any video and sends a null path, so the view clears
                    // its video preview.
                    _video = null;
                    MessagingCenter.Instance.Send(new ChallengeEnterResultsView(true), "VideoUrlKey", (string)null);
                    RaisePropertyChanged(nameof(HasMedia));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async Task AddVideoAsync()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                var video = await CrossMedia.Current.PickVideoAsync();
                if (video != null)
                {
                    _video = video;
                    _photo = null;
                    // The panel previews the picked video.
                    MessagingCenter.Instance.Send(new ChallengeEnterResultsView(true), "VideoUrlKey", video.Path);
                    RaisePropertyChanged(nameof(HasMedia));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// A time wins over a score; with neither, the "completed" switch sends an attempt without
        /// a result. Evidence is uploaded to the address the server hands out before the attempt
        /// is created, and a video attempt is then queued for processing.
        /// </summary>
        private async Task SubmitResultAsync()
        {
            // Ignores taps while a submission is running.
            if (IsBusy)
            {
                return;
            }
            try
            {
                // The time entry lives in the view; this copies a positive time into TimeValue.
                MessagingCenter.Instance.Send(new ChallengeEnterResultsView(true), "GetTimePickerValue");

                // Nothing is sent when there is no positive time, the score is exactly zero and
                // the switch is off; a negative score counts as a result. Example: time 00:00:00,
                // score 0 and the switch on passes, and the attempt goes out with no result value.
                if (TimeValue <= TimeSpan.Zero && NumericValue == 0 && !BinaryValue)
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please enter a result", false);
                    return;
                }
                // Evidence is checked only after the result, so the result message wins when both
                // are missing.
                if (MustUploadMedia && !HasMedia)
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Please add a photo or video of your result", false);
                    return;
                }

                IsBusy = true;
                var attempt = new CreateChallengeAttemptModel { ParticipantId = ParticipantId };
                // When both are filled, the time is sent and the score is dropped. Example: 1 h 5
                // min 9 s gives Result "01:05:09", and TimeResult holds the TimeSpan.
                if (TimeValue > TimeSpan.Zero)
                {
                    attempt.TimeResult = TimeValue;
                    attempt.Result = TimeValue.ToString(@"hh\:mm\:ss");
                }
                else if (NumericValue != 0)
                {
                    attempt.NumberResult = NumericValue;
                    // The invariant culture keeps a decimal point in the text. For example, 12.5
                    // stays "12.5" on a device whose culture writes "12,5".
                    attempt.Result = NumericValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                if (HasMedia)
                {
                    // The upload runs before the attempt is created. If it throws, the catch below
                    // reports the error and no attempt is made.
                    var mediaUrl = await UploadMediaAsync(_photo ?? _video);
                    if (_photo != null)
                    {
                        attempt.ImageUrl = mediaUrl;
                    }
                    else
                    {
                        attempt.VideoUrl = mediaUrl;
                    }
                }

                var result = await _apiClient.Challenges.CreateChallengeAttemptAsync(_communityId, _challengeId, attempt);
                // Cleared here so the busy state ends before any error dialog; the finally block
                // clears it again on every path.
                IsBusy = false;
                if (result == null || !result.Success)
                {
                    await MethodExtensions.ErrorMessage(null, result?.Message);
                    return;
                }
                if (result.HasVideo)
                {
                    await _apiClient.Challenges.RequestVideoProcess(_communityId, result);
                }

                // The entry is cleared only after a successful create, so a failed submission
                // keeps what the user entered.
                ClearEntry();
                if (_fromPage == "Results")
                {
                    ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = true;
                }
                else
                {
                    ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                }
                // The leaderboard listens for this message and reloads only when the sender is its
                // own panel.
                MessagingCenter.Instance.Send(this, "ChallengeResultCreated");
                if (result.Message.IsNotNullOrEmpty())
                {
                    // A success can still carry a server message, which is shown in an alert.
                    await Application.Current.MainPage.DisplayAlert(null, result.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await MethodExtensions.ErrorMessage(null, null);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Puts the file at the upload address (its access signature appended) and returns the
        /// address without the signature.
        /// </summary>
        private async Task<string> UploadMediaAsync(MediaFile media)
        {
            // Asks the server for a fresh upload address for each file.
            var upload = await _apiClient.Challenges.RequestAttemptMediaUploadUrl(_communityId, _challengeId);
            using (var client = new HttpClient())
            using (var stream = media.GetStream())
            {
                var content = new StreamContent(stream);
                // Blob storage needs the blob type on a put that creates a blob; BlockBlob stores
                // the whole stream from this single request.
                content.Headers.Add("x-ms-blob-type", "BlockBlob");
                // The signature is joined to the address with no separator added here. A
                // non-success status throws, which stops SubmitResultAsync before the attempt is
                // created.
                var response = await client.PutAsync(upload.UploadUrl + upload.SharedAccessSignature, content);
                response.EnsureSuccessStatusCode();
            }
            // Only the address without the signature is stored on the attempt.
            return upload.UploadUrl;
        }

        /// <summary>
        /// Resets only the entry values and the evidence; the participant, the team choice and the
        /// selected session stay.
        /// </summary>
        private void ClearEntry()
        {
            NumericValue = 0d;
            TimeValue = TimeSpan.Zero;
            BinaryValue = false;
            _photo = null;
            _video = null;
            RaisePropertyChanged(nameof(HasMedia));
            // The time picker lives in the view, so it is reset by message, and a null path clears
            // any video preview.
            MessagingCenter.Instance.Send(new ChallengeEnterResultsView(true), "ResetTimePickerValue");
            MessagingCenter.Instance.Send(new ChallengeEnterResultsView(true), "VideoUrlKey", (string)null);
        }
    }
}
