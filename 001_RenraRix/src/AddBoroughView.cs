/*
 * Lets the user tick one or more home boroughs from a list fetched from the onboarding service,
 * then hands the ticks back to whichever page listens. Every time the page appears, LoadData
 * fetches the list, clears every tick, gives each item the page's SelectBoroughCommand and
 * re-ticks the boroughs already stored on the selected participant. Tapping a row runs that
 * command, which flips the item's IsSelected; the row's text colour and image are bound to the
 * item. Done writes the ticked items onto the last participant in
 * App.OnBoardingDetails.ParticipantList, raises the static SelectedBoroughEvent and pops the page,
 * or shows an alert when nothing is ticked. Cancel pops without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Xamarin.Forms;
    public class AddBoroughView : CustomContentPage
    {
        #region Variable

        /// <summary>
        /// After construction this holds the same collection object as
        /// App.OnBoardingDetails.ParticipantList, so a change made to one of its participants is
        /// also seen through the app-wide list.
        /// </summary>
        private ObservableCollection<ParticipantModel> _participantList { get; set; } = null;
        public ObservableCollection<ParticipantModel> ParticipantList
        {
            get => _participantList;
            set
            {
                _participantList = value;
                OnPropertyChanged(nameof(ParticipantList));
            }
        }

        /// <summary>
        /// Stays null until LoadData gets a non-empty list. Each later successful load replaces it
        /// with a new collection. SelectBorough and the Done handler both read it.
        /// </summary>
        private ObservableCollection<BoroughMultiSelectList> _HomeBoroughList { get; set; } = null;
        public ObservableCollection<BoroughMultiSelectList> HomeBoroughList
        {
            get => _HomeBoroughList;
            set
            {
                _HomeBoroughList = value;
                OnPropertyChanged(nameof(HomeBoroughList));
            }
        }

        /// <summary>
        /// Captured once, in the constructor. LoadData reads it only to re-tick boroughs picked
        /// earlier.
        /// </summary>
        ParticipantModel _selectedParticipant { get; set; } = null;
        public ParticipantModel SelectedParticipant
        {
            get => _selectedParticipant;
            set
            {
                _selectedParticipant = value;
                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }


        #region controls Declaration

        LoadingView ProgressLoadingView;
        /// <summary>
        /// Static, so a listening page receives the ticked list no matter which AddBoroughView
        /// instance raises it. It is raised only from the Done handler.
        /// </summary>
        public static EventHandler<List<BoroughMultiSelectList>> SelectedBoroughEvent;
        StackLayout mainLayout, BoroughdetailStackLayout, InnerContentStackLayout, BoroughStack;
        Grid Header;
        MyLabel BoroughLabel;
        Frame BoroughListfrm;
        ListView BoroughList;
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Cancel, title and Done on top and the borough list below; the list loads when the page
        /// appears. Picks are stored on the participant being onboarded, the last one in
        /// App.OnBoardingDetails.ParticipantList.
        /// </summary>
        public AddBoroughView()
        {
            ProgressLoadingView = new LoadingView("Loading");
            ParticipantList = App.OnBoardingDetails.ParticipantList;
            // LastOrDefault returns null for an empty list, and LoadData checks for null before it
            // reads this value.
            SelectedParticipant = ParticipantList.LastOrDefault();

            var cancelLabel = new MyLabel { Text = "Cancel", VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Red, Style = CustomStyles.RALRINORRegularLabelStyle };
            var cancelCV = new ContentView { Content = cancelLabel, Padding = new Thickness(10, 5, 10, 5) };
            var cancelTGR = new TapGestureRecognizer();
            cancelTGR.Tapped += CancelTGR_Tapped;
            cancelCV.GestureRecognizers.Add(cancelTGR);

            var headerTextLabel = new MyLabel { Text = "Add boroughs", HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, Style = CustomStyles.RALRINORRegularLabelStyle };

            var doneLabel = new MyLabel { Text = "Done", HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = CustomColors.CustomDodgerBlueHex, Style = CustomStyles.RALRINORRegularLabelStyle };
            var doneCV = new ContentView { Content = doneLabel, Padding = new Thickness(10, 5, 10, 5) };
            var doneTGR = new TapGestureRecognizer();
            doneTGR.Tapped += DoneTGR_TappedAsync;
            doneCV.GestureRecognizers.Add(doneTGR);

            // The two star columns share the leftover width equally around the auto-sized title,
            // which keeps the title centred whatever the widths of Cancel and Done. Top padding is
            // 15 on Android and on notched devices, and 25 on other devices.
            Header = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Style = CustomStyles.HeaderBarGridStyle,
                BackgroundColor = Color.Transparent,
                Padding = Device.RuntimePlatform == Device.Android ? new Thickness(10, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 15, 10, 10) : new Thickness(10, 25, 10, 5),
                ColumnSpacing = 0
            };
            Header.Children.Add(cancelCV, 0, 0);
            Header.Children.Add(headerTextLabel, 1, 0);
            Header.Children.Add(doneCV, 2, 0);

            // The question is worded for a third party when a parent or guardian is adding the
            // participant.
            BoroughLabel = new MyLabel { Text = App.OnBoardingDetails.IsAddedByParentOrGuardian ? "What are their home boroughs?" : "What are your home boroughs?", Style = CustomStyles.RALRINORRegularLabelStyle, FontSize = CustomFonts.RALRINORFontSize16, TextColor = Color.Black };
            BoroughdetailStackLayout = new StackLayout { Spacing = 5, Children = { BoroughLabel } };

            // One row a borough: its name and the check image; a tap toggles it through the
            // row's SelectBoroughCommand.
            BoroughList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                ItemTemplate = new DataTemplate(() =>
                {
                    var nameLabel = new MyLabel { Style = CustomStyles.RALRINORRegularLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
                    // Each row reads its item's value, SelectedTextColor and SelectedImageName, so
                    // what the row shows comes from the item's own properties.
                    nameLabel.SetBinding(Label.TextProperty, nameof(BoroughMultiSelectList.value));
                    nameLabel.SetBinding(Label.TextColorProperty, nameof(BoroughMultiSelectList.SelectedTextColor));
                    var checkImage = new Image { HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center };
                    checkImage.SetBinding(Image.SourceProperty, nameof(BoroughMultiSelectList.SelectedImageName));
                    var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10), Children = { nameLabel, checkImage } };
                    var rowTGR = new TapGestureRecognizer();
                    rowTGR.SetBinding(TapGestureRecognizer.CommandProperty, nameof(BoroughMultiSelectList.SelectBoroughCommand));
                    // The "." binding passes the row's own item as the command parameter, and this
                    // is the model that SelectBorough receives.
                    rowTGR.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    row.GestureRecognizers.Add(rowTGR);
                    return new ViewCell { View = row };
                })
            };
            // The frame is hidden at first. LoadData gives it the list as content and shows it
            // only when the fetch returns at least one borough.
            BoroughListfrm = new Frame { Padding = 0, CornerRadius = 5, BorderColor = Color.FromHex("#BCBCBC"), BackgroundColor = Color.White, HasShadow = false, IsClippedToBounds = true, IsVisible = false };
            BoroughStack = new StackLayout { Spacing = 10, Children = { BoroughdetailStackLayout, BoroughListfrm } };

            InnerContentStackLayout = new StackLayout { Spacing = 10, Children = { BoroughStack } };
            mainLayout = new StackLayout { Spacing = 10, Padding = new Thickness(20, 20, 20, 0), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { InnerContentStackLayout } };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { Header, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
        }

        #endregion

        #region Private Methodes

        #region Get Borugh List
        /// <summary>
        /// Runs from OnAppearing, so coming back to this page fetches again and rebuilds every tick
        /// from the participant's stored SelectedBorough. Ticks that were never confirmed with Done
        /// are lost.
        /// </summary>
        private async void LoadData()
        {
            BoroughModel bolist = new BoroughModel();
            OnBoardingServices _OnBoardingServices = new OnBoardingServices();
            ShowPopup(ProgressLoadingView, true);

            List<BoroughMultiSelectList> _mskey = new List<BoroughMultiSelectList>();
            _mskey = await _OnBoardingServices.GetBoroughList("ralrinor");

            // The popup is closed before the result is checked, so it also closes when the list is
            // null or empty.
            ClosePopup();

            // On a null or empty result the frame is hidden and HomeBoroughList keeps its previous
            // value, which is null on the first load.
            if (_mskey != null && _mskey.Count > 0)
            {
                BoroughList.IsVisible = true;
                BoroughListfrm.IsVisible = true;
                HomeBoroughList = new ObservableCollection<BoroughMultiSelectList>(_mskey);
                // All is used here as a loop. The lambda always returns true, so All never stops
                // early and visits every item.
                HomeBoroughList.All(arg =>
                {
                    arg.IsSelected = false;
                    // The row template binds its tap to this property, so every item must carry
                    // the page's command before the list is shown.
                    arg.SelectBoroughCommand = SelectBoroughCommand;
                    return true;
                });
                // Boroughs are re-ticked only for a participant with a positive ParticipantId,
                // matched by key. For example, stored picks with keys A and C against a fetched
                // list of A, B and C leave A and C ticked and B unticked.
                if (SelectedParticipant != null && SelectedParticipant.ParticipantId > 0)
                {
                    foreach (var select in SelectedParticipant.SelectedBorough)
                    {
                        HomeBoroughList.All(arg =>
                        {
                            if (arg.key == select.key)
                            {
                                arg.IsSelected = true;
                            }
                            return true;
                        });
                    }
                }

                // ItemsSource is assigned only after every item has its IsSelected and command
                // set.
                BoroughList.ItemsSource = HomeBoroughList;
                BoroughListfrm.Content = BoroughList;
                ClosePopup();
            }
            else
            {
                BoroughListfrm.IsVisible = false;
            }
        }
        #endregion

        #region Select/Deselect Borough

        /// <summary>
        /// Each read of this property builds a new Command that wraps SelectBorough.
        /// </summary>
        public System.Windows.Input.ICommand SelectBoroughCommand => new Command<BoroughMultiSelectList>(SelectBorough);

        /// <summary>
        /// Flips IsSelected on every item whose key equals the tapped item's key, so items that
        /// share a key flip together. A null model is ignored, and any exception is swallowed.
        /// </summary>
        private void SelectBorough(BoroughMultiSelectList model)
        {
            try
            {
                if (model != null)
                {
                    HomeBoroughList.All(arg =>
                    {
                        if (arg.key == model.key)
                        {
                            if (arg.IsSelected)
                            {
                                arg.IsSelected = false;
                            }
                            else
                            {
                                arg.IsSelected = true;
                            }
                        }
                        return true;
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        private void DoneTGR_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Where never returns null, so the count is the real test of whether anything
                    // is ticked.
                    List<BoroughMultiSelectList> _boroughs = HomeBoroughList.Where(s => s.IsSelected == true).ToList();
                    if (_boroughs != null && _boroughs.Count > 0)
                    {
                        // This replaces, rather than merges with, the last participant's earlier
                        // picks. It is a new collection holding the ticked items.
                        ParticipantList.LastOrDefault().SelectedBorough = new ObservableCollection<BoroughMultiSelectList>(_boroughs);
                        // This makes a new collection around the same participant objects and
                        // stores it back on the app's onboarding details.
                        App.OnBoardingDetails.ParticipantList = new ObservableCollection<ParticipantModel>(ParticipantList);
                        // The event is raised before the pop, so listeners update their entries
                        // before their page appears again.
                        SelectedBoroughEvent(this, _boroughs);
                        Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        // When nothing is ticked, the page stays open and nothing is written.
                        DisplayAlert("Alert", "Please select atleast one borough", "OK");
                    }
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
            }
        }


        #endregion
        #region Override Method

        /// <summary>
        /// Runs each time the page is shown, including the first time, and starts the fetch without
        /// waiting for it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            this.LoadData();
        }
        #endregion

        #region controls Event
        /// <summary>
        /// Cancel leaves the participant untouched and raises no event.
        /// </summary>
        private void CancelTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }


        #endregion


    }
    }
