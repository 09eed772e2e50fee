/*
 * These handlers respond to view-model callbacks for a results date strip. They shade event cells
 * whose date matches the selected date and swap the video preview. They also add one "overall"
 * entry to the event list and scroll the horizontal date strip to it. The list is shared through
 * collectionView.ItemsSource: ViewModel_ScrollEvents assigns it, and ViewModel_PreviousTeamClick
 * casts it back to an ObservableCollection. Exceptions in both list handlers are caught and
 * ignored.
 */
using Plugin.DeviceInfo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Api.Models;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Challenges;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeEnterResultsView : ContentView
    {
        /// <summary>
        /// Two-way bool, false by default; changes run OnIsOpenChanged.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(ChallengeEnterResultsView), false, BindingMode.TwoWay, propertyChanged: OnIsOpenChanged);
        /// <summary>
        /// Two-way bool, true by default; changes run OnIsCompactChanged.
        /// </summary>
        public static readonly BindableProperty IsCompactProperty = BindableProperty.Create(nameof(IsCompact), typeof(bool), typeof(ChallengeEnterResultsView), true, BindingMode.TwoWay, propertyChanged: OnIsCompactChanged);


        /// <summary>
        /// Shades the cell whose Date equals SelectedDateTime and whitens the rest, then returns
        /// true so a LINQ All over the items visits each one.
        /// </summary>
        private bool ViewModel_ScrollEventsData(ChallengeEnterResultEventViewModel arg)
        {
            arg.FrameBGColor = this.ViewModel.SelectedDateTime == arg.Date ? CustomColors.IXVODEXLightGrayV23 : Color.White;

            return true;
        }

        private void ViewModel_VideoPreview(ChallengeEnterResultsView sender, string arg)
        {
            // Clearing first keeps at most one preview, and a null URL leaves the area empty.
            videoView.Children.Clear();
            if (arg is not null)
            {
                var newsVideoView = new NewsVideoView(arg);
                videoView.Children.Add(newsVideoView);
            }
        }

        private void ViewModel_ScrollEvents(ChallengeEnterResultEventViewModelObject arg)
        {
            try
            {
                if (arg is not null)
                {
                    // The list is only rebuilt when a filter type is set or the strip is still at
                    // its left edge; otherwise nothing changes.
                    if (arg.FilterType.IsNotNull() || svDates.ScrollX == 0)
                    {
                        // The last past event anchors where the overall entry goes.
                        var item = arg.Data.LastOrDefault(x => x.IsPastEventStk);
                        int index = 0;
                        if (item.IsNotNull())
                        {
                            index = arg.Data.IndexOf(item);
                            // Checking for an existing overall entry keeps repeated callbacks from
                            // inserting duplicates.
                            bool isOverallAdded = arg.Data.FirstOrDefault(x => x.IsOverall)?.IsOverall ?? false;
                            if (!isOverallAdded)
                            {
                                ChallengeEnterResultEventViewModel addEvent = new(new ChallengeEventsModel
                                {
                                    IsOverall = true,
                                    EventMonth = item.EventMonth,
                                });
                                addEvent.FrameBGColor = CustomColors.IXVODEXLightGrayV23;
                                // The entry goes directly after the last past event.
                                arg.Data.Insert(index + 1, addEvent);
                            }
                            // The scroll offset is 166 per item plus 55, so index 2 gives 387; the
                            // call is not awaited.
                            svDates.ScrollToAsync((index * 166) + 55, 0, false);
                        }
                        else
                        {
                            // With no past events, the entry goes first and takes the first item's
                            // month (null on an empty list), and no scroll happens.
                            bool isOverallAdded = arg.Data.FirstOrDefault(x => x.IsOverall)?.IsOverall ?? false;
                            if (!isOverallAdded)
                            {
                                ChallengeEnterResultEventViewModel addEvent = new(new ChallengeEventsModel
                                {
                                    IsOverall = true,
                                    EventMonth = arg.Data.FirstOrDefault()?.EventMonth,
                                });
                                addEvent.FrameBGColor = CustomColors.IXVODEXLightGrayV23;
                                arg.Data.Insert(0, addEvent);
                            }
                        }
                        // This is assigned after any insertion, so the view shows the added entry.
                        this.collectionView.ItemsSource = arg.Data;
                    }
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void ViewModel_PreviousTeamClick(ChallengeEnterResultsViewViewModel s)
        {
            try
            {
                ObservableCollection<ChallengeEnterResultEventViewModel> list = this.collectionView.ItemsSource as ObservableCollection<ChallengeEnterResultEventViewModel>;

                if (this.ViewModel.IsNotNull() && this.ViewModel.SelectedDateTime.IsNotNull())

                {
                    // Each cell is recolored by the same rule as ViewModel_ScrollEventsData.
                    list.All(arg =>
                    {
                        arg.FrameBGColor = this.ViewModel.SelectedDateTime == arg.Date ? CustomColors.IXVODEXLightGrayV23 : Color.White;
                        return true;
                    });
                    this.collectionView.ItemsSource = list;
                    // The selection is cleared only after recoloring, which compares against its
                    // current value.
                    this.ViewModel.SelectedDateTime = null;
                }
            }
            catch (Exception ex)
            {


            }

        }
    }
}
