/*
 * Reacts to change messages for the challenge info view. It fills the date picker from dated list
 * items and selects a default, loads the map at an event's start coordinates, and sets the join
 * option from the logged-out flag. Each handler discards any exception it meets.
 */
using RenraRix.ViewModels.Challenges;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;
using RenraRix.ViewModels.Pickers;
using RenraRix.Api.Models.Challenges;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeInfoView : ContentView
    {
        private void OnChallengeInfoModelChange(ChallengeInfoView sender, List<Common.SelectListItemWithDate> arg)
        {
            try
            {
                // The picker is filled only while it has no items, so later date lists do not
                // replace the first one.
                if (arg.IsNotNullAndEmpty() && ChallengeDatePicker.Items.IsNullOrEmpty())
                {
                    arg.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                    // If several entries are selected, the first one wins; if none is,
                    // defaultValue keeps whatever an earlier call stored.
                    var item = arg.FirstOrDefault(x => x.Selected);
                    if (item.IsNotNull())
                    {
                        defaultValue = new ListData { Title = item.Text, Value = item.Value };
                    }
                    var items = new List<ListData>();
                    foreach(var dateItem in arg)
                    {
                        items.Add(new ListData { Title = dateItem.Text, Value = dateItem.Value });
                    }
                    ChallengeDatePicker.ItemSource(items);
                }

                // This runs even when the picker was already filled, so each message reapplies the
                // stored default.
                if (defaultValue.IsNotNull())
                {
                    ChallengeDatePicker.SetItemValue(defaultValue);
                }
            }
            catch (Exception) 
            { 
            
            }
        }

        private void OnEventChange(ChallengeInfoView sender, ChallengeEventInfoModel arg)
        {
            try
            {
                // The map loads only when both start coordinates are present.
                if (arg is not null
                    && arg.StartLatitude.IsNotNull()
                    && arg.StartLongitude.IsNotNull())
                {
                    LoadMap(arg.StartLatitude, arg.StartLongitude);
                }
            }
            catch (Exception)
            { 
            
            }
        }

        private void OnShowLoggedOutViewChange(ChallengeLeaderboardPageViewModel sender, bool arg)
        {
            try
            {
                if (ViewModel.IsNotNull())
                {
                    // A true flag sets ShowChallengeJoin to false, and a false flag sets it to
                    // true.
                    ViewModel.ShowChallengeJoin = !arg;
                }
            }
            catch (Exception)
            { 
            
            }
        }
    }
}
