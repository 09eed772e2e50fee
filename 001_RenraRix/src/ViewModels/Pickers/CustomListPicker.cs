/*
 * Builds a tap-to-open dropdown control: a frame holding a grid with a text label and an arrow
 * image. Tapping the control asks the current page to show a CustomListPickerView popup. When the
 * popup reports a pick, the control writes the item's Title into the label and stores the item in
 * the two-way SelectedItem property. It then closes the popup through the page, raises
 * ItemSelected and runs the bound Command. Assigning ListItemSource, by binding or directly, goes
 * through ItemSource, which loads the list into the popup and resets the selection and label; the
 * small classes at the end are the row types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using RenraRix.Helpers;
using RenraRix.Views;

namespace RenraRix.ViewModels.Pickers
{
    public class CustomListPicker : ContentView
    {
        /// <summary>
        /// Raised with the chosen item after the label, SelectedItem and ShowPicker have been
        /// updated and the page has been asked to close the popup.
        /// </summary>
        public EventHandler<ListData> ItemSelected;
        /// <summary>
        /// Raised with true each time the popup reports it has closed, after ShowPicker has been
        /// toggled.
        /// </summary>
        public EventHandler<bool> PickerClosed;
        /// <summary>
        /// Passes on the text reported by the popup's search box without changing it.
        /// </summary>
        public EventHandler<string> ItemSearched;
        public MyLabel PickerLabel;
        /// <summary>
        /// Selects the page lookup used to show and close the popup. When true, the page is cast
        /// straight to ICustomContentPage. When false, that interface is tried first, with
        /// CustomContentPage casts as the fallback.
        /// </summary>
        public bool IsFromVC;

        /// <summary>
        /// When true, the label shows an empty string instead of Title whenever no item with a
        /// usable title is on display.
        /// </summary>
        private bool showTitleBlank = false;
        public MyImage drpImg;
        public Frame Innerfrm;
        public Grid InnerCell;
        public StackLayout MainSL;
        /// <summary>
        /// The popup content is created once in the constructor and handed to the page's ShowPopup
        /// on every tap, so its list and selection state carry over between openings.
        /// </summary>
        public CustomListPickerView MyPicker;
        /// <summary>
        /// Two-way, so a bound view model receives the item picked in the popup. The changed
        /// callback leaves the label alone, so code that sets a value from outside should use
        /// SetItemValue to keep the text in step.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
       BindableProperty.Create(propertyName: "SelectedItem",
       returnType: typeof(ListData),
       declaringType: typeof(CustomListPicker),
       defaultValue: default(ListData),
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// This value is flipped on each pick and on each close report, never set to a fixed value,
        /// so it changes on every such event whether or not the popup is actually open.
        /// </summary>
        public static readonly BindableProperty ShowPickerProperty =
       BindableProperty.Create(propertyName: "ShowPicker",
       returnType: typeof(bool),
       declaringType: typeof(CustomDatePicker),
       defaultValue: null,
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Bound under the name ListItemSource. Every new value runs OnItemSourceChanged, which
        /// reloads the popup and clears the selection.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty =
      BindableProperty.Create(propertyName: "ListItemSource",
       returnType: typeof(List<ListData>),
       declaringType: typeof(CustomListPicker),
       defaultValue: null,
       defaultBindingMode: BindingMode.TwoWay,
       propertyChanged: OnItemSourceChanged);


        /// <summary>
        /// Runs after ItemSelected on each pick, and only when CanExecute allows it.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
    BindableProperty.Create(propertyName: "Command",
        returnType: typeof(ICommand),
        declaringType: typeof(CustomListPicker),
        defaultValue: default(ICommand),
     defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// When non-null, this value is passed to Command in place of the picked item.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(propertyName: "CommandParameter",
               returnType: typeof(object),
               declaringType: typeof(CustomListPicker),
               defaultValue: default(object),
               defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Called for both left and right swipes on the label, arrow or frame; the direction is
        /// carried in the event args.
        /// </summary>
        public System.EventHandler<SwipedEventArgs> OnSwipe { get; set; }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
  
        }

        public ListData SelectedItem
        {
            get { return (ListData)GetValue(SelectedItemProperty); }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        public bool ShowPicker
        {
            get { return (bool)GetValue(ShowPickerProperty); }
            set
            {
                SetValue(ShowPickerProperty, value);
            }
        }

        /// <summary>
        /// Handles bound and directly assigned lists the same way. It reads the property back
        /// rather than using newValue, and both hold the new list at this point.
        /// </summary>
        private static void OnItemSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                CustomListPicker myPicker = bindable as CustomListPicker;
                if (myPicker != null)
                {
                    myPicker.ItemSource(myPicker.ListItemSource);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reloading are passed to the shared helper, so a bad list does
                // not escape from the property setter.
                ExceptionHelper.CommanException(ex);
            }
        }

        public List<ListData> ListItemSource
        {
            get { return (List<ListData>)GetValue(ItemSourceProperty); }
            set
            {
                SetValue(ItemSourceProperty, value);
            }
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Holds the last list given to ItemSource; ClearSelection reloads the popup from it on
        /// Android.
        /// </summary>
        public List<ListData> Items { get; set; }

        /// <summary>
        /// Placeholder text shown in the label when nothing is selected, and also used as the popup
        /// heading.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Without _frmbgcolor, the frame uses the screen background. Without _textColor, the label
        /// is black before a pick and CustomLabelColor after one. height overrides the entry height
        /// set by isSetHeight, and arrowColor overrides the theme tint. autoColumnWidth sizes the
        /// label column to its text, and _IsfromVc picks the popup path and is passed on to the
        /// popup view.
        /// </summary>
        public CustomListPicker(string _title, Color? _frmbgcolor = null, Color? _textColor = null, bool isSetHeight = true, double? height = null, Color? arrowColor = null, bool displaySearch = false, bool autoColumnWidth = false, bool showTitleBlank = false, bool isFromSignup = false, bool _IsfromVc = false)
        {

            PickerLabel = new MyLabel
            {
                Style = CustomStyles.MyPickerLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            drpImg = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = (ImageSource)CustomImages.drpBlueArrowImageSource
            };

            Innerfrm = new Frame()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 7,
                HasShadow = false,
                Padding = 10,
                IsClippedToBounds = true
            };

            InnerCell = new Grid() { Style = CustomStyles.MyPickerDropdownLabelGridStyle };
            // The star column gives the label all the remaining width; the 10-unit column holds
            // the arrow.
            InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });



            MainSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            IsFromVC = _IsfromVc;

            // Created after IsFromVC is assigned, because the flag is passed into the view.
            MyPicker = new CustomListPickerView(IsFromVC);

            Title = _title;
            this.showTitleBlank = showTitleBlank;
            // With showTitleBlank, the label stays empty at start and the title appears only as
            // the popup heading.
            if (!showTitleBlank)
            {
                PickerLabel.Text = _title;
            }
            MyPicker.slSearch.IsVisible = displaySearch;
            MyPicker.TitleLable.Text = _title;

            if (!_frmbgcolor.HasValue)
            {
                Innerfrm.BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
            }
            else
            {
                Innerfrm.BackgroundColor = _frmbgcolor.Value;
            }

            if (_textColor.HasValue)
            {
                PickerLabel.TextColor = _textColor.Value;
            }
            else
            {
                PickerLabel.TextColor = Color.Black;
            }

            if (autoColumnWidth)
            {
                // The clear is needed; without it the two new columns would be added after the two
                // defaults, giving four.
                InnerCell.ColumnDefinitions.Clear();
                InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            }

            // A single recognizer instance is shared by the label, arrow and frame, so a tap
            // anywhere on the control opens the popup.
            var TapClick = new TapGestureRecognizer();
            TapClick.Tapped += (sender, e) =>
            {
                ForceFoucas();
            };

            var TapLeftRightSwipe = new SwipeGestureRecognizer
            {
                Direction = SwipeDirection.Left
            };
            var TapRightLeftSwipe = new SwipeGestureRecognizer
            {
                Direction = SwipeDirection.Right
            };

            // Both directions use one handler, so subscribers must read the direction from the
            // event args.
            TapLeftRightSwipe.Swiped += LeftRightSwipe_Swiped;
            TapRightLeftSwipe.Swiped += LeftRightSwipe_Swiped;

            PickerLabel.GestureRecognizers.Add(TapClick);
            drpImg.GestureRecognizers.Add(TapClick);
            Innerfrm.GestureRecognizers.Add(TapClick);

            PickerLabel.GestureRecognizers.Add(TapLeftRightSwipe);
            drpImg.GestureRecognizers.Add(TapLeftRightSwipe);
            Innerfrm.GestureRecognizers.Add(TapLeftRightSwipe);

            PickerLabel.GestureRecognizers.Add(TapRightLeftSwipe);
            drpImg.GestureRecognizers.Add(TapRightLeftSwipe);
            Innerfrm.GestureRecognizers.Add(TapRightLeftSwipe);

            if (isFromSignup)
            {
                // Pins the row to a compact 20-unit height.
                InnerCell.HeightRequest = 20;
                InnerCell.MinimumHeightRequest = 20;
            }

            InnerCell.Children.Add(PickerLabel, 0, 0);
            InnerCell.Children.Add(drpImg, 1, 0);

            Innerfrm.Content = InnerCell;
            MainSL.Children.Add(Innerfrm);




            if (isSetHeight)
            {
                MainSL.HeightRequest = CustomStyles.EntryHeight;
                MainSL.MinimumHeightRequest = CustomStyles.EntryHeight;
            }
            // Applied after the isSetHeight block, so an explicit height wins. For example,
            // isSetHeight true with height 50 leaves both requests at 50.
            if (height.IsNotNull())
            {
                MainSL.HeightRequest = height.Value;
                MainSL.MinimumHeightRequest = height.Value;
            }
            // Applied after the theme tint set when the image was created, so it replaces that
            // colour.
            if (arrowColor.IsNotNull())
            {
                drpImg.TintColor = arrowColor.Value;
            }

            // The label and SelectedItem are updated before the popup is closed and before
            // ItemSelected and Command run, so those handlers already see the new item.
            MyPicker.PickerItemSelected += (sender, e) => {
                try
                {

                    if (_textColor.HasValue)
                    {
                        PickerLabel.TextColor = _textColor.Value;
                    }
                    else
                    {
                        // After a pick, the default colour switches from black to
                        // CustomLabelColor, so chosen text looks different from the placeholder.
                        PickerLabel.TextColor = CustomColors.CustomLabelColor;
                    }

                    PickerLabel.Text = e.Title;
                    SelectedItem = e;
                    ShowPicker = !ShowPicker;

                    if (IsFromVC)
                    {
                        // This is an exact type test, so a subclass of NavigationPage takes the
                        // else branch and is cast as the page itself.
                        if(Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        {
                            ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        }
                        else
                        {
                            ((ICustomContentPage)Application.Current.MainPage).ClosePopup();
                        }
                    }
                    else
                    {
                        // Pages implementing ICustomContentPage are preferred, and the
                        // CustomContentPage casts are reached when MainPage is not a NavigationPage
                        // or CurrentPage does not implement it.
                        var currentPage = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
                        if (currentPage != null)
                        {
                            currentPage.ClosePopup();
                        }
                        else if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        {
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        }
                        else
                        {
                            ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                        }
                    }
                    // Exceptions thrown by subscribers or by Command end in the empty catch below
                    // and are not reported.
                    ItemSelected?.Invoke(this, e);

                    // With no CommandParameter, the picked item itself is the argument. With no
                    // Command, the null-conditional makes the test true, and Execute is skipped by
                    // the second null check.
                    object parameter = CommandParameter ?? e;
                    if (Command?.CanExecute(parameter) ?? true)
                    {
                        Command?.Execute(parameter);
                    }
                }
                catch (Exception)
                {
                }
            };

            MyPicker.PickerClosed += MyPicker_PickerClosed;
            MyPicker.ItemSearched += MyPicker_ItemSearched;

            Content = MainSL;
        }

        /// <summary>
        /// Opens the popup, but only when the control is enabled. Any Rg popup on the stack is
        /// popped without animation. The page is then asked to close its current popup and show
        /// MyPicker.
        /// </summary>
        public void ForceFoucas()
        {
            try
            {
                if (IsEnabled)
                {
                    try
                    {
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            // PopAsync is not awaited, so the page calls below begin before the
                            // pop has finished.
                            PopupNavigation.Instance.PopAsync(false);
                        }

                        if (IsFromVC)
                        {
                            if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                            {
                                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker);
                            }
                            else
                            {
                                ((ICustomContentPage)Application.Current.MainPage).ClosePopup();
                                ((ICustomContentPage)Application.Current.MainPage).ShowPopup(MyPicker);
                            }
                        }
                        else
                        {
                            // The same lookup order as the pick handler: an ICustomContentPage on
                            // top of the navigation stack is used first, then the
                            // CustomContentPage casts.
                            var currentPage = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
                            if (currentPage != null)
                            {
                                currentPage.ClosePopup();
                                currentPage.ShowPopup(MyPicker);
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
        /// Runs when the popup reports it has closed, and always passes true to subscribers no
        /// matter what the popup sent.
        /// </summary>
        private void MyPicker_PickerClosed(object sender, bool e)
        {
            try
            {
                ShowPicker = !ShowPicker;
                if (PickerClosed != null)
                {
                    PickerClosed(this, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Read only by SetItemValue. It lets an item with a null or empty Title write that value
        /// to the label instead of the placeholder.
        /// </summary>
        public bool AllowEmpty { get; set; }

        /// <summary>
        /// Sets the selection from code and picks the label text, but does not change the popup's
        /// own selection. For example, with Title "Country" and showTitleBlank false, an item whose
        /// Title is "" shows "Country", or "" when AllowEmpty is set. Null data shows the
        /// placeholder, or blank when showTitleBlank is set.
        /// </summary>
        public void SetItemValue(ListData data)
        {
            SelectedItem = data;

            if (data != null)
            {
                if (!string.IsNullOrEmpty(data.Title))
                {
                    PickerLabel.Text = data.Title;
                }
                else
                {
                    if (AllowEmpty)
                    {
                        PickerLabel.Text = data.Title;
                    }
                    else
                    {
                        if (showTitleBlank)
                        {
                            PickerLabel.Text = string.Empty;
                        }
                        else
                        {
                            PickerLabel.Text = Title;
                        }
                    }
                }
            }
            else
            {
                if (showTitleBlank)
                {
                    PickerLabel.Text = string.Empty;
                }
                else
                {
                    PickerLabel.Text = Title;
                }
            }
        }

        /// <summary>
        /// Restyles the control for a button look: black label text on a transparent label
        /// background over the screen-coloured grid.
        /// </summary>
        public void ChnageForButton()
        {
            PickerLabel.TextColor = Color.Black;
            PickerLabel.BackgroundColor = Color.Transparent;
            InnerCell.BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
        }

        /// <summary>
        /// SelectedItem is always cleared, even if the new list contains the item that was selected
        /// before.
        /// </summary>
        public void ItemSource(List<ListData> datalist)
        {
            Items = datalist;
            MyPicker.SetItemSource(datalist);
            SelectedItem = null;
            if (showTitleBlank)
            {
                PickerLabel.Text = string.Empty;
            }
            else
            {
                PickerLabel.Text = Title;
            }

        }

        /// <summary>
        /// The popup's selection is always cleared. The label changes only when a non-empty title
        /// is given, so with a null or empty title the old text stays, along with any SelectedItem
        /// value.
        /// </summary>
        public void ClearSelection(string title = null)
        {
            MyPicker.ClearSelection();

            if (title.IsNotNullOrEmpty())
            {
                // Passing the control's own Title while showTitleBlank is set gives a blank label,
                // which matches the start-up state.
                if (showTitleBlank && title == Title)
                {
                    PickerLabel.Text = string.Empty;
                }
                else
                {
                    PickerLabel.Text = title;
                }

                // On Android the popup is also reloaded from Items, and only on this branch with a
                // title.
                if (Device.RuntimePlatform == Device.Android)
                    MyPicker.SetItemSource(Items);

            }
        }

        /// <summary>
        /// Overwrites the label even while an item is selected and even when showTitleBlank is set.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
            PickerLabel.Text = title;
            MyPicker.TitleLable.Text = title;
        }

        void LeftRightSwipe_Swiped(object sender, SwipedEventArgs e)
        {
            if (OnSwipe != null)
                OnSwipe.Invoke(this, e);
        }

        private void MyPicker_ItemSearched(object sender, string e)
        {
            try
            {
                if (ItemSearched.IsNotNull())
                {
                    ItemSearched(this, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// An empty bgThemeColor keeps the current arrow tint, but both colours are still passed to
        /// the popup.
        /// </summary>
        public void ApplyTheme(string bgThemeColor, string textColor)
        {
            try
            {
                if (bgThemeColor.IsNotNullOrEmpty())
                {
                    drpImg.TintColor = Color.FromHex(bgThemeColor);
                }

                MyPicker.ApplyTheme(bgThemeColor, textColor);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }

    /// <summary>
    /// Row type for this picker: Title is shown in the label and popup. Value, Disable and Type are
    /// not read by this control.
    /// </summary>
    public class ListData
    {
        public string Title { get; set; }

        public string Value { get; set; }
        public bool Disable { get; set; }

        public CommonType Type { get; set; }
    }

    /// <summary>
    /// Row that also carries an image source; this control does not use it.
    /// </summary>
    public class ListDatawithSource
    {
        public string Title { get; set; }

        public string Value { get; set; }
        public Xamarin.Forms.ImageSource Source { get; set; }
    }
    /// <summary>
    /// Row that also carries a URL string; this control does not use it.
    /// </summary>
    public class ListDataWithURL
    {
        public string Title { get; set; }

        public string Value { get; set; }
        public string JoinupUrl { get; set; }
    }

    public partial class ListDataWithSelectedColor : INotifyPropertyChanged
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public Color Background { get; set; }

        /// <summary>
        /// Public backing store; writing it directly skips the recolouring and the notification.
        /// </summary>
        public bool _Selected { get; set; }
        /// <summary>
        /// Setting this recolours the row, gray when selected and black otherwise, then raises
        /// PropertyChanged for Selected only.
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                if (value)
                {
                    Background = Color.Gray;
                }
                else
                {
                    Background = Color.Black;
                }
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }
        /// <summary>
        /// Starts with an empty delegate so the setter above can invoke it without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
