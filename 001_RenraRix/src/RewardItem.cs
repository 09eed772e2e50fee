/*
 * Turns one reward record into bindable values for a reward card and opens that reward's detail
 * page when tapped. Plain properties raise PropertyChanged on each set, and the computed read-only
 * properties work out the card's text, icon, progress and colour from points and redemption state
 * on every read. Those computed properties raise no notification of their own, so a bound view
 * only picks up their values when it reads them. Tapping runs RewardTapped, which pushes a
 * RewardDetailPage showing a copy of the item.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using RenraRix.Common;
using RenraRix.Services;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Binding context for one reward card, whose property names are looked up by string bindings,
    /// so renaming a member silently breaks its binding.
    /// </summary>
    public class RewardItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An auto-property that raises no PropertyChanged, so views bound to it are not refreshed
        /// when it is set; it is carried into the copy made on tap.
        /// </summary>
        public bool IsUnlocked { get; set; }

        private string _rewardId;
        public string RewardId
        {
            get { return _rewardId; }
            set
            {
                _rewardId = value;
                OnPropertyChanged();
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged();
            }
        }

        string _url;
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                OnPropertyChanged();
            }
        }

        int _userPoints;
        public int UserPoints
        {
            get { return _userPoints; }
            set
            {
                _userPoints = value;
                OnPropertyChanged();
            }
        }
        int _points;
        public int Points
        {
            get { return _points; }
            set
            {
                _points = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Redeemed state takes precedence in ShowRewardAvailability, RewardAvailableText,
        /// LockUnlockImage and RewardButtonColor.
        /// </summary>
        bool _isReedemedReward;
        public bool IsReedemedReward
        {
            get { return _isReedemedReward; }
            set
            {
                _isReedemedReward = value;
                OnPropertyChanged();
            }
        }

        bool _isAllReward;
        public bool IsAllReward
        {
            get { return _isAllReward; }
            set
            {
                _isAllReward = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the whole cell's IsVisible; the copy made on tap always sets it true.
        /// </summary>
        bool _setVisibility;
        public bool SetVisibility
        {
            get { return _setVisibility; }
            set
            {
                _setVisibility = value;
                OnPropertyChanged();
            }
        }
        string _primaryColor;
        public string PrimaryColor
        {
            get { return _primaryColor; }
            set
            {
                _primaryColor = value;
                OnPropertyChanged();
            }
        }
        string _greenColor;
        public string GreenColor
        {
            get { return _greenColor; }
            set
            {
                _greenColor = value;
                OnPropertyChanged();
            }
        }

        RenraRix.Common.Photo _image;
        public RenraRix.Common.Photo Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged();
            }
        }

        bool _hasRedeemed;
        public bool HasRedeemed
        {
            get { return _hasRedeemed; }
            set
            {
                _hasRedeemed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True when redeemed; otherwise true only when the user has reached the cost, e.g. Points
        /// 500 and UserPoints 300 gives false, while UserPoints 500 gives true.
        /// </summary>
        public bool ShowRewardAvailability { get { return _isReedemedReward ? true : Points > _userPoints ? false : true; } }
        /// <summary>
        /// Same points test as ShowRewardAvailability but ignores redemption.
        /// </summary>
        public bool HasEligibleForReward { get { return Points <= _userPoints ? true : false; } }
        /// <summary>
        /// Always the opposite of ShowRewardAvailability, so exactly one of the available and
        /// unlock panels is shown.
        /// </summary>
        public bool ShowUnLockRewardAvailability { get { return !ShowRewardAvailability; } }
        public string UnlockRewardText { get { return "Reward unlocked at " + _points.ToString() + " points"; } }

        public string RewardAvailableText { get
            {
                return _isReedemedReward ? "Reward redeemed" : "Reward available"; 
            }
        }

        public string LockUnlockImage
        {
            get
            {
                // Checked in order: redeemed gives tick.png, points not yet reached gives
                // lock.png, otherwise unlock.png.
                return IsReedemedReward ? "tick.png" : ShowUnLockRewardAvailability ? "lock.png" : "unlock.png" ;
            }
        }

        /// <summary>
        /// Fraction of the cost reached, e.g. 300 of 500 points gives 0.6; the value is not capped,
        /// so 600 of 500 gives 1.2.
        /// </summary>
        public double RewardProgress { get { return Convert.ToDouble(_userPoints) / Convert.ToDouble(_points); } }

       
        /// <summary>
        /// Chooses between the two colour strings, which must be set beforehand for this to return
        /// a colour.
        /// </summary>
        public string RewardButtonColor
        {
            get
            { return _isReedemedReward? _greenColor:_primaryColor;
            }
        }

        public string PhotoUrl
        {
            get
            {
                // Null when no Image is set, which leaves the bound image source empty.
                return Image?.Url;
            }
        }

        /// <summary>
        /// Returns a new Command on every read, all bound to the same handler.
        /// </summary>
        public Command RewardTapped => new Command(RewardTappedEvent);
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter reports itself
        /// without a string literal.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        void RewardTappedEvent()
        {
            try
            {
                // The copy takes only the listed fields, so PrimaryColor, GreenColor and
                // HasRedeemed keep their defaults on the detail page.
                var rew = new RewardItem()
                {
                    RewardId = this.RewardId,
                    Title = this.Title,
                    Image = this.Image,
                    Description = this.Description,
                    Url = this.Url,
                    Points=this.Points,
                    UserPoints=this.UserPoints,
                    IsAllReward=this.IsAllReward,
                    SetVisibility=true,
                    IsUnlocked=this.IsUnlocked,
                    IsReedemedReward =this.IsReedemedReward
                };

                // The push is started but not awaited, so only exceptions thrown before PushAsync
                // returns reach the catch below.
                Application.Current.MainPage.Navigation.PushAsync(new RewardDetailPage(rew));
            }

            catch(Exception ex)
            {
                // Hands any exception to the shared helper instead of letting it escape the
                // command.
                ExceptionHelper.CommanException(ex);
            }
            
        }
    }
}
