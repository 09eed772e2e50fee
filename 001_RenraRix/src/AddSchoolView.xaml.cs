/*
 * Lets the user type or pick a school name and passes it back through the static
 * SelectedSchoolNameEvent. Names come from OnBoardingServices.GetLinkedDataValidList in two
 * places, with the same arguments. LoadSchoolData, started from the constructor, shows the
 * non-empty names in the FlowListView and makes its frame visible. OnAppearing fills
 * SchoolNamesList, which is the source that typing searches. As the entry text changes,
 * SchoolNamesList is filtered into the list, and tapping or selecting a row copies the name into
 * the entry and hides the list. Done sends the entry text and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenraRix.Common;
using RenraRix.Models;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{

    public class AddSchoolView : CustomContentPage
    {
        DataTemplate SchoolNamesListTemplate;
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        private ObservableCollection<String> _schoolNamesList { get; set; }
        /// <summary>
        /// Stays null until OnAppearing's fetch returns a non-null list. While it is null or empty,
        /// typing hides nothing and shows nothing new. The setter raises PropertyChanged whenever
        /// the collection is replaced.
        /// </summary>
        public ObservableCollection<String> SchoolNamesList
        {
            get { return _schoolNamesList; }
            set
            {
                _schoolNamesList = value;
                OnPropertyChanged("SchoolNamesList");
            }

        }
        #region Content Programmatically
        /// <summary>
        /// Static, so handlers outlive each page instance; the page is the sender and the entry
        /// text is the argument.
        /// </summary>
        public static event EventHandler<string> SelectedSchoolNameEvent;

        StackLayout mainLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 10,
            Padding = new Thickness(20, 20, 20, 0),
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Declared horizontal, but it only ever holds the question label.
        /// </summary>
        StackLayout SchooldetailStackLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            Padding = 0
        };
        StackLayout InnerContentStackLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 10,
            Padding = 0,
            Orientation = StackOrientation.Vertical
        };
        /// <summary>
        /// Same three-column header as the postcode page. The Android padding is used on Android
        /// and on notched devices, and 25 top with 5 bottom is used otherwise.
        /// </summary>
        Grid Header = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Auto)},
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)}
            },
            Style = CustomStyles.HeaderBarGridStyle,
            BackgroundColor = Color.Transparent,
            Padding = Device.RuntimePlatform == Device.Android?new Thickness(10, 15, 10, 10) :
            DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 15, 10, 10) : new Thickness(10, 25, 10, 5),
            ColumnSpacing = 0
        };
        MyLabel SchoolLabel = new MyLabel
        {
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = CustomStyles.RALRINORRegularLabelStyle,
            FontSize = CustomFonts.RALRINORFontSize16,
            TextColor = Color.Black
        };
        MyImage SchoolIcon = new MyImage
        {
            Source = CustomImages.RALRINORSchoolImageSource,
            HeightRequest = 20,
            Margin = new Thickness(10, 0, 0, 0),
            TintColor = Color.Gray
        };
        public MyEntry SchoolEntry = new MyEntry
        {
            Style = CustomStyles.MyEntryStyle,
            bgColor = Color.White,
            Keyboard = Keyboard.Text,
            FontSize = CustomFonts.RALRINORFontSize14,
            Placeholder = "Enter your school name"
        };
        Frame Schoolfrm = new Frame
        {
            Padding = 2,
            CornerRadius = 5,
            BorderColor = Color.FromHex("#BCBCBC"),
            BackgroundColor = Color.White,
            HasShadow = false,
            IsClippedToBounds = true
        };
        StackLayout SchoolStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 2,
            Padding = 0,
            Orientation = StackOrientation.Horizontal
        };

        /// <summary>
        /// Created in the constructor once the item template exists; it becomes SchoolListfrm's
        /// content only after LoadSchoolData receives a non-null list.
        /// </summary>
        DLToolkit.Forms.Controls.FlowListView SchoolList;
        /// <summary>
        /// Starts hidden; the loader and the search handler toggle it to show or hide the names.
        /// </summary>
        Frame SchoolListfrm = new Frame
        {
            Padding = 0,
            CornerRadius = 5,
            BorderColor = Color.FromHex("#BCBCBC"),
            BackgroundColor = Color.White,
            HasShadow = false,
            IsVisible = false,
            IsClippedToBounds = true
        };
        #endregion
        bool _isAllowToSearch = false;
        /// <summary>
        /// Set when a row is tapped or selected; Done sends SchoolEntry.Text rather than this
        /// value.
        /// </summary>
        public string selectedSchoolname { get; set; }

        /// <summary>
        /// Cancel, title and Done on top, the school entry and the list of names below it; typing
        /// filters the list and picking a name fills the entry.
        /// </summary>
        public AddSchoolView()
        {
            var cancelLabel = new MyLabel { Text = "Cancel", VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Red, Style = CustomStyles.RALRINORRegularLabelStyle };
            var cancelCV = new ContentView { Content = cancelLabel, Padding = new Thickness(10, 5, 10, 5) };
            var cancelTGR = new TapGestureRecognizer();
            cancelTGR.Tapped += CancelTGR_Tapped;
            cancelCV.GestureRecognizers.Add(cancelTGR);

            var headerTextLabel = new MyLabel { Text = "Add school", HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, Style = CustomStyles.RALRINORRegularLabelStyle };

            var doneLabel = new MyLabel { Text = "Done", HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize14, TextColor = CustomColors.CustomDodgerBlueHex, Style = CustomStyles.RALRINORRegularLabelStyle };
            var doneCV = new ContentView { Content = doneLabel, Padding = new Thickness(10, 5, 10, 5) };
            var doneTGR = new TapGestureRecognizer();
            doneTGR.Tapped += DoneTGR_Tapped;
            doneCV.GestureRecognizers.Add(doneTGR);

            Header.Children.Add(cancelCV, 0, 0);
            Header.Children.Add(headerTextLabel, 1, 0);
            Header.Children.Add(doneCV, 2, 0);

            SchoolLabel.Text = "What's the name of your school?";
            SchooldetailStackLayout.Children.Add(SchoolLabel);
            SchoolStack.Children.Add(SchoolIcon);
            SchoolStack.Children.Add(SchoolEntry);
            Schoolfrm.Content = SchoolStack;
            SchoolEntry.TextChanged += SchoolEntry_TextChanged;

            // Must run before the FlowListView is created on the next line, because ItemTemplate
            // reads SchoolNamesListTemplate at that point.
            SetUpSchoolListTemplate();
            SchoolList = new DLToolkit.Forms.Controls.FlowListView { ItemTemplate = SchoolNamesListTemplate, HasUnevenRows = true, SeparatorVisibility = SeparatorVisibility.None };
            // Both selection and flow-tap are handled with the same effect, so picking a row fills
            // the entry whichever event the control raises.
            SchoolList.ItemSelected += SchoolList_ItemSelected;
            SchoolList.FlowItemTapped += SchoolList_FlowItemTapped;

            InnerContentStackLayout.Children.Add(SchooldetailStackLayout);
            InnerContentStackLayout.Children.Add(Schoolfrm);
            InnerContentStackLayout.Children.Add(SchoolListfrm);
            mainLayout.Children.Add(InnerContentStackLayout);

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { Header, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
            // LoadSchoolData is async void, so the constructor returns at once and the list fills
            // in when the fetch completes.
            LoadSchoolData();
        }


        public void SchoolEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clearing the selection lets a row that was already selected raise ItemSelected
                // again, and it raises ItemSelected now with null, which the handler ignores.
                SchoolList.SelectedItem = null;
                // Only leading and trailing spaces are removed. If the entry holds only spaces,
                // the text counts as empty and the list is hidden.
                string searchText = e.NewTextValue.Trim();
                if (!string.IsNullOrEmpty(searchText))
                {
                    ObservableCollection<String> SearchedCollection = new ObservableCollection<string>();
                    if (SchoolNamesList != null && SchoolNamesList.Count > 0)
                    {
                        // Both sides are lower-cased, so this is a case-insensitive substring
                        // match. For example, "oak" matches "Oakfield" and "Broakley". The matches
                        // are copied into a new List for FlowItemsSource.
                        SearchedCollection = new ObservableCollection<string>(SchoolNamesList.Where(s => s.ToLower().Contains(searchText.ToLower())).ToList());
                        if (SearchedCollection != null && SearchedCollection.Count > 0)
                        {
                            SchoolList.FlowItemsSource = new List<string>(SearchedCollection);
                            SchoolList.IsVisible = true;
                            SchoolListfrm.IsVisible = true;
                        }
                        else
                        {
                            // With no match the frame is hidden, but FlowItemsSource keeps the
                            // previous results.
                            SchoolListfrm.IsVisible = false;
                        }
                    }
                }
                else
                {
                    SchoolListfrm.IsVisible = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the loading popup, awaits the fetch, closes the popup, drops null or empty names
        /// and shows the rest with the frame visible. A null result hides the frame.
        /// </summary>
        private async void LoadSchoolData()
        {
        LinkedDataModel linkedDataModel = new LinkedDataModel();
            OnBoardingServices onBoardingServices = new OnBoardingServices();
            ShowPopup(ProgressLoadingView, true);
            // This local shadows the SchoolList field, which is why the field is reached below as
            // this.SchoolList.
            List<string> SchoolList = await onBoardingServices.GetLinkedDataValidList("ralrinor", "schoolname");
            ClosePopup();
            if (SchoolList != null)
            {
                List<string> FiterList = new List<string>();
                foreach (var item in SchoolList)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        FiterList.Add(item);
                    }
                }
                this.SchoolList.FlowItemsSource = FiterList;
                // The first point at which the list is placed inside its frame; before this,
                // showing the frame shows nothing.
                SchoolListfrm.Content = this.SchoolList;
                SchoolListfrm.IsVisible = true;
            }
            else
            {
                SchoolListfrm.IsVisible = false;
            }

        }
        /// <summary>
        /// Runs each time the page appears and refreshes SchoolNamesList from a fresh fetch, with
        /// its own loading popup.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            LinkedDataModel linkedDataModel = new LinkedDataModel();
            OnBoardingServices onBoardingServices = new OnBoardingServices();
            ShowPopup(ProgressLoadingView, true);
            List<string> SchoolList = await onBoardingServices.GetLinkedDataValidList("ralrinor", "schoolname");
            ClosePopup();
            if (SchoolList != null)
            {
                // Building a new collection on each appearance keeps repeated appearances from
                // adding duplicates, and assigning it through the property raises PropertyChanged.
                SchoolNamesList = new ObservableCollection<string>();
                foreach (var item in SchoolList)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        SchoolNamesList.Add(item);
                    }
                }

            }
        }
        private async void SchoolList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SchoolEntry_TextChanged clears SelectedItem, which raises this event with null, so
            // null is ignored.
            if (e.SelectedItem == null)
            {
                return;
            }
            selectedSchoolname = e.SelectedItem.ToString();
            // Setting the entry text also raises SchoolEntry_TextChanged. That handler runs its
            // search again, but this method hides the list right after.
            SchoolEntry.Text = selectedSchoolname;
            SchoolList.IsVisible = false;
            SchoolListfrm.IsVisible = false;
        }

        private void SchoolList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap that carries no item is ignored.
            if (e.Item == null)
            {
                return;
            }
            selectedSchoolname = e.Item.ToString();
            SchoolEntry.Text = selectedSchoolname;
            SchoolList.IsVisible = false;
            SchoolListfrm.IsVisible = false;
        }
        /// <summary>
        /// Pops the page without raising SelectedSchoolNameEvent.
        /// </summary>
        private void CancelTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Only the entry's emptiness is checked. The event carries the entry text, whether typed
        /// or picked from the list. The alert is not awaited.
        /// </summary>
        private void DoneTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Text made only of spaces passes this check, because IsNullOrEmpty does not treat
                // spaces as empty.
                if (string.IsNullOrEmpty(SchoolEntry.Text))
                {
                    DisplayAlert("Alert", "Please enter school name", "OK");
                    return;
                }


                // The text is sent as it stands, untrimmed.
                SelectedSchoolNameEvent.Invoke(this, SchoolEntry.Text);
                App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the row template: a 5-unit column, a star column and another 5-unit column, over
        /// a star row and a 1-unit row. Each row shows the name with a thin line beneath it. The
        /// factory runs once for each cell, so every row gets its own grid.
        /// </summary>
        private void SetUpSchoolListTemplate()
        {
            SchoolNamesListTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid()
                {
                    ColumnDefinitions =
                {
                    new ColumnDefinition(){ Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition(){ Width = new GridLength(5, GridUnitType.Absolute)},
                },
                    RowDefinitions =
                {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                },
                    Padding = 0,
                    ColumnSpacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                MyLabel label1 = new MyLabel()
                {
                    Style = CustomStyles.MyLabelStyle,
                    FontSize = CustomFonts.RALRINORFontSize14
                };
                // Binding to "." shows the item itself, which here is the school name string.
                label1.SetBinding(MyLabel.TextProperty, ".");

                BoxView View1 = new BoxView()
                {
                    HeightRequest = 1,
                    WidthRequest = 0,
                    BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                    Margin = new Thickness(5, 0, 0, 0)
                };

                grid.Children.Add(label1, 1, 0);
                grid.Children.Add(View1, 0, 1);
                // The separator starts in column 0 and spans into the star column, inset 5 from
                // the left by its margin.
                Grid.SetColumnSpan(View1, 2);

                return new ViewCell { View = grid };

            });
        }
    }
}
