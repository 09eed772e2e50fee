/*
 * Shows a results-entry panel for a challenge and switches CallToActionContainer between the
 * "Open", "Closed" and "CallToActionOpen" visual states based on IsOpen and IsCompact. The
 * constructor subscribes to MessagingCenter messages that replace the embedded video, copy the
 * custom time entry into the view model's TimeValue or reset it, and fill the horizontal event
 * list with an added overall item, scrolling to the latest past event. A further message
 * highlights the event whose Date matches the view model's SelectedDateTime. Dismissing unfocuses
 * the numeric entry and closes the panel, and it also closes when its own view model reports a
 * created result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using FFImageLoading.Transformations;
using RenraRix.Api.Models.Challenges;
using RenraRix.ViewModels.Challenges;
using Plugin.DeviceInfo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeEnterResultsView : ContentView
    {
        /// <summary>
        /// Set on iOS when the numeric entry or the time picker gains focus, so the next tap on the
        /// dismiss target only drops focus instead of closing the panel; that tap clears it.
        /// </summary>
        bool _hasPendingEntryDismissal;
        /// <summary>
        /// Built in the constructor and hosted in SynorexTimeSpanPicker; the "GetTimePickerValue"
        /// and "ResetTimePickerValue" messages read it and reset it.
        /// </summary>
        CustomTimeEntry TimeEntryFeild;
        
         public ChallengeEnterResultsView(bool IsFromTimeControl)
        {

        }
        /// <summary>
        /// Null when the binding context is of another type, which is why the handlers check it
        /// before use.
        /// </summary>
        ChallengeEnterResultsViewViewModel ViewModel =>
            BindingContext as ChallengeEnterResultsViewViewModel;
        
        public ChallengeEnterResultsView()
        {
            InitializeComponent();
            // Each item template comes from EventTemplateLoader, which receives this view as its
            // parent value.
            collectionView.ItemTemplate = new DataTemplate(new EventTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate);

            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated", OnChallengeResultCreated);
            // Applies the starting state from the current IsOpen and IsCompact values.
            UpdateVisualState();
            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsView, string>(this, "VideoUrlKey", (sender, arg) =>
            {
                // Any previous video is removed first, so sending a null URL just empties the
                // area.
                videoView.Children.Clear();
                if (arg != null)
                {
                    NewsVideoView video = new NewsVideoView(arg);
                    videoView.Children.Add(video);
                }

            });

            TimeEntryFeild = new CustomTimeEntry(false);
            SynorexTimeSpanPicker.Children.Add(TimeEntryFeild);

            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsView>(this, "GetTimePickerValue", (sender) =>
            {
                TimeSpan selectedTime = TimeEntryFeild.GetTimeInTimeSpan();
                // The entered time reaches the view model only when it is positive, so a zero
                // reading leaves TimeValue unchanged.
                if (selectedTime > TimeSpan.Zero)
                {
                    (this.BindingContext as ChallengeEnterResultsViewViewModel).TimeValue = selectedTime;
                }


            });

            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsView>(this, "ResetTimePickerValue", (sender) =>
            {
                TimeEntryFeild.ResetTime();

            });

            // Removing an earlier subscription first keeps one handler for this view and message.
            MessagingCenter.Instance.Unsubscribe<ChallengeEnterResultEventViewModelObject>(this, "ChallengeEventsData");
            MessagingCenter.Instance.Subscribe<ChallengeEnterResultEventViewModelObject>(this, "ChallengeEventsData", (arg) =>
            {
                try
                {
                    if (arg != null)
                    {
                        // The list is rebuilt only when the payload has a filter type or the date
                        // strip is at its left edge; otherwise the current items and scroll
                        // position stay as they are.
                        if (arg.FilterType.IsNotNull() || svDates.ScrollX == 0)
                        {
                            // The last past event is the anchor, and its index becomes the insert
                            // point and the scroll target.
                            var data = arg.Data.LastOrDefault(x => x.IsPastEventStk);
                            var selectedPosition = 0;
                            if (data.IsNotNull())
                            {
                                selectedPosition = arg.Data.IndexOf(data);

                                // An overall item is added only if none exists yet, so repeated
                                // messages for the same collection don't add duplicates.
                                if (!(arg.Data.FirstOrDefault(x => x.IsOverall)?.IsOverall ?? false))
                                {
                                    ChallengeEnterResultEventViewModel overallData = new ChallengeEnterResultEventViewModel(new ChallengeEventsModel { IsOverall = true, EventMonth = data.EventMonth })
                                    {
                                        FrameBGColor = CustomColors.IXVODEXLightGrayV23
                                    };
                                    // The overall item goes right after the anchor and takes the
                                    // anchor's month.
                                    arg.Data.Insert(selectedPosition + 1, overallData);
                                }
                                // The offset is 166 per item before the anchor plus 55. For
                                // example, an anchor at index 3 scrolls to 3*166+55 = 553. The
                                // call is not awaited.
                                svDates.ScrollToAsync((selectedPosition * 166) + 55, 0, false);
                            }
                            else if (!(arg.Data.FirstOrDefault(x => x.IsOverall)?.IsOverall ?? false))
                            {
                                // With no past event, the overall item goes first, takes the first
                                // event's month (null if the list is empty), and no scrolling
                                // happens.
                                ChallengeEnterResultEventViewModel overallData = new ChallengeEnterResultEventViewModel(new ChallengeEventsModel 
                                { IsOverall = true, EventMonth = arg.Data.FirstOrDefault()?.EventMonth })
                                {
                                    FrameBGColor = CustomColors.IXVODEXLightGrayV23
                                };
                                arg.Data.Insert(0, overallData);
                            }
                            // Assigning the source hands the possibly extended collection to the
                            // list.
                            collectionView.ItemsSource = arg.Data;
                        }
                    }
                }
                catch(Exception)
                {
                }
            
            });

            MessagingCenter.Unsubscribe<ChallengeEnterResultsViewViewModel>(this, "UpdateSelectedValue");

            MessagingCenter.Subscribe<ChallengeEnterResultsViewViewModel>(this, "UpdateSelectedValue", (s) =>
            {
                try
                {
                    // Acts only when the current source is an ObservableCollection of event view
                    // models, as set by the events message.
                    if (collectionView.ItemsSource is ObservableCollection<ChallengeEnterResultEventViewModel> data)
                    {
                        if (ViewModel.IsNotNull() && ViewModel.SelectedDateTime.IsNotNull())
                        {
                            // All is used as a loop over every item: the lambda returns true so
                            // none is skipped, the item whose Date equals SelectedDateTime gets
                            // the highlight colour, and all others turn white.
                            data.All(arg =>
                            {
                                arg.FrameBGColor = (arg.Date == ViewModel.SelectedDateTime) ? CustomColors.IXVODEXLightGrayV23
                                : Color.White;

                                return true;
                            });
                            collectionView.ItemsSource = data;
                            // Clearing the selection makes each highlight one-shot, so a later
                            // message without a new SelectedDateTime fails the check above and
                            // changes nothing.
                            ViewModel.SelectedDateTime = null;
                        }
                    }
                }
                catch (Exception)
                {
                }

            });

        }

        /// <summary>
        /// When the panel is closed, true picks the "Closed" state and false picks
        /// "CallToActionOpen".
        /// </summary>
        public bool IsCompact
        {
            get { return (bool)GetValue(IsCompactProperty); }
            set { SetValue(IsCompactProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// The entry is unfocused before closing so the keyboard goes away, and then the state is
        /// applied.
        /// </summary>
        public void Dismiss()
        {
            NumericResultEntry.Unfocus();
            IsOpen = false;
            UpdateVisualState();
        }

        /// <summary>
        /// Unlike Dismiss, this only sets the property and does not call UpdateVisualState itself.
        /// </summary>
        public void Show()
        {
            IsOpen = true;
        }

        /// <summary>
        /// On iOS with an entry focused, the first tap only removes focus and clears the flag, and
        /// a second tap dismisses. Elsewhere, or with no pending focus, the first tap dismisses.
        /// </summary>
        void EnterResultsDismissTouchTarget_Tapped(object sender, EventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && _hasPendingEntryDismissal)
            {
                _hasPendingEntryDismissal = false;
                NumericResultEntry.Unfocus();

            }
            else
            {
                Dismiss();
            }
        }

        void UpdateVisualState()
        {
            if (IsOpen)
            {
                VisualStateManager.GoToState(CallToActionContainer, "Open");
            }
            else
            {
                if(IsCompact)
                {
                    // Before switching to "Closed", compact mode on iOS also announces
                    // "ChallengeResultClosed".
                    if (Device.RuntimePlatform == "iOS")
                        MessagingCenter.Instance.Send(this, "ChallengeResultClosed");

                    VisualStateManager.GoToState(CallToActionContainer, "Closed");
                }
                else
                {
                    VisualStateManager.GoToState(CallToActionContainer, "CallToActionOpen");
                }
            }
        }

        void OnChallengeResultCreated(ChallengeEnterResultsViewViewModel sender)
        {
            // Messages from other view model instances are ignored, so only the view bound to the
            // sender closes.
            if (sender != BindingContext)
            {
                return;
            }

            Dismiss();
        }

        void NumericResultEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Each static change callback ignores any object that isn't this view and otherwise
        /// re-applies the visual state.
        /// </summary>
        static void OnIsOpenChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            if (bindableObject is ChallengeEnterResultsView view)
            {
                view.UpdateVisualState();
            }
        }

        static void OnIsCompactChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            if (bindableObject is ChallengeEnterResultsView view)
            {
                view.UpdateVisualState();
            }
        }

        static void OnDisplayModeChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            if (bindableObject is ChallengeEnterResultsView view)
            {
                view.UpdateVisualState();
            }
        }

        async void JoinEnterResultsButton_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only text shows a warning and stops; otherwise the entry's
            // background is reset to the default.
            if (string.IsNullOrWhiteSpace(NumericResultEntry.Text))
            {
                await Shell.Current.DisplayAlert("Warning", "Complete Score form before submitting Score. Missing Information Shown below.", "Ok");
                return;
            }

            NumericResultEntry.BackgroundColor = Color.Default;
        }

        void NumericResultEntry_Focused(object sender, FocusEventArgs e)
        {
            // Arms the one-tap focus drop handled in EnterResultsDismissTouchTarget_Tapped; iOS
            // only.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                _hasPendingEntryDismissal = true;
            }
        }

        void TimeValuePicker_Focused(object sender, FocusEventArgs e)
        {
            // Same as the numeric entry: on iOS a focused time picker makes the next dismiss tap
            // only remove focus.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                _hasPendingEntryDismissal = true;
            }
        }

        void collectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            
        }
    }
}
