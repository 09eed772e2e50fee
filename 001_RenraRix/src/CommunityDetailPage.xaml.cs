/*
 * Declares the fields held by this part of the community detail page: a location flag, a map
 * position, and the layout, image and rounded-panel controls for its member, news, links, payment,
 * about and fixture sections.
 */
using RenraRix.Common;
using Xamarin.Forms;


using FFImageLoading.Forms;
using Xamarin.Forms.PancakeView;
using RenraRix.Common.Models.Community;
using Xamarin.Forms.Maps;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.DeviceInfo;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Community.SubView;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Services;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        /// <summary>
        /// Starts false for each new page instance.
        /// </summary>
        bool isFromEnableLocation = false;

        /// <summary>
        /// Position is a struct, so until assigned this holds latitude and longitude zero rather
        /// than null.
        /// </summary>
        Position UserCurrentLocation;

        StackLayout stkLinks;
        StackLayout stkMember;
        StackLayout stkNews;
        ScrollView stkCommunitysListScrollView;

        /// <summary>
        /// None of these fields is initialised here, so each stays null until assigned.
        /// </summary>
        MyImage MemberImg,newsImg,imgLink,paymentImg,aboutImg,imgFixture;
        PancakeView frmMember,frmNews,frmLinks,frmPayment,frmAbout,frmFixture;
    }
}
