/*
 * A tappable date field: a framed label shows the chosen date or a title, and a tap opens a
 * CustomDatePickerView as a popup on the current page. When the popup reports a date, the label
 * and SelectedDate update. In range mode the first pick is kept as StartDate and the popup stays
 * open; otherwise the pick becomes EndDate and SelectedItem, the popup is closed, and DateChanged
 * and DateRangeSelected fire. StartDate and EndDate are shared state: the tap handler clears them
 * in range mode, the date handler fills them, and GetDateRange formats them.
 */
using System;
using RenraRix.Helpers;
using RenraRix.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    public class CustomDatePicker : ContentView
    {
        public EventHandler<SwipedEventArgs> OnSwipe { get; set; }
        public DateTime SelectedDate { get; set; }
        public DateTime OldDate { get; set; }
        public EventHandler<DateTime> DateChanged;
        /// <summary>
        /// SelectedItem is assigned only on a final pick (a single date, or the end of a range), so
        /// a two-way binding never sees the start date of a range.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(DateTime?), typeof(CustomDatePicker), default(DateTime?), BindingMode.TwoWay, null, OnSelectedItemChanged);
        public DateTime? SelectedItem
        {
            get { return (DateTime?)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// ShowPicker is flipped rather than assigned on each pick and each PopupClosed, so bound
        /// code sees a change on every such event while the bool itself alternates.
        /// </summary>
        public static readonly BindableProperty ShowPickerProperty =
            BindableProperty.Create("ShowPicker", typeof(bool), typeof(CustomDatePicker), default(bool), BindingMode.TwoWay, null, OnSelectedItemChanged);

        public bool ShowPicker
        {
            get { return (bool)GetValue(ShowPickerProperty); }
            set { SetValue(ShowPickerProperty, value); }
        }
        string Title { get; set; }
        public EventHandler<string> DateRangeSelected;
        public EventHandler<bool> PopupClosed;
        /// <summary>
        /// Null means that end has not been picked yet; in range mode a null StartDate is what
        /// tells the date handler that the next pick is the start.
        /// </summary>
        DateTime? StartDate = null, EndDate = null;
        public MyLabel PickerLabel;
        public CustomDatePickerView MyPicker;
        string dateFormate, dateSeperator;
        public CustomFrameBorder DateFrame;
        bool allowDateRange = false;
        /// <summary>
        /// dateFormate and dateSeperator affect only the text built by GetDateRange; the label
        /// always uses the fixed "dd-MMM-yyyy" pattern.
        /// </summary>
        public CustomDatePicker(string _title, bool allowDateRange = false, string dateFormate = "dd/MM/yyyy", string dateSeperator = "-")
        {
            try
            {
                PickerLabel = new MyLabel
                {
                    Style = CustomStyles.MyPickerLabelStyleNew,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                MyPicker = new CustomDatePickerView();
                Title = _title;
                this.allowDateRange = allowDateRange;
                this.dateFormate = dateFormate;
                this.dateSeperator = dateSeperator;
                PickerLabel.Text = _title;
                MyPicker.TitleLable.Text = _title;

                // One recognizer instance is attached to the label, the frame and the stack, so a
                // tap anywhere on the field opens the picker.
                var TapGestureRecognizer = new TapGestureRecognizer();
                TapGestureRecognizer.Tapped += (sender, e) =>
                {
                    ForceFoucas();
                };

                // swipe gestures
                var LeftSwipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
                var RightSwipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
                LeftSwipeGesture.Swiped += LeftRightSwipe_Swiped;
                RightSwipeGesture.Swiped += LeftRightSwipe_Swiped;

                PickerLabel.GestureRecognizers.Add(TapGestureRecognizer);
                // Runs for every date the popup reports; in range mode it runs twice per range,
                // once for each end.
                MyPicker.DateChanged += (sender, e) =>
                {
                    try
                    {
                        PickerLabel.Text = e.ToString("dd-MMM-yyyy");
                        SelectedDate = e;
                        ShowPicker = !ShowPicker;
                        // The first pick of a range is stored as the start and the title prompts
                        // for the end; the popup is not closed in this branch, so the user picks
                        // again in the same popup.
                        if (allowDateRange && StartDate.IsNull())
                        {
                            StartDate = e;
                            DependencyService.Get<IToastNotification>().ShowMessage("Select end date");
                            MyPicker.TitleLable.Text = "Select end date";
                        }
                        else
                        {
                            // This is a plain single pick or the second pick of a range; the
                            // chained assignment sets EndDate and the bindable SelectedItem to the
                            // same date.
                            SelectedItem = EndDate = e;
                            // Uses the top page of the navigation stack if it implements
                            // ICustomContentPage; otherwise it casts MainPage, or its CurrentPage
                            // when MainPage is exactly a NavigationPage, to CustomContentPage.
                            var MyContentPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
                            var content = MyContentPage as ICustomContentPage;
                            if (content != null)
                            {
                                content.ClosePopup();
                            }
                            else if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                            {
                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            }
                            else
                            {
                                ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                            }

                            if (DateChanged.IsNotNull())
                            {
                                DateChanged?.Invoke(this, e);
                            }
                            // This also fires outside range mode, where StartDate is still null.
                            // GetDateRange then fills it with DateTime.Now, so the reported range
                            // runs from the current moment to the picked date.
                            if (DateRangeSelected != null)
                                DateRangeSelected?.Invoke(this, GetDateRange());
                        }

                    }
                    catch (Exception)
                    {
                    }

                };
                MyPicker.PopupClosed += MyPicker_PopupClosed;

                DateFrame = new CustomFrameBorder
                {
                    Padding = 3,
                    Radius = 7,
                    BackgroundColor = CustomColors.CustomMyEntryBackColor,
                    BorderWidth = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = CustomStyles.EntryHeight,
                    MinimumHeightRequest = CustomStyles.EntryHeight,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                DateFrame.Content = PickerLabel;
                DateFrame.GestureRecognizers.Add(TapGestureRecognizer);
                var stack = new StackLayout
                {
                    Spacing = 0,
                    Children = { DateFrame },
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                stack.GestureRecognizers.Add(TapGestureRecognizer);
                Content = stack;

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// A null argument stores default(DateTime), year 1, in both SelectedDate and OldDate, and
        /// the label falls back to the title.
        /// </summary>
        public void SetDate(DateTime? data)
        {
            SelectedDate = data ?? new DateTime();

            OldDate = data ?? new DateTime();
            if (data != null)
            {
                if (!string.IsNullOrEmpty(data.ToString()))
                {
                    // The default DateTime value shows as 01/01/0001, so an unset date shows the
                    // title instead of that date; the invariant culture keeps the slash separator.
                    if (data.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Equals("01/01/0001"))
                    {
                        PickerLabel.Text = Title;
                    }
                    else
                    {
                        // Same label pattern the date handler uses after a pick, so set and picked
                        // dates look alike.
                        PickerLabel.Text = data.Value.ToString("dd-MMM-yyyy");
                    }
                }
                else
                {
                    PickerLabel.Text = Title;
                }
            }
            else
            {
                PickerLabel.Text = Title;
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Re-raises the swipe with the picker control as sender, so subscribers to OnSwipe get
        /// this control rather than the recognizer.
        /// </summary>
        private void LeftRightSwipe_Swiped(object sender, SwipedEventArgs e)
        {
            OnSwipe?.Invoke(this, e);
        }

        /// <summary>
        /// Opens the picker popup, and does nothing while the control is disabled.
        /// </summary>
        public void ForceFoucas()
        {
            try
            {
                if (IsEnabled)
                {
                    try
                    {
                        // Any Rg popup already on the stack is popped without animation; the
                        // returned task is not awaited, so the pop may still be running when the
                        // picker is shown below.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            PopupNavigation.Instance.PopAsync(false);
                        }

                        // In range mode, each tap clears both ends, so every opening starts a
                        // fresh range with the first pick as its start.
                        if (allowDateRange)
                        {
                            StartDate = EndDate = null;
                            DependencyService.Get<IToastNotification>().ShowMessage("Select start date");
                            MyPicker.TitleLable.Text = "Select start date";
                        }
                        // Unlike the date handler, this looks only at the CurrentPage of a
                        // NavigationPage MainPage. Each branch closes the page's current popup
                        // before showing MyPicker.
                        var content = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
                        if (content != null)
                        {
                            content.ClosePopup();
                            content.ShowPopup(MyPicker);
                        }
                        else if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        {
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker);
                        }
                        else
                        {
                            ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                            ((CustomContentPage)Application.Current.MainPage).ShowPopup(MyPicker);
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always reports true to PopupClosed subscribers and also reports the range text, which
        /// GetDateRange fills with DateTime.Now for any end still unpicked.
        /// </summary>
        private void MyPicker_PopupClosed(object sender, bool e)
        {
            try
            {
                ShowPicker = !ShowPicker;
                if (PopupClosed != null)
                    PopupClosed.Invoke(this, true);
                if (DateRangeSelected != null)
                    DateRangeSelected.Invoke(this, GetDateRange());
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Only the popup view is themed; the frame and label keep the colors set in the
        /// constructor.
        /// </summary>
        public void ApplyTheme(string bgThemeColor, string textColor)
        {
            try
            {
                MyPicker.ApplyTheme(bgThemeColor, textColor);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Builds start, separator and end. Null ends are replaced by DateTime.Now and the
        /// replacement is stored, so later calls reuse that moment until a tap in range mode clears
        /// it.
        /// </summary>
        public string GetDateRange()
        {
            try
            {
                StartDate = StartDate ?? DateTime.Now;
                EndDate = EndDate ?? DateTime.Now;
                // The invariant culture keeps the format's separators as written; with the default
                // "dd/MM/yyyy" the slashes stay even under a culture that uses another date
                // separator.
                return $"{StartDate.Value.ToString(dateFormate, System.Globalization.CultureInfo.InvariantCulture)}{dateSeperator}{EndDate.Value.ToString(dateFormate, System.Globalization.CultureInfo.InvariantCulture)}";
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                // The fallback reports the current moment as both ends and does not change
                // StartDate or EndDate.
                return $"{DateTime.Now.ToString(dateFormate, System.Globalization.CultureInfo.InvariantCulture)}{dateSeperator}{DateTime.Now.ToString(dateFormate, System.Globalization.CultureInfo.InvariantCulture)}";
            }
        }
    }
}
