/*
 * Wraps one challenge attempt for display and lets an admin approve or reject it. The constructor
 * that takes a ChallengeAttemptModel sets the community, challenge, user and entry-index ids that
 * the update call needs, and it creates both commands. The constructor that takes a ChallengeEntry
 * fills only the display fields and the entry id, leaving the commands unset. Approving or
 * rejecting sends an ApproveChallengeAttemptModel and updates Status locally only after the call
 * succeeds; the Status setter then refreshes the dependent flags and text.
 */
using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using Prism.Commands;
using Prism.Mvvm;
using Microsoft.AppCenter.Crashes;

namespace RenraRix.ViewModels.Challenges {
    public class ChallengeAttemptViewModel : BindableBase {
        private readonly IApiClient _apiClient;
        private bool _isBusy;
        private bool _videoNotSupported = false;
        private ChallengeEntryState _status;
        private string _videoEvidenceUrl = string.Empty;
        private string _photoEvidenceUrl = string.Empty;
        private bool _showResult = true;

        public string UnitLabel { get; } = string.Empty;
        public DateTime Date { get; } = DateTime.MinValue;
        public string AvatarUrl { get; } = string.Empty;
        public string Username { get; } = string.Empty;
        public string Score { get; } = string.Empty;
        /// <summary>
        /// Private ids used only to build the approve/reject request. An instance built from a
        /// ChallengeEntry keeps the empty-string defaults and an EntryIndex of -1.
        /// </summary>
        private string CommunityId { get; } = string.Empty;
        private string ChallengeId { get; } = string.Empty;
        private string UserId { get; } = string.Empty;
        public string EntryId { get; } = string.Empty;
        private int EntryIndex { get; } = -1;

        public bool IsBusy {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }
        public bool ShowResult {
            get => _showResult;
            set => SetProperty(ref _showResult, value);
        }
        public string VideoEvidenceUrl {
            get => _videoEvidenceUrl;
            set {
                // HasVideoEvidence is computed from this URL, so it is raised with every set.
                SetProperty(ref _videoEvidenceUrl, value);
                RaisePropertyChanged(nameof(HasVideoEvidence));
            }
        }

        public string PhotoEvidenceUrl {
            get => _photoEvidenceUrl;
            set {
                SetProperty(ref _photoEvidenceUrl, value);
                RaisePropertyChanged(nameof(HasPhotoEvidence));
            }
        }

        public bool HasPhotoEvidence => !string.IsNullOrWhiteSpace(PhotoEvidenceUrl);
        public bool HasVideoEvidence => !string.IsNullOrWhiteSpace(VideoEvidenceUrl);
        public DelegateCommand RejectAttemptCommand { get; }
        public DelegateCommand ApproveAttemptCommand { get; }

        public bool VideoNotSupported {
            get => _videoNotSupported;
            set {
                SetProperty(ref _videoNotSupported, value);
            }
        }

        public ChallengeEntryState Status {
            get => _status;
            private set {
                // All four derived status properties read Status, so each one is raised when it
                // changes.
                if (SetProperty(ref _status, value)) {
                    RaisePropertyChanged(nameof(IsPendingApproval));
                    RaisePropertyChanged(nameof(IsRejected));
                    RaisePropertyChanged(nameof(IsApproved));
                    RaisePropertyChanged(nameof(StatusString));
                }
            }
        }
        public string StatusString {
            get {
                switch (Status) {
                    case ChallengeEntryState.AwaitingApproval:
                        return "Awaiting approval";
                    case ChallengeEntryState.EntryAccepted:
                        return "Approved";
                    case ChallengeEntryState.EntryRejected:
                        return "Rejected";
                    // Any state other than the three above is shown as awaiting approval.
                    default:
                        return "Awaiting approval";
                }
            }
        }

        public bool IsPendingApproval => Status == ChallengeEntryState.AwaitingApproval;
        public bool IsRejected => Status == ChallengeEntryState.EntryRejected;
        public bool IsApproved => Status == ChallengeEntryState.EntryAccepted;

        public ChallengeAttemptViewModel(string communityId, string unitLabel, ChallengeAttemptModel challengeAttempt) {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            CommunityId = communityId;
            UnitLabel = unitLabel;
            ChallengeId = challengeAttempt.ChallengeId;
            UserId = challengeAttempt.UserId;
            EntryIndex = challengeAttempt.EntryIndex;
            Date = challengeAttempt.Date;
            // A blank avatar URL falls back to the bundled "person.png" image.
            AvatarUrl = string.IsNullOrWhiteSpace(challengeAttempt.AvatarUrl) ? "person.png" : challengeAttempt.AvatarUrl;
            Username = challengeAttempt.Username;
            Score = challengeAttempt.Score;
            Status = challengeAttempt.Status;
            PhotoEvidenceUrl = challengeAttempt.PhotoEvidenceUrl;
            VideoEvidenceUrl = challengeAttempt.VideoEvidenceUrl;
            // Only this constructor creates the commands.
            RejectAttemptCommand = new DelegateCommand(async () => await RejectAttemptAsync());
            ApproveAttemptCommand = new DelegateCommand(async () => await ApproveAttemptAsync());
        }

        /// <summary>
        /// Builds the attempt from a ChallengeEntry. PhotoAttachment may be null, in which case
        /// no photo evidence is shown.
        /// </summary>
        public ChallengeAttemptViewModel(string unitLabel, ChallengeEntry entry) {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            UnitLabel = unitLabel;
            // A missing entry date becomes DateTime.MinValue.
            Date = entry.Date ?? DateTime.MinValue;
            // A null PhotoAttachment gives a null URL, which makes HasPhotoEvidence false.
            PhotoEvidenceUrl = entry.PhotoAttachment?.Url;
            Score = entry.Result;
            Status = entry.ChallengeEntryState;
            EntryId = entry.Id;
            // Only VideoUrl is used as a playable link. An attachment with a URL but no VideoUrl
            // sets VideoNotSupported instead. With neither one present, both video properties keep
            // their defaults.
            if ((entry.VideoAttachment.IsNotNull() && entry.VideoAttachment.Url.IsNotNullAndEmpty()) || entry.VideoUrl.IsNotNullAndEmpty()) {
                if (entry.VideoUrl.IsNotNullAndEmpty()) {
                    VideoEvidenceUrl = entry.VideoUrl;
                } else {
                    VideoNotSupported = true;
                }
            }
        }

        private async Task RejectAttemptAsync() {
            // IsBusy becomes true before the first await, so a second tap during the request
            // returns here.
            if (IsBusy) {
                return;
            }
            try {
                IsBusy = true;
                await _apiClient.Challenges.UpdateChallengeAttemptAsync(CommunityId, ChallengeId, new ApproveChallengeAttemptModel() {
                    UserId = UserId,
                    EntryDateTime = Date,
                    EntryIndex = EntryIndex,
                    IsFromRejected = IsRejected,
                    Approve = false
                });
                // Status changes only if the call completes without throwing. On failure the error
                // is reported through Crashes and the status stays as it was.
                Status = ChallengeEntryState.EntryRejected;
            }
            catch (Exception e) {
                Crashes.TrackError(e);
            }
            finally {
                IsBusy = false;
            }
        }

        private async Task ApproveAttemptAsync() {
            if (IsBusy) {
                return;
            }
            try {
                IsBusy = true;
                // Same request as RejectAttemptAsync, except that Approve is true and a successful
                // call marks the entry accepted.
                await _apiClient.Challenges.UpdateChallengeAttemptAsync(CommunityId, ChallengeId, new ApproveChallengeAttemptModel() {
                    UserId = UserId,
                    EntryDateTime = Date,
                    EntryIndex = EntryIndex,
                    IsFromRejected = IsRejected,
                    Approve = true
                });
                Status = ChallengeEntryState.EntryAccepted;
            }
            catch (Exception e) {
                Crashes.TrackError(e);
            }
            finally {
                IsBusy = false;
            }
        }
    }
}
