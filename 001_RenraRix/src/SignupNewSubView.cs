/*
 * A bindable card model for a list item that shows a group play session, a challenge or a
 * membership, and opens the matching detail page when tapped. Each public setter stores its value
 * and raises PropertyChanged under its own property name, so bound views refresh. Getters such as
 * DistanceAndLocation, PriceWithCurrency and the visibility flags build their values from the
 * backing fields each time a binding reads them. SignupTapped leads to SignupTappedEvent, which
 * first checks CanNotOpenItem, then tries the challenge route, then the membership route, and
 * otherwise parses Date and Time and opens the group play detail page.
 */
using System;
using RenraRix.Helpers;
using Xamarin.Forms;
using RenraRix.Views;
using RenraRix.ViewModels;
using RenraRix.Common.Models.GroupPlay;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Globalization;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Views.Challenges;
using RenraRix.Common.Models.Users;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Api;

namespace RenraRix

{
    /// <summary>
    /// IsSharedMembership and NetworkId, which the tap handler reads, are not declared here, so
    /// they come through NetworkMembershipDetail.
    /// </summary>
    public class SignUpNewSubView : NetworkMembershipDetail, INotifyPropertyChanged
    {
        #region PropertyChanged

        /// <summary>
        /// Raised only through OnPropertyChanged; a null handler list is skipped by the
        /// null-conditional call.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// May stay null; the BackgroundImagesource getter then returns a sample image instead.
        /// </summary>
        private Xamarin.Forms.ImageSource _backgroundImagesource;
        private string _GroupPlayManagerId;
        private string _CommunityId;
        private string _GroupPlayId;
        private string _Date;
        private string _GroupPlayDate;
        private string _header;
        private string _attendingCount;
        /// <summary>
        /// Read directly by IsRemainingSport; null or empty makes that flag false.
        /// </summary>
        private string _remainingSport;
        /// <summary>
        /// Values of zero or below are not shown as an amount by PriceWithCurrency; they become
        /// empty text or "Free".
        /// </summary>
        private double _price;
        private bool _isMembership;
        private string _deadLineTime;
        private string _nextSessionDate;
        private string _title;
        private string _location;
        private string _distance;
        private string _Category;
        private string _currencySymbol;
        private string _communityLogoURL;
        private string _time;
        /// <summary>
        /// Only the Membership value changes routing in SignupTappedEvent, and only when no
        /// challenge model is set.
        /// </summary>
        ActivityType _activityType;
        DisplayMembershipList _membershipModel;
        PartialChallengeModel _challengeModel;
        ManuallyFavoriteInput _manuallyFavoriteInput;

        public string GroupPlayManagerId
        {
            get
            {
                return _GroupPlayManagerId;
            }
            set
            {
                _GroupPlayManagerId = value;
                OnPropertyChanged();
            }
        }
        public string CommunityId
        {
            get
            {
                return _CommunityId;
            }
            set
            {
                _CommunityId = value;
                OnPropertyChanged();
            }
        }
        public string GroupPlayId
        {
            get
            {
                return _GroupPlayId;
            }
            set
            {
                _GroupPlayId = value;
                OnPropertyChanged();
            }
        }
        public string Date
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
                OnPropertyChanged();
            }
        }
        public string GroupPlayDate
        {
            get
            {
                return _GroupPlayDate;
            }
            set
            {
                _GroupPlayDate = value;
                OnPropertyChanged();
            }
        }
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
                OnPropertyChanged();
            }
        }
        public double Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                OnPropertyChanged();
            }
        }
        public string DeadLineTime
        {
            get
            {
                return _deadLineTime;
            }
            set
            {
                _deadLineTime = value;
                OnPropertyChanged();
            }
        }

        public string NextSessionDate
        {
            get
            {
                return _nextSessionDate;
            }
            set
            {
                _nextSessionDate = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
                OnPropertyChanged();
            }
        }
        public string Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
                OnPropertyChanged();
            }
        }
        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                _Category = value;
                OnPropertyChanged();
            }
        }
        public string CurrencySymbol
        {
            get
            {
                return _currencySymbol;
            }
            set
            {
                _currencySymbol = value;
                OnPropertyChanged();
            }
        }
        public string Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
                OnPropertyChanged();
            }
        }

        public PartialChallengeModel ChallengeModel
        {
            get
            {
                return _challengeModel;
            }
            set
            {
                _challengeModel = value;
                OnPropertyChanged();
            }
        }

        public DisplayMembershipList MembershipModel
        {
            get
            {
                return _membershipModel;
            }
            set
            {
                _membershipModel = value;
                OnPropertyChanged();
            }
        }

        public ActivityType ActivityType
        {
            get
            {
                return _activityType;
            }
            set
            {
                _activityType = value;
                OnPropertyChanged();
            }
        }

        public bool IsMembership
        {
            get
            {
                return _isMembership;
            }
            set
            {
                _isMembership = value;
                OnPropertyChanged();
            }
        }
        public ManuallyFavoriteInput ManuallyFavoriteInput
        {
            get
            {
                return _manuallyFavoriteInput;
            }
            set
            {
                _manuallyFavoriteInput = value;
                OnPropertyChanged();
                // IsFav has no setter and is computed from this input, so it is announced here as
                // well; without this a bound favourite indicator would keep its old value.
                OnPropertyChanged(nameof(IsFav));
            }
        }

        /// <summary>
        /// A null input, or a null IsFav inside it, gives false because only an exact true passes
        /// the comparison.
        /// </summary>
        public bool IsFav => ManuallyFavoriteInput?.IsFav == true;

        /// <summary>
        /// Raises no notification of its own; the RemainingSport setter announces only
        /// "RemainingSport".
        /// </summary>
        public bool IsRemainingSport
        {
            get
            {
                if (_remainingSport.IsNotNullOrEmpty())
                {
                    return true;
                }
                return false;
            }
        }
        public string RemainingSport
        {
            get
            {
                return _remainingSport;
            }
            set
            {
                _remainingSport = value;
                OnPropertyChanged();
            }
        }
        public string AttendingCount
        {
            get
            {
                return _attendingCount;
            }
            set
            {
                _attendingCount = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Example: distance "2 km" with location "Park" gives "2 km | Park"; distance alone gives
        /// "2 km"; location alone gives the location. When both are null or empty the raw _location
        /// is returned, which may be null.
        /// </summary>
        public string DistanceAndLocation
        {
            get
            {
                string result = _location;
                if (_distance.IsNotNullOrEmpty())
                {
                    if (_location.IsNotNullOrEmpty())
                        result = $"{_distance} | {_location}";
                    else
                        result = $"{_distance}";
                }
                else if (_location.IsNotNullOrEmpty())
                    result = $"{_location}";
                return result;
            }
        }
        /// <summary>
        /// Branches are checked in order. With symbol "$" and price 12.5 the result is "$ 12.50";
        /// with no symbol it is "12.50". With a price of zero or less, a set ChallengeModel gives
        /// an empty string and otherwise "Free". The "0.00" format has no culture argument, so the
        /// decimal separator follows the current culture.
        /// </summary>
        public string PriceWithCurrency
        {
            get
            {

                string priceValue = string.Empty;
                if (_currencySymbol.IsNotNullOrEmpty() && _price > 0)
                {
                    priceValue = $"{_currencySymbol} " + $"{string.Format("{0:0.00}", _price)}";
                }else if(_price > 0)
                {
                    priceValue = $"{string.Format("{0:0.00}", _price)}";
                }
                else if (ChallengeModel.IsNotNull())
                {
                    priceValue =string.Empty;
                }
                else
                    priceValue = $"Free";
                return priceValue;
            }
        }

        public bool ShowAttending => AttendingCount.IsNotNullAndEmpty();
        /// <summary>
        /// A plain auto-property that raises no PropertyChanged; when true, a tap shows the
        /// subscription lock alert instead of navigating.
        /// </summary>
        public bool CanNotOpenItem { get; set; }
        public Xamarin.Forms.ImageSource BackgroundImagesource
        {
            get
            {
                // Falls back to a shared sample image so the card never binds to a null source.
                if (_backgroundImagesource.IsNull())
                    return CustomImages.sample_signupImageSource;
                else
                    return _backgroundImagesource;
            }
            set
            {
                _backgroundImagesource = value;
                OnPropertyChanged();
            }
        }

        public string CommunityLogoURL
        {
            get
            {
                return _communityLogoURL;
            }
            set
            {
                _communityLogoURL = value;
                OnPropertyChanged();
            }
        }
        public bool ShowCommunityLogo => CommunityLogoURL.IsNotNullAndEmpty();
        public bool DeadLineTimeVisibility => DeadLineTime.IsNotNullAndEmpty();

        /// <summary>
        /// Each read builds a new Command around SignupTappedEvent; no command state is kept
        /// between reads.
        /// </summary>
        public Command SignupTapped
        {
            get
            {
                return new Command(SignupTappedEvent);
            }
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters call this with no
        /// argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// As an async void method its exceptions cannot reach the caller, so the catch block below
        /// is the only place failures are handled.
        /// </summary>
        async void SignupTappedEvent()
        {
            try
            {
                if (!CanNotOpenItem)
                {
                    // A challenge model wins over ActivityType, so a card that has both opens the
                    // challenge page.
                    if (ChallengeModel.IsNotNull())
                    {
                        // The API client is resolved from the service locator at tap time, not
                        // stored on the model.
                        var apiClient = CommonServiceLocator.ServiceLocator.Current.GetInstance<IApiClient>();
                        var loadingView = new LoadingView("Loading");
                        // The main page is cast to NavigationPage; if it is some other page type
                        // the cast throws and the catch block handles it. The current page is used
                        // through ICustomContentPage when it implements it, and otherwise cast to
                        // CustomContentPage, to show the loading popup.
                        if (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage is ICustomContentPage)
                            (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage as ICustomContentPage).ShowPopup(loadingView, true);
                        else
                            ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ShowPopup(loadingView, true);

                        // The full challenge is fetched for the current community, passed through
                        // StripCollectionName, while the loading popup stays open.
                        var data = await apiClient.Challenges.GetChallengeAsync(Settings.CurrentCommunityId.StripCollectionName(), ChallengeModel.Id);
                        // The popup is closed before pushing so it does not stay above the new
                        // page.
                        if (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage is ICustomContentPage)
                            (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage as ICustomContentPage).ClosePopup();
                        else
                            ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                        // ChallengePage gets both the list item's challenge model and the freshly
                        // fetched data.
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ChallengePage(Settings.CurrentCommunityId.StripCollectionName(), ChallengeModel, data));
                        return;
                    }
                    else if (ActivityType == ActivityType.Membership)
                    {
                        // Uses MembershipModel.Id, so a membership card needs MembershipModel set;
                        // a null model throws and falls into the catch block.
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Activities.Membership.MembershipDetailPage(MembershipModel.Id, GroupPlayManagerId, false));
                        return;
                    }

                    // Stays at the current time when neither Date nor Time is set.
                    DateTime timingvalue = DateTime.Now;
                    if (Time.IsNotNullAndEmpty())
                    {
                        // Time needs Date as well: the two are joined as "yyyy-MM-dd HH:mm" with a
                        // 24-hour clock. Input in any other shape throws FormatException, which
                        // the catch block logs.
                        timingvalue = DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }
                    else if (Date.IsNotNullAndEmpty())
                    {
                        timingvalue = DateTime.ParseExact(Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }

                    // For a shared membership the sub-community is set first, and CommunityId is
                    // replaced by NetworkId. That change also raises PropertyChanged before the
                    // page opens.
                    if (IsSharedMembership)
                    {
                        MethodExtensions.SetSubCommunity();
                        CommunityId = NetworkId;
                    }

                    // The group play manager id, the parsed time and the possibly replaced
                    // community id are handed on with fixed flag values.
                    await MethodExtensions.OpenGroupPlayDetailPage(GroupPlayManagerId, timingvalue, CommunityId, true, false, false, false);

                }
                else
                {
                    // Shown instead of any navigation while the item is locked.
                    await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage.DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, then the current page is asked to close its popup,
                // which dismisses a loading popup left open when the challenge fetch fails. This
                // also runs for failures on routes that never opened a popup.
                ExceptionHelper.CommanException(ex);
                if (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage is ICustomContentPage)
                    (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage as ICustomContentPage).ClosePopup();
                else
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();

            }
        }

        #endregion
    }
}
