using RenraRix.Common;
using Xamarin.Forms;


using FFImageLoading.Forms;
using Xamarin.Forms.PancakeView;
using RenraRix.Common.Enums;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Account;
using Xamarin.Forms.Maps;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.DeviceInfo;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Community.Popup;
using RenraRix.Views.Community.SubView;
using RenraRix.Common.Models.Feed;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Services;
using RenraRix.Common.Utility;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        private LoadingView progressLoadingView;
        private HeaderView headerView;
        private FooterView footerView;
        private NetworkBanner networkBanner;

        string communityId;
        /// <summary>
        /// Starts false, the same value a bool field gets by default.
        /// </summary>
        bool isFromEnableLocation = false;
        bool isFirstTime;
        bool isFromMyPlay;

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        CommunityWithFeatureDetails responce;
        StackLayout stkMain;
        StackLayout stkFeature;
        /// <summary>
        /// Position is a struct, so before any assignment this holds latitude 0 and longitude 0
        /// rather than null. An unset location cannot be told apart from a real point at 0,0.
        /// </summary>
        Position UserCurrentLocation;

        /// <summary>
        /// Reference-type field with no initializer, so it is null until assigned.
        /// </summary>
        CommunityServices cs;

        StackLayout stkTournamentList;
        StackLayout stkLeagueList;
        StackLayout stkLaddersList;
        StackLayout stkEventList;
        StackLayout stkLinks;
        StackLayout stkMember;
        StackLayout stkNews;
        StackLayout stkPayment;
        StackLayout stkFixtures;
        StackLayout stkCommunitysList;
        ScrollView stkCommunitysListScrollView;

        TapGestureRecognizer FeatureItemTGR;
        TapGestureRecognizer TeamTGR;
        TapGestureRecognizer CommunityCatTGR;
        TapGestureRecognizer SeeAllTeamTGR;
        TapGestureRecognizer SeeAllActivityTGR;
        TapGestureRecognizer SeeCourseTGR;
        TapGestureRecognizer SeeVolunteerTGR;
        TapGestureRecognizer MemberTGR;
        TapGestureRecognizer NewsTGR;
        TapGestureRecognizer PaymentTGR;
        TapGestureRecognizer AboutTGR;
        TapGestureRecognizer RewardTGR;
        TapGestureRecognizer SeeMoreTGR;
        TapGestureRecognizer SeeFixtireTGR;
        TapGestureRecognizer AdClickTRG;
        TapGestureRecognizer LinksTGR;

        private UtilityPopup utilityPopup;
        private MyLabel CommunityNameLable;
        private MyLabel lblCommunityDescription;
        private Grid fixturesdetailGrid;
        private MyButton JoinCommunityButton;

        #region Ad Tile Section

        private CachedImage AdTile1Image;
        private CustomFrame AdTile1ImageFrm;
        private CachedImage AdTile2Image;
        private CustomFrame AdTile2ImageFrm;
        private CachedImage AdTileFullImage;
        private CustomFrame AdTileFullImageFrm;
        private Grid AdTileGrid;

        #endregion
        MyLabel lblFixtures;

        private CustomCarouselViewControl playerStateListView;
        
        MyImage MemberImg,newsImg,imgLink,paymentImg,aboutImg,imgFixture;
        PancakeView frmMember,frmNews,frmLinks,frmPayment,frmAbout,frmFixture;

        FavoriteSubView communityFavoriteSubView;

    }
}
