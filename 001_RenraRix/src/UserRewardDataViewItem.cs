/*
 * Holds one row of a user's reward statement for data binding and, on tap, opens that reward's
 * detail page. Every property setter stores its value and raises PropertyChanged, even when the
 * value is unchanged. Points also drives three read-only display properties. For a redeem row, the
 * tap command calls RewardTappedEvent. That method fetches the reward by ActivityId while a
 * loading popup is shown, copies the first returned reward into a RewardItem and pushes
 * RewardDetailPage. OpenRewardDetailPage reuses this path for a given id with the redeemed flag
 * turned off.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;

namespace RenraRix
{
    public class UserRewardDataViewItem : INotifyPropertyChanged
    {
        #region Variables
        private int _statementId;
        private string _activityId;
        private string _activityName;
        private string _dateInCultureInfo;
        private string _context;
        private string _action;
        private string _label;
        private int _points;
        /// <summary>
        /// Chooses whether RewardTapped hands out a command or null.
        /// </summary>
        private bool _isActivityRedeem;
        #endregion
        #region properties
        public event PropertyChangedEventHandler PropertyChanged;

        public int StatementId
        {
            set
            {
                _statementId = value;
                OnPropertyChanged("StatementId");
            }
            get
            {
                return _statementId;
            }
        }
        public string ActivityId
        {
            set
            {
                _activityId = value;
                OnPropertyChanged("ActivityId");
            }
            get
            {
                return _activityId;
            }
        }

        public string ActivityName
        {
            set
            {
                _activityName = value;
                OnPropertyChanged("ActivityName");
            }
            get
            {
                return _activityName;
            }
        }
        public string DateInCultureInfo
        {
            set
            {
                _dateInCultureInfo = value;
                OnPropertyChanged("DateInCultureInfo");
            }
            get
            {
                return _dateInCultureInfo;
            }
        }
        public string Context
        {
            set
            {
                _context = value;
                OnPropertyChanged("Context");
            }
            get
            {
                return _context;
            }
        }
        public string Action
        {
            set
            {
                _action = value;
                OnPropertyChanged("Action");
            }
            get
            {
                return _action;
            }
        }
        public string Label
        {
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
            get
            {
                return _label;
            }
        }
        public int Points
        {
            set
            {
                _points = value;
                OnPropertyChanged("Points");
            }
            get
            {
                return _points;
            }
        }
        public bool IsActivityRedeem
        {
            set
            {
                _isActivityRedeem = value;
                OnPropertyChanged("IsActivityRedeem");
            }
            get
            {
                return _isActivityRedeem;
            }
        }
        /// <summary>
        /// Computed from _points on each read, e.g. -50 gives "-50 pts", ShowRedPoint true and
        /// ShowGreenPoint false; at 0 both flags are false.
        /// </summary>
        public string UserPoints { get { return $"{_points} pts"; } }
        public bool ShowRedPoint { get { return _points < 0; } }
        public bool ShowGreenPoint { get { return _points > 0; } }

        /// <summary>
        /// Builds a new Command on every read, and only for redeem rows; other rows get null, so
        /// tapping them does nothing.
        /// </summary>
        public Command RewardTapped
        {
            get
            {
                if (_isActivityRedeem)
                    return new Command(RewardTappedEvent);
                return null;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The setters pass their names explicitly, so the CallerMemberName default is used only
        /// when a caller leaves the argument out.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ViewModels.PopupLayoutModel.LoadingView progressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        private RewardServices rewardServices = new RewardServices();
        /// <summary>
        /// Starts true and is copied into each RewardItem built here. Once OpenRewardDetailPage
        /// sets it to false, it stays false for later taps on this same item.
        /// </summary>
        private bool IsReedemedReward = true;
        private async void RewardTappedEvent()
        {
            try
            {
                // The request asks for the single reward whose id is ActivityId, within the
                // current community and for the signed-in user.
                var viewRewardModel = new RewardsView()
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    RewardId = ActivityId,
                    HideMemberNames = false,
                    HidePersonalDetails = false,
                    WhoCanRecivePayments = MerchantSetupPermissions.Disabled
                };

                ((ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView,true);
                // The popup is shown on the current page of the NavigationPage, so MainPage must
                // be a NavigationPage whose current page is a CustomContentPage, or the cast
                // throws and control goes to the catch.
                var response = await rewardServices.GetCommunityRewards(viewRewardModel);
                ((ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // A null response, an empty list or a non-empty error message all end the method
                // without navigating.
                if (response.IsNotNull() && response.RewardsList.IsNotNullOrEmpty() && response.ErrorMessage.IsNullOrEmpty())
                {
                    // Only the first reward in the list is used. IsUnlocked is true when
                    // FreeInstanceIds contains the reward id with its collection name stripped, or
                    // when HasUpgradedFeature is set.
                    var rewardItem = new RewardItem()
                    {
                        RewardId = response.RewardsList[0].RewardId,
                        Title = response.RewardsList[0].Title,
                        Image = response.RewardsList[0].Image,
                        Description = response.RewardsList[0].Description,
                        Url = response.RewardsList[0].Url,
                        Points = response.RewardsList[0].Points,
                        UserPoints = response.UserPoints,
                        IsReedemedReward = IsReedemedReward,
                        IsUnlocked = (response.FreeInstanceIds.IsNotNull() && response.FreeInstanceIds.Contains(response.RewardsList[0].RewardId.StripCollectionName())) || response.HasUpgradedFeature
                    };

                    // The push is not awaited, so the method ends before the page transition
                    // completes.
                    _ = Application.Current.MainPage.Navigation.PushAsync(new RewardDetailPage(rewardItem));
                }
            }
            catch (Exception ex)
            {
                // The method is async void, so this catch is the only place its failures are
                // handled; callers cannot observe them.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Sets ActivityId, which raises PropertyChanged, and then starts the fetch without
        /// awaiting it. The method returns before the detail page opens.
        /// </summary>
        public void OpenRewardDetailPage(string id)
        {
            ActivityId = id;
            IsReedemedReward = false;
            RewardTappedEvent();
        }
        #endregion
    }
}
