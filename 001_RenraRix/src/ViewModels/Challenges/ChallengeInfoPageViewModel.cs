/*
 * Fills the challenge info tab from the ChallengeModel passed on the first navigation. Text fields
 * are copied straight from the model. The join button shows while the user has not joined and
 * neither the challenge nor its sign-up has closed. When the challenge has sessions, the view gets
 * the list of dates by message, and LoadChallengeInfoDetails loads the chosen session from the
 * server, recomputes the join button for it and shows its start point. Without sessions, the
 * challenge's own start point is shown. Map and date data reach the view through MessagingCenter,
 * with its info view as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.Challenges;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// Info tab of the challenge page: what the challenge is, when and where it starts, and the join
    /// button. A challenge run in sessions lists their dates; choosing one loads that session's
    /// start point and whether the user has joined it.
    /// </summary>
    public class ChallengeInfoPageViewModel : BindableBase, INavigationAware
    {
        private readonly IApiClient _apiClient;
        /// <summary>
        /// Empty until the first new navigation sets it; every server call of the page uses it.
        /// </summary>
        private string _communityId = string.Empty;
        /// <summary>
        /// Set once on the first navigation; later navigations return early while it is non-null.
        /// </summary>
        private ChallengeModel _challengeModel;
        private string _name;
        private string _description;
        private string _challengeDateTime;
        private string _challengeStartingIn;
        private string _unitLabel;
        private string _eventTime;
        private bool _showChallengeJoin;
        private bool _hasSessions;
        private bool _hasLocation;

        public ChallengeInfoPageViewModel()
        {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
        }

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }

        public string ChallengeDateTime
        {
            get => _challengeDateTime;
            private set => SetProperty(ref _challengeDateTime, value);
        }

        public string ChallengeStartingIn
        {
            get => _challengeStartingIn;
            private set => SetProperty(ref _challengeStartingIn, value);
        }

        public string UnitLabel
        {
            get => _unitLabel;
            private set => SetProperty(ref _unitLabel, value);
        }

        public string EventTime
        {
            get => _eventTime;
            private set => SetProperty(ref _eventTime, value);
        }

        public bool ShowChallengeJoin
        {
            get => _showChallengeJoin;
            set => SetProperty(ref _showChallengeJoin, value);
        }

        public bool HasSessions
        {
            get => _hasSessions;
            private set => SetProperty(ref _hasSessions, value);
        }

        public bool HasLocation
        {
            get => _hasLocation;
            private set => SetProperty(ref _hasLocation, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a first forward navigation fills the page; back navigations and repeated calls
            // keep what is shown.
            if (parameters == null || parameters.GetNavigationMode() != NavigationMode.New || _challengeModel != null)
            {
                return;
            }
            _communityId = parameters.GetValue<string>("CommunityId");
            _challengeModel = parameters.GetValue<ChallengeModel>("ChallengeModel");
            if (_challengeModel == null)
            {
                return;
            }

            Name = _challengeModel.Name;
            Description = _challengeModel.Description;
            ChallengeDateTime = _challengeModel.ChallengeDateTime;
            ChallengeStartingIn = _challengeModel.ChallengeStartingIn;
            UnitLabel = _challengeModel.UnitLabel;
            // The join button needs all three conditions: not joined, challenge not ended and
            // sign-up deadline not passed.
            ShowChallengeJoin = !_challengeModel.HasJoined && !_challengeModel.ChallengeHasEnded && !_challengeModel.SignupDeadlinePassed;

            var sessions = _challengeModel.GroupPlayListWithUserStatus;
            HasSessions = sessions.IsNotNullAndEmpty();
            if (HasSessions)
            {
                // The first session still to come is chosen, or the last one when all are past.
                var selected = sessions.FirstOrDefault(x => !x.IsPast) ?? sessions.Last();
                // Example: with three sessions where the first two are past, the third is
                // selected; when all are past, the last is selected. Selected compares references
                // against the chosen item.
                var dates = sessions.Select(x => new SelectListItemWithDate { Text = x.DateAndTime, Value = x.GroupPlayId, Date = x.Date, Selected = x == selected }).ToList();
                MessagingCenter.Instance.Send(InfoView(), "ChallengeSelectedDateData", dates);
                // The first load passes false, so no loading popup covers the page as it opens.
                LoadChallengeInfoDetails(selected.GroupPlayId, false);
            }
            else
            {
                // Without sessions, the challenge's own coordinates stand in for a session's start
                // point.
                ShowLocation(new ChallengeEventInfoModel { StartLatitude = _challengeModel.StartLatitude, StartLongitude = _challengeModel.StartLongitude });
            }
        }

        /// <summary>
        /// Loads one session of the challenge: its time, its start point and the user's sign-up.
        /// </summary>
        public async void LoadChallengeInfoDetails(string groupPlayId, bool showLoading)
        {
            // The page is found before the await, so the popup opened on it is the one closed in
            // finally even if the user navigates away in the meantime.
            var page = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
            try
            {
                if (showLoading)
                {
                    page?.ShowPopup(new LoadingView("Loading"), true);
                }
                // Needs _challengeModel to have been set by OnNavigatedTo before this is called.
                var info = await _apiClient.Challenges.GetChallengeInfoAsync(_communityId, _challengeModel.Id, groupPlayId, _challengeModel.GroupPlayManagerId);
                if (info == null)
                {
                    // A null reply leaves the time, the join button and the map as they were; the
                    // finally block still closes the popup.
                    return;
                }
                EventTime = info.EventGPTime;
                // Here the session's own joined state replaces the challenge-level HasJoined used
                // on the first navigation.
                ShowChallengeJoin = !info.HasGroupPlayJoined && !_challengeModel.ChallengeHasEnded && !_challengeModel.SignupDeadlinePassed;
                ShowLocation(info);
            }
            catch (Exception ex)
            {
                // The method is async void, so errors are logged here because no caller can await
                // it.
                Crashes.TrackError(ex);
            }
            finally
            {
                if (showLoading)
                {
                    page?.ClosePopup();
                }
            }
        }

        public async Task NavigateToChallengeSignUpAsync()
        {
            try
            {
                if (_challengeModel == null)
                {
                    return;
                }
                await MethodExtensions.OpenGroupPlayDetailPage(_challengeModel.GroupPlayManagerId, null, _communityId, true, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void ShowLocation(ChallengeEventInfoModel info)
        {
            // Both coordinates must be present; if one is missing, the map is hidden and no map
            // data is sent.
            HasLocation = info.StartLatitude.HasValue && info.StartLongitude.HasValue;
            if (HasLocation)
            {
                MessagingCenter.Instance.Send(InfoView(), "UpdateMapData", info);
            }
        }

        /// <summary>
        /// The info view of the page on screen; the messages it listens to need one as sender.
        /// </summary>
        private static ChallengeInfoView InfoView()
        {
            var page = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
            // Falls back to a new instance when the page on screen offers none, so a sender is
            // always passed.
            return page?.ChallengeInfoViewInstance() as ChallengeInfoView ?? new ChallengeInfoView();
        }
    }
}
