/*
 * Copies a ThemeConfiguration's per-section colors and image URLs into flat string properties on
 * the static Settings class, then derives three admin button values on CustomColors from what was
 * just stored. SetCommunityTheme handles one section at a time. If a section is present, its
 * ForgroundColor and BackgroundColor strings go into a matching pair of Settings properties, and
 * empty text becomes null. If a section is missing, both properties are cleared. A null
 * configuration clears every property the method writes. The CustomColors step runs last and reads
 * the Settings values written earlier in the same call, so it must stay after them. Any exception
 * inside the method is swallowed.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Has no instance state. Its only real work is the static SetCommunityTheme, which writes
    /// shared static Settings and CustomColors members, so a call from anywhere changes the theme
    /// state every reader of those members sees.
    /// </summary>
    public class CommunityUtility
    {
        /// <summary>
        /// The constructor does nothing. SetCommunityTheme is static, so no instance is needed to
        /// apply a theme.
        /// </summary>
        public CommunityUtility()
        {
        }

        /// <summary>
        /// Each call that finishes writes every theme property it knows, so a call replaces the
        /// previous theme instead of merging with it. For example, a section present in one call
        /// and absent in the next ends up null in Settings after the second call. Passing null
        /// resets everything. Nothing is returned; callers read the results from Settings and
        /// CustomColors afterwards.
        /// </summary>
        public static void SetCommunityTheme(ThemeConfiguration ThemeSetting)
        {
            // The empty catch at the bottom drops any exception from this block. A failure partway
            // through leaves the properties already written with their new values and the rest
            // with values from an earlier call, and it skips the three CustomColors assignments at
            // the end.
            try
            {
                    // A non-null configuration is processed section by section. Each section reads
                    // and writes only its own pair of properties, so sections can be reordered
                    // freely. The one exception is the banner pair: its background must be set
                    // before the image comparison that can clear it again.
                    if (ThemeSetting != null)
                    {
                        // A present BannerColor supplies both banner strings. An absent one falls
                        // to the else branch, which clears them.
                        if (ThemeSetting.BannerColor != null)
                        {
                            // Null or empty text is stored as null rather than as an empty string,
                            // and most pairs below follow the same pattern. For example,
                            // ForgroundColor "" gives BannerTextColor null, while any non-empty
                            // text is stored exactly as given, with no parsing or validation here.
                            if (!string.IsNullOrEmpty(ThemeSetting.BannerColor.ForgroundColor))
                                Settings.BannerTextColor = ThemeSetting.BannerColor.ForgroundColor;
                            else
                                Settings.BannerTextColor = null;

                            // The background is decided separately from the foreground, so a
                            // section may supply one color and leave the other null. For example,
                            // ForgroundColor "A" with BackgroundColor "" stores "A" as the text
                            // color and null as the background.
                            if (!string.IsNullOrEmpty(ThemeSetting.BannerColor.BackgroundColor))
                                Settings.BannerBackGroundColor = ThemeSetting.BannerColor.BackgroundColor;
                            else
                                Settings.BannerBackGroundColor = null;

                        }
                        else
                        {
                            // Without these resets, a configuration that lacks a banner section
                            // would keep the banner colors from an earlier call, because the
                            // Settings members are shared and are only changed by assignment.
                            Settings.BannerTextColor = null;
                            Settings.BannerBackGroundColor = null;
                        }

						// Runs after the banner colors are stored so it can override the
						// background just set. Its own try/catch absorbs the
						// NullReferenceException raised when BannerImage or CoverImage is null, or
						// when BannerImage.Url is null. In those cases the banner background keeps
						// the value chosen above, and the method continues with the next section
						// instead of jumping to the outer catch.
						try
						{
                            // String.Equals compares ordinally and is case-sensitive. For example,
                            // BannerImage.Url "a" against CoverImage.Url "b" clears the background
                            // even when BannerColor supplied one, while "a" against "a" keeps it.
                            // A null CoverImage.Url against a non-null BannerImage.Url compares as
                            // unequal, so that case also clears it.
                            if (!ThemeSetting.BannerImage.Url.Equals(ThemeSetting.CoverImage.Url))
                            {
                                // Only the background is cleared; BannerTextColor keeps whatever
                                // the BannerColor block stored.
                                Settings.BannerBackGroundColor = null;
                            }
                        }
						catch (Exception ex)
						{
						}

                        // The Tournaments section feeds TournamentsTextColor and
                        // TournamentsBackGroundColor. A null TournamentsColor clears both,
                        // whatever the other sections hold.
                        if (ThemeSetting.TournamentsColor != null)
                        {
                            // The foreground follows the null-or-empty rule. For example,
                            // ForgroundColor null stores null, and "X" stores "X".
                            if (!string.IsNullOrEmpty(ThemeSetting.TournamentsColor.ForgroundColor))
                                Settings.TournamentsTextColor = ThemeSetting.TournamentsColor.ForgroundColor;
                            else
                                Settings.TournamentsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.TournamentsColor.BackgroundColor))
                                Settings.TournamentsBackGroundColor = ThemeSetting.TournamentsColor.BackgroundColor;
                            else
                                Settings.TournamentsBackGroundColor = ThemeSetting.TournamentsColor.BackgroundColor;
                        }
                        else
                        {
                            Settings.TournamentsTextColor = null;
                            Settings.TournamentsBackGroundColor = null;
                        }

                        // The Leagues pair is handled like the banner pair but has no image
                        // override. For example, LeaguesColor with ForgroundColor "F" and
                        // BackgroundColor "B" stores "F" and "B"; with both empty it stores null
                        // and null.
                        if (ThemeSetting.LeaguesColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.LeaguesColor.ForgroundColor))
                                Settings.LeaguesTextColor = ThemeSetting.LeaguesColor.ForgroundColor;
                            else
                                Settings.LeaguesTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.LeaguesColor.BackgroundColor))
                                Settings.LeaguesBackGroundColor = ThemeSetting.LeaguesColor.BackgroundColor;
                            else
                                Settings.LeaguesBackGroundColor = null;

                        }
                        else
                        {
                            Settings.LeaguesTextColor = null;
                            Settings.LeaguesBackGroundColor = null;
                        }

                        // The Ladders section works alone. Its two properties change only here and
                        // in the null-configuration reset, so nothing else in this method depends
                        // on their values.
                        if (ThemeSetting.LaddersColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.LaddersColor.ForgroundColor))
                                Settings.LaddersTextColor = ThemeSetting.LaddersColor.ForgroundColor;
                            else
                                Settings.LaddersTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.LaddersColor.BackgroundColor))
                                Settings.LaddersBackGroundColor = ThemeSetting.LaddersColor.BackgroundColor;
                            else
                                Settings.LaddersBackGroundColor = null;
                        }
                        else
                        {
                            Settings.LaddersTextColor = null;
                            Settings.LaddersBackGroundColor = null;
                        }

                        // The TeamManagers section follows the present/absent pattern. A present
                        // section whose strings are both null gives the same result as an absent
                        // section: both properties end up null.
                        if (ThemeSetting.TeamManagersColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.TeamManagersColor.ForgroundColor))
                                Settings.TeamManagersTextColor = ThemeSetting.TeamManagersColor.ForgroundColor;
                            else
                                Settings.TeamManagersTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.TeamManagersColor.BackgroundColor))
                                Settings.TeamManagersBackGroundColor = ThemeSetting.TeamManagersColor.BackgroundColor;
                            else
                                Settings.TeamManagersBackGroundColor = null;
                        }
                        else
                        {
                            Settings.TeamManagersTextColor = null;
                            Settings.TeamManagersBackGroundColor = null;
                        }

                        // The GroupPlayManagers section uses the same rule. Either string can be
                        // set without the other, and the missing one is stored as null.
                        if (ThemeSetting.GroupPlayManagersColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.GroupPlayManagersColor.ForgroundColor))
                                Settings.GroupPlayManagersTextColor = ThemeSetting.GroupPlayManagersColor.ForgroundColor;
                            else
                                Settings.GroupPlayManagersTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.GroupPlayManagersColor.BackgroundColor))
                                Settings.GroupPlayManagersBackGroundColor = ThemeSetting.GroupPlayManagersColor.BackgroundColor;
                            else
                                Settings.GroupPlayManagersBackGroundColor = null;
                        }
                        else
                        {
                            Settings.GroupPlayManagersTextColor = null;
                            Settings.GroupPlayManagersBackGroundColor = null;
                        }

                        // The source is VolunteeringColor, but the target properties are spelled
                        // VolenteerTextColor and VolenteerBackGroundColor. A search by one
                        // spelling will not find the other end of this mapping.
                        if (ThemeSetting.VolunteeringColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.VolunteeringColor.ForgroundColor))
                                Settings.VolenteerTextColor = ThemeSetting.VolunteeringColor.ForgroundColor;
                            else
                                Settings.VolenteerTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.VolunteeringColor.BackgroundColor))
                                Settings.VolenteerBackGroundColor = ThemeSetting.VolunteeringColor.BackgroundColor;
                            else
                                Settings.VolenteerBackGroundColor = null;

                        }
                        else
                        {
                            Settings.VolenteerTextColor = null;
                            Settings.VolenteerBackGroundColor = null;
                        }

                        // QualificationColor feeds the Course properties (CourseTextColor,
                        // CourseBackGroundColor), not properties named after Qualification. The
                        // null-configuration branch resets them under the Course names too.
                        if (ThemeSetting.QualificationColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.QualificationColor.ForgroundColor))
                                Settings.CourseTextColor = ThemeSetting.QualificationColor.ForgroundColor;
                            else
                                Settings.CourseTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.QualificationColor.BackgroundColor))
                                Settings.CourseBackGroundColor = ThemeSetting.QualificationColor.BackgroundColor;
                            else
                                Settings.CourseBackGroundColor = null;

                        }
                        else
                        {
                            Settings.CourseTextColor = null;
                            Settings.CourseBackGroundColor = null;
                        }

                        // The Arrangements section follows the same present/absent and
                        // empty-to-null handling, with nothing read from other sections.
                        if (ThemeSetting.ArrangementsColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.ArrangementsColor.ForgroundColor))
                                Settings.ArrangementsTextColor = ThemeSetting.ArrangementsColor.ForgroundColor;
                            else
                                Settings.ArrangementsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.ArrangementsColor.BackgroundColor))
                                Settings.ArrangementsBackGroundColor = ThemeSetting.ArrangementsColor.BackgroundColor;
                            else
                                Settings.ArrangementsBackGroundColor = null;
                        }
                        else
                        {
                            Settings.ArrangementsTextColor = null;
                            Settings.ArrangementsBackGroundColor = null;
                        }

                        // The Playbookings section maps directly onto the Playbookings properties
                        // of the same name.
                        if (ThemeSetting.PlaybookingsColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.PlaybookingsColor.ForgroundColor))
                                Settings.PlaybookingsTextColor = ThemeSetting.PlaybookingsColor.ForgroundColor;
                            else
                                Settings.PlaybookingsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.PlaybookingsColor.BackgroundColor))
                                Settings.PlaybookingsBackGroundColor = ThemeSetting.PlaybookingsColor.BackgroundColor;
                            else
                                Settings.PlaybookingsBackGroundColor = null;
                        }
                        else
                        {
                            Settings.PlaybookingsTextColor = null;
                            Settings.PlaybookingsBackGroundColor = null;
                        }

                        // TeamLeaguesColor is separate from LeaguesColor. The two sections fill
                        // different property pairs, so one can be null while the other is set.
                        if (ThemeSetting.TeamLeaguesColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.TeamLeaguesColor.ForgroundColor))
                                Settings.TeamLeaguesTextColor = ThemeSetting.TeamLeaguesColor.ForgroundColor;
                            else
                                Settings.TeamLeaguesTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.TeamLeaguesColor.BackgroundColor))
                                Settings.TeamLeaguesBackGroundColor = ThemeSetting.TeamLeaguesColor.BackgroundColor;
                            else
                                Settings.TeamLeaguesBackGroundColor = null;
                        }
                        else
                        {
                            Settings.TeamLeaguesTextColor = null;
                            Settings.TeamLeaguesBackGroundColor = null;
                        }

                        // The SharedActivies spelling is used on both sides of this mapping.
                        if (ThemeSetting.SharedActiviesColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.SharedActiviesColor.ForgroundColor))
                                Settings.SharedActiviesTextColor = ThemeSetting.SharedActiviesColor.ForgroundColor;
                            else
                                Settings.SharedActiviesTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.SharedActiviesColor.BackgroundColor))
                                Settings.SharedActiviesBackGroundColor = ThemeSetting.SharedActiviesColor.BackgroundColor;
                            else
                                Settings.SharedActiviesBackGroundColor = null;
                        }
                        else
                        {
                            Settings.SharedActiviesTextColor = null;
                            Settings.SharedActiviesBackGroundColor = null;
                        }

                        // In the Diary section, as in the others, a present section does not force
                        // both values. Only non-empty strings survive; everything else becomes
                        // null.
                        if (ThemeSetting.DiaryColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.DiaryColor.ForgroundColor))
                                Settings.DiaryTextColor = ThemeSetting.DiaryColor.ForgroundColor;
                            else
                                Settings.DiaryTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.DiaryColor.BackgroundColor))
                                Settings.DiaryBackGroundColor = ThemeSetting.DiaryColor.BackgroundColor;
                            else
                                Settings.DiaryBackGroundColor = null;
                        }
                        else
                        {
                            Settings.DiaryTextColor = null;
                            Settings.DiaryBackGroundColor = null;
                        }
                        // The News section fills the News pair. This block and the one above sit
                        // with no blank line between them, but they remain independent.
                        if (ThemeSetting.NewsColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.NewsColor.ForgroundColor))
                                Settings.NewsTextColor = ThemeSetting.NewsColor.ForgroundColor;
                            else
                                Settings.NewsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.NewsColor.BackgroundColor))
                                Settings.NewsBackGroundColor = ThemeSetting.NewsColor.BackgroundColor;
                            else
                                Settings.NewsBackGroundColor = null;
                        }
                        else
                        {
                            Settings.NewsTextColor = null;
                            Settings.NewsBackGroundColor = null;
                        }

                        // AdminButtonColor feeds AdminButtonTextColor and
                        // AdminBackGroundButtonColor (note the word order). Both are read again at
                        // the end of the method to build the CustomColors admin button values, so
                        // changes here also change those results.
                        if (ThemeSetting.AdminButtonColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.AdminButtonColor.ForgroundColor))
                                Settings.AdminButtonTextColor = ThemeSetting.AdminButtonColor.ForgroundColor;
                            else
                                Settings.AdminButtonTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.AdminButtonColor.BackgroundColor))
                                Settings.AdminBackGroundButtonColor = ThemeSetting.AdminButtonColor.BackgroundColor;
                            else
                                Settings.AdminBackGroundButtonColor = null;
                        }
                        else
                        {
                            Settings.AdminButtonTextColor = null;
                            Settings.AdminBackGroundButtonColor = null;
                        }

                        // The mobile admin section has only a background property. Its
                        // ForgroundColor, if any, is never read, and there is no mobile admin text
                        // color in Settings.
                        if (ThemeSetting.MobileAdminButtonColor != null)
                        {
                            // The stored value, possibly null, is what the last line of the method
                            // passes to GetColorFromString for CustomMobileAdminButtonBGColorHex.
                            if (!string.IsNullOrEmpty(ThemeSetting.MobileAdminButtonColor.BackgroundColor))
                                Settings.MobileAdminBackGroundButtonColor = ThemeSetting.MobileAdminButtonColor.BackgroundColor;
                            else
                                Settings.MobileAdminBackGroundButtonColor = null;
                        }
                        else
                        {
                            Settings.MobileAdminBackGroundButtonColor = null;
                        }
                        // The Member section begins a run of pairs (Member, Group, Team, Payment)
                        // that each behave the same way and do not touch one another.
                        if (ThemeSetting.MemberColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.MemberColor.ForgroundColor))
                                Settings.MemberTextColor = ThemeSetting.MemberColor.ForgroundColor;
                            else
                                Settings.MemberTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.MemberColor.BackgroundColor))
                                Settings.MemberBackGroundColor = ThemeSetting.MemberColor.BackgroundColor;
                            else
                                Settings.MemberBackGroundColor = null;
                        }
                        else
                        {
                            Settings.MemberTextColor = null;
                            Settings.MemberBackGroundColor = null;
                        }
                        // For the Group pair, for example, a GroupColor with only BackgroundColor
                        // "B" leaves GroupTextColor null and GroupBackGroundColor "B".
                        if (ThemeSetting.GroupColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.GroupColor.ForgroundColor))
                                Settings.GroupTextColor = ThemeSetting.GroupColor.ForgroundColor;
                            else
                                Settings.GroupTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.GroupColor.BackgroundColor))
                                Settings.GroupBackGroundColor = ThemeSetting.GroupColor.BackgroundColor;
                            else
                                Settings.GroupBackGroundColor = null;
                        }
                        else
                        {
                            Settings.GroupTextColor = null;
                            Settings.GroupBackGroundColor = null;
                        }
                        // TeamColor is separate from the TeamManagers and TeamLeagues sections and
                        // fills only the Team pair.
                        if (ThemeSetting.TeamColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.TeamColor.ForgroundColor))
                                Settings.TeamTextColor = ThemeSetting.TeamColor.ForgroundColor;
                            else
                                Settings.TeamTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.TeamColor.BackgroundColor))
                                Settings.TeamBackGroundColor = ThemeSetting.TeamColor.BackgroundColor;
                            else
                                Settings.TeamBackGroundColor = null;
                        }
                        else
                        {
                            Settings.TeamTextColor = null;
                            Settings.TeamBackGroundColor = null;
                        }
                        // In the Payment section, absent or empty values become null in the same
                        // way as the sections above.
                        if (ThemeSetting.PaymentColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.PaymentColor.ForgroundColor))
                                Settings.PaymentTextColor = ThemeSetting.PaymentColor.ForgroundColor;
                            else
                                Settings.PaymentTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.PaymentColor.BackgroundColor))
                                Settings.PaymentBackGroundColor = ThemeSetting.PaymentColor.BackgroundColor;
                            else
                                Settings.PaymentBackGroundColor = null;
                        }
                        else
                        {
                            Settings.PaymentTextColor = null;
                            Settings.PaymentBackGroundColor = null;
                        }

                        // The ArrivalRegister section maps onto the ArrivalRegister pair of the
                        // same name.
                        if (ThemeSetting.ArrivalRegisterColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.ArrivalRegisterColor.ForgroundColor))
                                Settings.ArrivalRegisterTextColor = ThemeSetting.ArrivalRegisterColor.ForgroundColor;
                            else
                                Settings.ArrivalRegisterTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.ArrivalRegisterColor.BackgroundColor))
                                Settings.ArrivalRegisterBackGroundColor = ThemeSetting.ArrivalRegisterColor.BackgroundColor;
                            else
                                Settings.ArrivalRegisterBackGroundColor = null;
                        }
                        else
                        {
                            Settings.ArrivalRegisterTextColor = null;
                            Settings.ArrivalRegisterBackGroundColor = null;
                        }

                        // The PointsTable section follows the same handling; its two properties
                        // are also reset in the null-configuration branch.
                        if (ThemeSetting.PointsTableColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.PointsTableColor.ForgroundColor))
                                Settings.PointsTableTextColor = ThemeSetting.PointsTableColor.ForgroundColor;
                            else
                                Settings.PointsTableTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.PointsTableColor.BackgroundColor))
                                Settings.PointsTableBackGroundColor = ThemeSetting.PointsTableColor.BackgroundColor;
                            else
                                Settings.PointsTableBackGroundColor = null;
                        }
                        else
                        {
                            Settings.PointsTableTextColor = null;
                            Settings.PointsTableBackGroundColor = null;
                        }

                        // The Leaderboard section stores each string only when it is non-empty.
                        if (ThemeSetting.LeaderboardColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.LeaderboardColor.ForgroundColor))
                                Settings.LeaderboardTextColor = ThemeSetting.LeaderboardColor.ForgroundColor;
                            else
                                Settings.LeaderboardTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.LeaderboardColor.BackgroundColor))
                                Settings.LeaderboardBackGroundColor = ThemeSetting.LeaderboardColor.BackgroundColor;
                            else
                                Settings.LeaderboardBackGroundColor = null;

                        }
                        else
                        {
                            Settings.LeaderboardTextColor = null;
                            Settings.LeaderboardBackGroundColor = null;
                        }

                        // The Membership section is separate from the Member section and fills a
                        // different pair of properties.
                        if (ThemeSetting.MembershipColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.MembershipColor.ForgroundColor))
                                Settings.MembershipTextColor = ThemeSetting.MembershipColor.ForgroundColor;
                            else
                                Settings.MembershipTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.MembershipColor.BackgroundColor))
                                Settings.MembershipBackGroundColor = ThemeSetting.MembershipColor.BackgroundColor;
                            else
                                Settings.MembershipBackGroundColor = null;
                        }
                        else
                        {
                            Settings.MembershipTextColor = null;
                            Settings.MembershipBackGroundColor = null;
                        }

                        // EventColor is singular, but it feeds the plural EventsTextColor and
                        // EventsBackGroundColor.
                        if (ThemeSetting.EventColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.EventColor.ForgroundColor))
                                Settings.EventsTextColor = ThemeSetting.EventColor.ForgroundColor;
                            else
                                Settings.EventsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.EventColor.BackgroundColor))
                                Settings.EventsBackGroundColor = ThemeSetting.EventColor.BackgroundColor;
                            else
                                Settings.EventsBackGroundColor = null;
                        }
                        else
                        {
                            Settings.EventsTextColor = null;
                            Settings.EventsBackGroundColor = null;
                        }

                        // The Rewards section follows the same present/absent handling as the
                        // other sections.
                        if (ThemeSetting.RewardsColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.RewardsColor.ForgroundColor))
                                Settings.RewardsTextColor = ThemeSetting.RewardsColor.ForgroundColor;
                            else
                                Settings.RewardsTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.RewardsColor.BackgroundColor))
                                Settings.RewardsBackGroundColor = ThemeSetting.RewardsColor.BackgroundColor;
                            else
                                Settings.RewardsBackGroundColor = null;
                        }
                        else
                        {
                            Settings.RewardsTextColor = null;
                            Settings.RewardsBackGroundColor = null;
                        }

                        // OpenActiveDetailButtonColor fills the OpenActiveDetailButton pair, using
                        // the same rule that empty text is stored as null.
                        if (ThemeSetting.OpenActiveDetailButtonColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.OpenActiveDetailButtonColor.ForgroundColor))
                                Settings.OpenActiveDetailButtonTextColor = ThemeSetting.OpenActiveDetailButtonColor.ForgroundColor;
                            else
                                Settings.OpenActiveDetailButtonTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.OpenActiveDetailButtonColor.BackgroundColor))
                                Settings.OpenActiveDetailButtonBackGroundColor = ThemeSetting.OpenActiveDetailButtonColor.BackgroundColor;
                            else
                                Settings.OpenActiveDetailButtonBackGroundColor = null;
                        }
                        else
                        {
                            Settings.OpenActiveDetailButtonTextColor = null;
                            Settings.OpenActiveDetailButtonBackGroundColor = null;
                        }

                        // In the Merchant section, the absent-section reset below puts both
                        // assignments on one line; it still clears both properties.
                        if (ThemeSetting.MerchantColor != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.MerchantColor.ForgroundColor))
                                Settings.MerchantTextColor = ThemeSetting.MerchantColor.ForgroundColor;
                            else
                                Settings.MerchantTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.MerchantColor.BackgroundColor))
                                Settings.MerchantBackGroundColor = ThemeSetting.MerchantColor.BackgroundColor;
                            else
                                Settings.MerchantBackGroundColor = null;
                        }
                        else
                        {
                            Settings.MerchantTextColor = null; Settings.MerchantBackGroundColor = null;
                        }

                        // From here the sections carry image URLs instead of color pairs. Only the
                        // Url string is copied, and empty text again becomes null.
                        if (ThemeSetting.AvtarImage != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.AvtarImage.Url))
                                Settings.AvtarImage = ThemeSetting.AvtarImage.Url;
                            else
                                Settings.AvtarImage = null;
                        }
                        else
                        {
                            Settings.AvtarImage = null;
                        }

                        // CoverImage, not BannerImage, is the source for Settings.BannerImage.
                        // Here a null CoverImage is handled explicitly, whereas the comparison
                        // earlier relied on the catch for that case.
                        if (ThemeSetting.CoverImage != null)
                        {
                            if (!string.IsNullOrEmpty(ThemeSetting.CoverImage.Url))
                                Settings.BannerImage = ThemeSetting.CoverImage.Url;
                            else
                                Settings.BannerImage = null;
                        }
                        else
                        {
                            Settings.BannerImage = null;
                        }

                        // The ProgressPath section is the last one the non-null branch handles.
                        if (ThemeSetting.ProgressPathColor != null)
                        {
                            // The progress path text color stores null when ForgroundColor is null
                            // or empty, and the given text otherwise.
                            if (!string.IsNullOrEmpty(ThemeSetting.ProgressPathColor.ForgroundColor))
                                Settings.ProgressPathTextColor = ThemeSetting.ProgressPathColor.ForgroundColor;
                            else
                                Settings.ProgressPathTextColor = null;

                            if (!string.IsNullOrEmpty(ThemeSetting.ProgressPathColor.BackgroundColor))
                                Settings.ProgressPathBackGroundColor = ThemeSetting.ProgressPathColor.BackgroundColor;
                            else
                                Settings.ProgressPathBackGroundColor = ThemeSetting.ProgressPathColor.BackgroundColor;
                        }
                        else
                        {
                            Settings.ProgressPathTextColor = null;
                            Settings.ProgressPathBackGroundColor = null;
                        }
                    }
                    else
                    {
                        // Clears exactly the set of properties the non-null branch writes, listed
                        // in a different order. A new section added above needs its reset added
                        // here too; otherwise passing null would leave that section's values from
                        // an earlier call in place.
                        Settings.BannerTextColor = null;
                        Settings.BannerBackGroundColor = null;
                        Settings.TournamentsTextColor = null;
                        Settings.TournamentsBackGroundColor = null;
                        Settings.LeaguesTextColor = null;
                        Settings.LeaguesBackGroundColor = null;
                        Settings.LaddersTextColor = null;
                        Settings.LaddersBackGroundColor = null;
                        Settings.TeamManagersTextColor = null;
                        Settings.TeamManagersBackGroundColor = null;
                        Settings.GroupPlayManagersTextColor = null;
                        Settings.GroupPlayManagersBackGroundColor = null;
                        Settings.ArrangementsTextColor = null;
                        Settings.ArrangementsBackGroundColor = null;
                        Settings.PlaybookingsTextColor = null;
                        Settings.PlaybookingsBackGroundColor = null;
                        Settings.TeamLeaguesTextColor = null;
                        Settings.TeamLeaguesBackGroundColor = null;
                        Settings.SharedActiviesTextColor = null;
                        Settings.SharedActiviesBackGroundColor = null;
                        Settings.DiaryTextColor = null;
                        Settings.DiaryBackGroundColor = null;
                        Settings.NewsTextColor = null;
                        Settings.NewsBackGroundColor = null;
                        Settings.AdminButtonTextColor = null;
                        Settings.AdminBackGroundButtonColor = null;
                        Settings.MobileAdminBackGroundButtonColor = null;
                        Settings.MemberTextColor = null;
                        Settings.MemberBackGroundColor = null;
                        Settings.GroupTextColor = null;
                        Settings.GroupBackGroundColor = null;
                        Settings.TeamTextColor = null;
                        Settings.TeamBackGroundColor = null;
                        Settings.MerchantTextColor = null;
                        Settings.MerchantBackGroundColor = null;
                        Settings.PaymentTextColor = null;
                        Settings.PaymentBackGroundColor = null;
                        Settings.VolenteerTextColor = null;
                        Settings.VolenteerBackGroundColor = null;
                        Settings.EventsTextColor = null;
                        Settings.EventsBackGroundColor = null;
                        Settings.RewardsTextColor = null;
                        Settings.RewardsBackGroundColor = null;
                        Settings.MembershipTextColor = null;
                        Settings.MembershipBackGroundColor = null;
                        Settings.CourseTextColor = null;
                        Settings.CourseBackGroundColor = null;
                        Settings.ArrivalRegisterTextColor = null;
                        Settings.ArrivalRegisterBackGroundColor = null;
                        Settings.PointsTableTextColor = null;
                        Settings.PointsTableBackGroundColor = null;
                        Settings.LeaderboardTextColor = null;
                        Settings.LeaderboardBackGroundColor = null;
                        Settings.OpenActiveDetailButtonTextColor = null;
                        Settings.OpenActiveDetailButtonBackGroundColor = null;

                        // The image URLs and progress path colors are cleared with the rest, so a
                        // null configuration also removes the avatar and banner image URLs.
                        Settings.AvtarImage = null;
                        Settings.BannerImage = null;
                        Settings.ProgressPathBackGroundColor = null;
                        Settings.ProgressPathTextColor = null;
                    }

                // Runs after both branches, so it sees the AdminBackGroundButtonColor just
                // written, or null when the configuration or its AdminButtonColor was missing.
                // That value is passed to GetColorFromString together with CustomGreenColorHex as
                // the second argument.
                CustomColors.CustomAdminButtonBGColorHex = CustomColors.GetColorFromString(Settings.AdminBackGroundButtonColor, CustomColors.CustomGreenColorHex);
                // The text color goes through GetTextColorFromString with Xamarin.Forms
                // Color.White as the second argument, a Color value rather than the hex member
                // used for the backgrounds.
                CustomColors.CustomAdminButtonTextColorHex = CustomColors.GetTextColorFromString(Settings.AdminButtonTextColor, Color.White);
                // Reads the setting written only from MobileAdminButtonColor.BackgroundColor and
                // passes the same green second argument as the admin background above.
                CustomColors.CustomMobileAdminButtonBGColorHex = CustomColors.GetColorFromString(Settings.MobileAdminBackGroundButtonColor, CustomColors.CustomGreenColorHex);
            }
            catch (Exception ex)
            {

            }


        }

    }



}
