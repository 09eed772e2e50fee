/*
 * Toggles an activity's favourite state on the server from a toolbar tap. LoadData must run first:
 * it builds the request that every later tap reuses, and before it runs taps do nothing. isFav
 * holds the state the item believes it is in and changes only after a successful reply, so the
 * star icon and the next request stay in step.
 */
using System;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Toolbar star that adds the activity to the user's favourites or removes it. LoadData names
    /// the activity; each tap sends the change and, when it succeeds, flips the star.
    /// </summary>
    public class FavoriteToolBarItem : ToolbarItem
    {
        ManuallyFavoriteInput favoriteInput;
        bool isFav;

        public FavoriteToolBarItem(string title, FavoriteType favoriteType, string activityId)
        {
            Text = title;
            IconImageSource = "star.png";
            Clicked += OnClicked;
        }

        public void LoadData(int activityType, string activityId)
        {
            favoriteInput = new ManuallyFavoriteInput
            {
                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = activityId,
                UserName = Settings.UserName,
                ActivityType = (ActivityType)activityType
            };
        }

        async void OnClicked(object sender, EventArgs e)
        {
            if (favoriteInput == null)
            {
                return;
            }
            try
            {
                // IsRemove mirrors the current state: with isFav starting false, the first tap
                // asks to add, the next to remove, and so on.
                favoriteInput.IsRemove = isFav;
                var result = await UserServices.ManuallyFavorite(favoriteInput);
                if (result.IsNotNull() && result.Success)
                {
                    // A failed or null result skips this block, so the next tap repeats the same
                    // request.
                    isFav = !isFav;
                    IconImageSource = isFav ? "starfill.png" : "star.png";
                    MethodExtensions.FavouriteActivityChanged = true;
                }
            }
            catch (Exception ex)
            {
                // An exception from the call leaves isFav and the icon unchanged; catching here
                // matters because exceptions from an async void handler would otherwise escape to
                // the UI thread.
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
