/*
 * Shows the details of one user's leaderboard entry in a challenge. The constructor sizes the main
 * grid from stored content dimensions, and the first appearance hands the four route values to the
 * view model. The page also hosts a popup layout. Each ShowPopup overload does nothing while a
 * popup is already active and can fade the content underneath, and ClosePopup restores full
 * opacity before dismissing. UpdateContent must run before size changes are tracked: it puts the
 * popup layout in as the page content, so a resize re-shows the active popup at the new size.
 */
using System;
using Xamarin.Forms;
using RenraRix.Helpers;
using RenraRix.Navigation;
using RenraRix.ViewModels.Challenges;
namespace RenraRix.Views.Challenges;
public partial class ChallengeLeaderboardEntryDetailsPage : ContentPage, ICustomContentPage
{
    private readonly string _communityId;
    private readonly string _challengeId;
    private readonly string _unitLabel;
    private readonly string _userId;

    /// <summary>
    /// Cleared on the first OnAppearing, so returning to this page later does not re-run the view
    /// model's navigation logic or reload its data.
    /// </summary>
    bool _firstNavigation = true;
    /// <summary>
    /// One popup instance is created per page and reused on every upgrade prompt.
    /// </summary>
    UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();

    public ChallengeLeaderboardEntryDetailsPage(string communityId, string challengeId, string unitLabel, string userId)
    {
        _communityId = communityId;
        _challengeId = challengeId;
        _unitLabel = unitLabel;
        _userId = userId;

        InitializeComponent();
        // Only the width setting is tested. A value that fails numeric conversion is passed to the
        // exception helper, leaving the grid at its XAML size.
        if (Settings.ContentWidth.IsNotNullAndEmpty())
        {
            try
            {
                mainGrid.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                // The header and footer heights are subtracted from the stored height. For
                // example, 800 with a 60 footer and 50 header gives 690.
                mainGrid.HeightRequest = Convert.ToDouble(Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }

    /// <summary>
    /// Is null when the binding context is another type, and the null-conditional call in
    /// OnAppearing then skips navigation entirely.
    /// </summary>
    private ChallengeLeaderboardEntryDetailsPageViewModel ViewModel => BindingContext as ChallengeLeaderboardEntryDetailsPageViewModel;

    // Methods
    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (_firstNavigation)
        {
            _firstNavigation = false;
            // The keys must match the names the view model reads from the navigation parameters.
            ViewModel?.OnNavigatedTo(new SynorexNavigationParameters(Prism.Navigation.NavigationMode.New)
            {
                { "CommunityId", _communityId },
                { "ChallengeId", _challengeId },
                { "UnitLabel", _unitLabel },
                { "UserId", _userId }
            });
        }
    }

    #region Popup Control
    private View PageContent => _PopUpLayout.Content;
    private bool _popupisactive;
    public bool PopupIsActive
    {
        // Reports the layout's own state, not the value given to the setter.
        get { return _PopUpLayout.IsPopupActive; }
        set { _popupisactive = value; }
    }
    public void UpdateContent()
    {
        Content = _PopUpLayout;
        // Subscribes on each call, so calling this twice attaches the handler twice.
        Content.SizeChanged += Content_SizeChanged;
    }
    public void ShowPopup(View PopUp, bool IsBackgroundFade)
    {
        if (!_PopUpLayout.IsPopupActive)
        {
            if (IsBackgroundFade)
            {
                _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
            }

            _PopUpLayout.ShowPopup(PopUp);
        }
    }

    public void ShowPopup(View popupView, View presenter, RenraRix.ViewModels.PopupLayoutModel.PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
    {
        if (!_PopUpLayout.IsPopupActive)
        {
            if (IsBackgroundFade)
            {
                _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
            }
            _PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);
        }
    }
    public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
    {
        if (!_PopUpLayout.IsPopupActive)
        {
            if (IsBackgroundFade)
            {
                _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
            }
            // The popup is placed at (x, y) and given the full current width and height of the
            // page content.
            _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
        }
    }
    public void ShowPopup(View PopUp, double x, double y, int doublefade)
    {
        if (!_PopUpLayout.IsPopupActive)
        {
            // Any positive value fades to 0.1, darker than the 0.5 used by the boolean overloads.
            if (doublefade > 0)
            {
                _PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);
            }
            _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
        }
    }
    public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
    {
        if (!_PopUpLayout.IsPopupActive)
        {
            if (IsBackgroundFade)
            {
                _PopUpLayout.Content.FadeTo(0.5, 250, easing);
            }
            _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
        }
    }
    public void ClosePopup(Easing easing)
    {
        if (_PopUpLayout.IsPopupActive)
        {
            // Restores the content to full opacity whether or not it was faded when the popup
            // opened.
            _PopUpLayout.Content.FadeTo(1, 250, easing);
            _PopUpLayout.DismissPopup();
        }
    }
    public void ClosePopup()
    {
        if (_PopUpLayout.IsPopupActive)
        {
            _PopUpLayout.Content.FadeTo(1, 250, Easing.BounceOut);
            _PopUpLayout.DismissPopup();
        }
    }

    public void SetSharedCommunity()
    {
        if (!string.IsNullOrEmpty(Settings.ShareCommunityId))
        {
            Settings.CurrentCommunityId = Settings.ShareCommunityId;
            Settings.CurrentCommunityName = Settings.ShareCommunityName;
            Settings.CurrentCommunitySlug = Settings.ShareCommunitySlug;
            // Clearing the shared id makes the switch happen once; a later call finds it empty and
            // leaves the current community as is.
            Settings.ShareCommunityId = null;
            Settings.CurrentCommunityBigBannerImageUrl = Settings.SharedCommunityBigBannerImageUrl;
            Settings.CurrentCommunityBigAvtarImageUrl = Settings.SharedCommunityBigAvtarImageUrl;
            Settings.CurrentCommunitySmallBannerImageUrl = Settings.SharedCommunitySmallBannerImageUrl;
            Settings.CurrentCommunitySmallAvtarImageUrl = Settings.SharedCommunitySmallAvtarImageUrl;
        }
    }
    public void ShowSubscriptionUpgradeView()
    {
        try
        {
            var obj = UpgradeSubscriptionView;
            // Passing 2 selects the darker 0.1 fade, and the popup is anchored at the top-left
            // corner. Any exception is swallowed, so a failure shows nothing.
            ShowPopup(obj, 0, 0, 2);
        }
        catch (Exception) { }
    }
    private void Content_SizeChanged(object sender, EventArgs e)
    {
        try
        {
            if (PopupIsActive)
            {
                // Re-shows the same popup at the origin, sized to the new content dimensions, so
                // it keeps covering the page after a resize.
                _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0)
            , Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        catch (Exception)
        {
        }
    }
    #endregion

    public ContentView ChallengeInfoViewInstance()
    {
        // Returns a new view on every call; nothing is cached.
        return new ChallengeInfoView();
    }
}
