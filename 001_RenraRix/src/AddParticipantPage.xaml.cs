/*
 * Collects the first and last names of onboarding participants, starting from the list saved in
 * App.OnBoardingDetails, and goes on to AboutYouPage once they are filled in. BindParticipants
 * splits the data into ParticipantList, the full list, and LastParticipantList, the single entry
 * being edited. The repeater built on the first OnAppearing shows LastParticipantList. The Done
 * tap checks that entry, appends it to ParticipantList unless its id equals ParticipantId, and
 * writes a copy back to App.OnBoardingDetails. Add and remove taps change ParticipantList,
 * renumber ids and rebind the repeater through RefreshParticipantList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class AddParticipantPage : CustomContentPage
    {
        #region - Variables -

        private StackLayout mainLayout;
        /// <summary>
        /// Three-column header with Cancel, title and Done; the star, auto and star widths keep the
        /// title centred whatever the side labels measure.
        /// </summary>
        private Grid Header;
        private StackLayout MainParticipantStackLayout;
        /// <summary>
        /// Created on the first OnAppearing, so it is null until the page has appeared once.
        /// </summary>
        private RepeaterView repeaterView;
        /// <summary>
        /// Id of the last participant already in ParticipantList. DoneParticipantTGR_Tapped
        /// compares it with the edited entry's id to tell a new entry from one already in the list.
        /// </summary>
        public int ParticipantId { get; set; }
        /// <summary>
        /// Full participant list, later copied back to App.OnBoardingDetails.ParticipantList on
        /// Done.
        /// </summary>
        private ObservableCollection<ParticipantModel> _participantList = null;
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
        /// Holds the single entry whose name fields are shown and checked. This may be a new model
        /// or the same object as the last item of ParticipantList.
        /// </summary>
        private ObservableCollection<ParticipantModel> _lastParticipantList = null;
        public ObservableCollection<ParticipantModel> LastParticipantList
        {
            get => _lastParticipantList;
            set
            {
                _lastParticipantList = value;
                OnPropertyChanged(nameof(LastParticipantList));
            }
        }
        /// <summary>
        /// True from the constructor until the first OnAppearing, so the repeater is built and
        /// added only once.
        /// </summary>
        private bool _IsLoaded = false;
        public bool IsLoaded
        {
            get => _IsLoaded;
            set
            {
                _IsLoaded = value;
                OnPropertyChanged(nameof(IsLoaded));
            }
        }
        /// <summary>
        /// Set per entry by the Done loop; with an empty LastParticipantList it keeps its earlier
        /// value.
        /// </summary>
        private bool _IsDataValidated = false;
        public bool IsDataValidated
        {
            get => _IsDataValidated;
            set
            {
                _IsDataValidated = value;
                OnPropertyChanged(nameof(IsDataValidated));
            }
        }

        #endregion
        #region - Constructor -
        /// <summary>
        /// Cancel, title and Done on top, the name entries of the participant being added (built on
        /// the first OnAppearing) and the row to add another.
        /// </summary>
        public AddParticipantPage()
        {
            // Must be set before the page appears so that OnAppearing builds the repeater.
            IsLoaded = true;
            BindParticipants();

            var cancelLabel = new MyLabel { Text = "Cancel", VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Red, Style = CustomStyles.RALRINORRegularLabelStyle };
            var cancelCV = new ContentView { Content = cancelLabel, Padding = new Thickness(10, 5, 10, 5) };
            var cancelParticipantTGR = new TapGestureRecognizer();
            cancelParticipantTGR.Tapped += CancelParticipantTGR_Tapped;
            cancelCV.GestureRecognizers.Add(cancelParticipantTGR);

            var headerTextLabel = new MyLabel { Text = "Add participant", HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, Style = CustomStyles.RALRINORRegularLabelStyle };

            var doneLabel = new MyLabel { Text = "Done", HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = CustomColors.CustomDodgerBlueHex, Style = CustomStyles.RALRINORRegularLabelStyle };
            var doneCV = new ContentView { Content = doneLabel, Padding = new Thickness(10, 5, 10, 5) };
            var doneParticipantTGR = new TapGestureRecognizer();
            doneParticipantTGR.Tapped += DoneParticipantTGR_Tapped;
            doneCV.GestureRecognizers.Add(doneParticipantTGR);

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

            MainParticipantStackLayout = new StackLayout { Spacing = 10 };

            var addImage = new Image { Source = CustomImages.CircleAddButtonImageSource, HeightRequest = CustomStyles.RALRINORAddImageSize, WidthRequest = CustomStyles.RALRINORAddImageSize };
            var lblAdd = new MyLabel { Text = "Add another participant", VerticalOptions = LayoutOptions.Center, Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 };
            var newParticipantLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Children = { addImage, lblAdd } };
            var newParticipantTGR = new TapGestureRecognizer();
            newParticipantTGR.Tapped += NewParticipantTGR_Tapped;
            newParticipantLayout.GestureRecognizers.Add(newParticipantTGR);

            mainLayout = new StackLayout { Spacing = 20, Padding = new Thickness(20, 20, 20, 20), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { MainParticipantStackLayout, newParticipantLayout } };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { Header, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
        }
        #endregion
        #region- Events -
        private void CancelParticipantTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Navigates back on Application.Current.MainPage's stack rather than this page's
                // Navigation.
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex) { }
        }
        private async void DoneParticipantTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var message = string.Empty;
                // Stops at the first entry missing a name, so the alert names only the first
                // problem found.
                foreach (var x in LastParticipantList)
                {
                    if (string.IsNullOrEmpty(x.FirstName) && string.IsNullOrEmpty(x.LastName))
                    {
                        IsDataValidated = false;
                        message = "Please enter first name and last name";
                        break;
                    }
                    else if (string.IsNullOrEmpty(x.FirstName))
                    {
                        IsDataValidated = false;
                        message = "Please enter first name";
                        break;
                    }
                    else if (string.IsNullOrEmpty(x.LastName))
                    {
                        IsDataValidated = false;
                        message = "Please enter last name";
                        break;
                    }
                    else
                        IsDataValidated = true;
                }

                if (IsDataValidated)
                {
                    // Trimming happens only after validation passed, so neither name is null here.
                    LastParticipantList.LastOrDefault().FirstName = LastParticipantList.LastOrDefault().FirstName.Trim();
                    LastParticipantList.LastOrDefault().LastName = LastParticipantList.LastOrDefault().LastName.Trim();

                    // Adds the entry only if its id differs from ParticipantId, so the entry is
                    // not added twice. Example: two saved participants, the last with a user id,
                    // give ParticipantId 2 and a new entry with id 3, which is added. When
                    // LastParticipantList holds the existing last participant, OnAppearing has set
                    // ParticipantId to that entry's own id, so it is not added. After a Done,
                    // returning to the page resets ParticipantId to the added entry's id, so a
                    // second Done adds nothing.
                    if (ParticipantId != LastParticipantList.LastOrDefault().ParticipantId)
                    {
                        ParticipantList.Add(LastParticipantList.LastOrDefault());
                    }
                    // Stores a new collection, so later edits to ParticipantList on this page do
                    // not change the saved list.
                    App.OnBoardingDetails.ParticipantList = new ObservableCollection<ParticipantModel>(ParticipantList);
                    await Application.Current.MainPage.Navigation.PushAsync(new AboutYouPage());
                    return;
                }
                // The message is empty only when no entry set it, for example when
                // LastParticipantList is empty.
                if (!string.IsNullOrEmpty(message))
                    await DisplayAlert("Alert", message, "OK");
                else
                    await DisplayAlert("Alert", "Please enter valid data", "OK");
            }
            catch (Exception ex) { }
        }
        private async void NewParticipantTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Checks only the last entry, so another participant can be started only once the
                // current one has both names.
                if (LastParticipantList != null && LastParticipantList.Count > 0)
                {
                    var y = LastParticipantList.LastOrDefault();
                    if (y != null)
                    {
                        if (string.IsNullOrEmpty(y.FirstName) && string.IsNullOrEmpty(y.LastName))
                        {
                            await DisplayAlert("Alert", "Please insert first name and last name", "OK");
                            return;
                        }
                        else if (string.IsNullOrEmpty(y.FirstName))
                        {
                            await DisplayAlert("Alert", "Please insert first name", "OK");
                            return;
                        }
                        else if (string.IsNullOrEmpty(y.LastName))
                        {
                            await DisplayAlert("Alert", "Please insert last name", "OK");
                            return;
                        }
                        else
                        {
                            // This local shadows the ParticipantId property and leaves the
                            // property unchanged. Example: three participants give the new one id
                            // 4.
                            int ParticipantId = ParticipantList.Count + 1;
                            ParticipantList.Add(new ParticipantModel { ParticipantId = ParticipantId, RemoveParticipantCommand = RemoveParticipantCommand });
                            // All is used only to visit every item; the lambda returns true so no
                            // item is skipped. After an add, each participant is marked as
                            // removable.
                            ParticipantList.All(arg =>
                            {
                                arg.IsRemove = true;
                                return true;
                            });
                            RefreshParticipantList();
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (ParticipantList != null && ParticipantList.Count > 0)
            {
                // Runs on every appearance, including returns from AboutYouPage, so ParticipantId
                // follows whatever was last appended to ParticipantList.
                var ParticipantId = ParticipantList.LastOrDefault().ParticipantId;
                this.ParticipantId = ParticipantId;
            }
            if (!IsLoaded)
                return;
            IsLoaded = false;
            // Reached only once, because IsLoaded was cleared just above; later appearances reuse
            // the same repeater.
            repeaterView = new RepeaterView();
            repeaterView.HorizontalOptions = LayoutOptions.FillAndExpand;
            repeaterView.VerticalOptions = LayoutOptions.FillAndExpand;
            repeaterView.ItemTemplate = new DataTemplate(typeof(ParticipantView));
            repeaterView.ItemsSource = LastParticipantList;
            repeaterView.Spacing = 10;
            MainParticipantStackLayout.Children.Add(repeaterView);
        }
        public void RefreshParticipantList()
        {
            // Clearing ItemsSource first makes the repeater rebuild its rows, since setting the
            // same collection again is not a change.
            repeaterView.ItemsSource = null;
            repeaterView.ItemsSource = LastParticipantList;
        }
        /// <summary>
        /// Each read of this property builds a new Command bound to RemoveParticipant.
        /// </summary>
        public ICommand RemoveParticipantCommand => new Command<ParticipantModel>(RemoveParticipant);
        private void RemoveParticipant(ParticipantModel model)
        {
            try
            {
                if (model != null)
                {
                    var array = new ObservableCollection<ParticipantModel>(ParticipantList);
                    // The last remaining participant cannot be removed, so ParticipantList never
                    // becomes empty through this path.
                    if (array.Count == 1)
                        return;
                    array.Remove(model);
                    ParticipantList = new ObservableCollection<ParticipantModel>(array);
                    var tempId = 1;
                    // Renumbers the remaining participants from 1 in list order. Example: ids 1,
                    // 2, 3 with 2 removed become 1, 2.
                    ParticipantList.All(arg =>
                    {
                        arg.ParticipantId = tempId++;
                        return true;
                    });
                    RefreshParticipantList();
                }
            }
            catch (Exception ex) { }
        }
        public void BindParticipants()
        {
            // Works on a copy, so changes made here do not reach App.OnBoardingDetails until Done
            // stores a new list.
            var list = new ObservableCollection<ParticipantModel>(App.OnBoardingDetails.ParticipantList);
            ParticipantList = new ObservableCollection<ParticipantModel>();
            LastParticipantList = new ObservableCollection<ParticipantModel>();

            if (list != null && list.Count > 0)
            {
                this.ParticipantList = new ObservableCollection<ParticipantModel>(list);
                var x = ParticipantList.LastOrDefault();
                var tempInit1 = ParticipantList.Count;
                // If the last saved participant has a user id, a fresh entry with id Count + 1 is
                // started, for example id 3 after two. Otherwise that same participant object is
                // edited in place.
                if (x != null && !string.IsNullOrEmpty(x.ParticipantUserId))
                {
                    var tempInit2 = tempInit1 + 1;
                    this.ParticipantId = tempInit1;
                    LastParticipantList.Add(new ParticipantModel() { ParticipantId = tempInit2 });
                }
                else
                    LastParticipantList.Add(x);
            }
            else
            {
                // With no saved participants, editing starts with participant 1.
                LastParticipantList.Add(new ParticipantModel() { ParticipantId = 1 });
            }
        }

        #endregion

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
    }
}
