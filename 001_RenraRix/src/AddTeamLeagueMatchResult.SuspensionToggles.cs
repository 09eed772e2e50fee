/*
 * Shows or hides the home and away suspension detail sections, and provides a venue-matching
 * predicate. Each section's open or closed state is stored only in its arrow image's Source: the
 * down arrow means collapsed. A tap swaps the arrow and sets the detail layout's visibility to
 * match. The remove icon appears only when a section is expanded, already has child rows and
 * CanEdit is true. Each team has two handlers. One acts on the tapped MyImage. The other acts on
 * the team's expand image, and only while that image is visible.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        /// <summary>
        /// Returns true when the item's Value equals the match's VenueId, so every list item that
        /// carries the current venue id passes.
        /// </summary>
        private bool IsSelectedVenue(SelectListItem i)
        {
            return i.Value == Model.Match.VenueId;
        }
        void HomeTeamSuspensionExpImg(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if this handler is attached to anything other
            // than a MyImage.
            MyImage myImage = (MyImage)sender;
            // The two sources are compared through their string forms, so a different ImageSource
            // instance with the same text still counts as the down arrow.
            if (myImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
            {
                myImage.Source = CustomImages.UpArrowImageSource;
                HomeTeamSuspensionDetailStackLayout.IsVisible = true;
                // For example, an expanded section with zero children keeps the remove icon hidden
                // even when CanEdit is true.
                HomeTeamSuspensionRemoveIcon.IsVisible = HomeTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
            }
            else
            {
                myImage.Source = CustomImages.DownArrowImageSource;
                HomeTeamSuspensionDetailStackLayout.IsVisible = false;
                // Collapsing always hides the remove icon, whatever CanEdit or the child count is.
                HomeTeamSuspensionRemoveIcon.IsVisible = false;
            }
        }
        /// <summary>
        /// This does the same toggle as the image handler, but it always uses HomeTeamExpandImage
        /// and ignores the sender.
        /// </summary>
        void HomeTeamSuspensionExpImgTGR(object sender, EventArgs e)
        {
            // While the expand image is hidden, a tap does nothing and the section's state stays
            // as it is.
            if (HomeTeamExpandImage.IsVisible)
            {
                if (HomeTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                {
                    HomeTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                    HomeTeamSuspensionDetailStackLayout.IsVisible = true;
                    HomeTeamSuspensionRemoveIcon.IsVisible = HomeTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                }
                else
                {
                    HomeTeamExpandImage.Source = CustomImages.DownArrowImageSource;
                    HomeTeamSuspensionDetailStackLayout.IsVisible = false;
                    HomeTeamSuspensionRemoveIcon.IsVisible = false;
                }
            }
        }
        /// <summary>
        /// This mirrors the home handler but uses the away team's detail layout and remove icon.
        /// </summary>
        void AwayTeamSuspensionExpImg(object sender, EventArgs e)
        {
            MyImage myImage = (MyImage)sender;
            if (myImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
            {
                myImage.Source = CustomImages.UpArrowImageSource;
                AwayTeamSuspensionDetailStackLayout.IsVisible = true;
                AwayTeamSuspensionRemoveIcon.IsVisible = AwayTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
            }
            else
            {
                myImage.Source = CustomImages.DownArrowImageSource;
                AwayTeamSuspensionDetailStackLayout.IsVisible = false;
                AwayTeamSuspensionRemoveIcon.IsVisible = false;
            }
        }
        /// <summary>
        /// This mirrors the home gesture handler and is gated on AwayTeamExpandImage being visible.
        /// </summary>
        void AwayTeamSuspensionExpImgTGR(object sender, EventArgs e)
        {
            if (AwayTeamExpandImage.IsVisible)
            {
                if (AwayTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                {
                    AwayTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                    AwayTeamSuspensionDetailStackLayout.IsVisible = true;
                    AwayTeamSuspensionRemoveIcon.IsVisible = AwayTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                }
                else
                {
                    AwayTeamExpandImage.Source = CustomImages.DownArrowImageSource;
                    AwayTeamSuspensionDetailStackLayout.IsVisible = false;
                    AwayTeamSuspensionRemoveIcon.IsVisible = false;
                }
            }
        }
    }
}
