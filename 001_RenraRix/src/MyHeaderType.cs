/*
 * Header variants, keyed by login state, community selection, and whether back, home or logo
 * elements are shown.
 */
namespace RenraRix
{
    public enum MyHeaderType
    {
        BeforeLogin,
        BeforeLoginWithBack,
        BeforeLoginWithOnlyBack,
        AfterLogin,
        AfterLoginWithBack,
        AfterSelectCommunity,
        AfterSelectCommunityWithBack,
        AfterSelectCommunityWithBackButWithoutHome,
        BeforeLoginWithLogo,
        BeforeLoginWithLogoWithBack,
        Login
    }
}
