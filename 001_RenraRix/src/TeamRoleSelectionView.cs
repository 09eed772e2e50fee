/*
 * Builds a popup panel for picking team captains and supporters from the current community's
 * members. The panel has a header with a close icon, two tab buttons, a search box, a member list,
 * a count label and a save button. LoadDataAsync fetches members through a loading popup, merges
 * them with captainsAndSupporters, and fills CommunityMembers, which the list displays. Row taps
 * toggle membership in SelectedCaptains or SelectedSupporters, depending on the picker flags each
 * row carries. The tab buttons rewrite those flags in place without refetching. Save raises
 * SaveClicked; save and close both reset the view to the captain tab with an empty search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using RenraRix.Common;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class TeamRoleSelectionView : ContentView
    {
        /// <summary>
        /// Loading indicator shown as a popup on the host page while LoadDataAsync waits for the
        /// member service.
        /// </summary>
        private RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView =
           new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");

        MyLabel teamRoleHeaderLabel = new MyLabel
        {
            Style = CustomStyles.MyTabHeaderLabelStyle,
            Text = "Edit Team Roles",
            FontSize = CustomFonts.H2,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HorizontalTextAlignment = TextAlignment.Start
        };

        MyLabel teamRoleHeaderDescriptionLabel = new MyLabel
        {
            Style = CustomStyles.MyTabHeaderLabelStyle,
            Text = "Select which role to manage",
            TextColor = CustomColors.IXVODEXDarkGray,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HorizontalTextAlignment = TextAlignment.Start,
            FontSize = CustomFonts.H7
        };

        StackLayout roleNameSL = new StackLayout
        {
            Padding = 5,
            Spacing = 3,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        StackLayout headerSL = new StackLayout
        {
            Padding = new Thickness(20, 10, 10, 0),
            Spacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };

        MyImage closeImage = new MyImage
        {
            Source = "blackcancel.png",
            TintColor = CustomColors.GrayLabelColor,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            HeightRequest = 25,
            MinimumHeightRequest = 25,
            Margin = 5
        };

        Grid roleSelectButtonGrid = new Grid
        {
            Padding = new Thickness(20, 0, 20, 0),
            ColumnSpacing = 10,
            ColumnDefinitions =
            {
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
            }
        };

        Button captainButton = new Button
        {
            Style = CustomStyles.SaveButtonStyle,
            TextColor = Color.White,
            BackgroundColor = CustomColors.IXVODEXDarkRed,
            BorderColor = CustomColors.IXVODEXDarkRed,
            HeightRequest = CustomStyles.SaveButtonHeight - 10,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight - 10,
            FontSize = CustomFonts.H2,
            Margin = 0,
            CornerRadius = 15
        };

        /// <summary>
        /// Starts with the selected style because CaptainTabActive starts true; every handler that
        /// changes the tab swaps the styles of both buttons together.
        /// </summary>
        Button captainHeaderButton = new Button
        {
            Style = CustomStyles.RoleSelectedButtonStyle,
            Text = MethodExtensions.TeamCaptainSingleString
        };

        Button teamSupportHeaderButton = new Button
        {
            Style = CustomStyles.RoleUnSelectedButtonStyle,
            Text = MethodExtensions.TeamSupportString
        };

        /// <summary>
        /// Two columns: the search entry takes the remaining width (star) and the search icon only
        /// what it needs (auto).
        /// </summary>
        Grid SearchView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
            },
            Padding = 0,
            ColumnSpacing = 0,
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HeightRequest = CustomStyles.SearchViewHeight
        };

        MyEntry entMemberSearch = new MyEntry()
        {
            Placeholder = CustomStrings.SearchTextPlaceHolder,
            Style = CustomStyles.SearchEntryStyle,
            TextColor = CustomColors.GrayLabelColor,
            bgColor = Color.White,
            Radius = 0,
            Margin = DeviceInfo.Platform == DevicePlatform.iOS ? 0 : new Thickness(10, 0, 0, 0),
            ReturnType = ReturnType.Search
        };

        MyImage searchImage = new MyImage()
        {
            Style = CustomStyles.NewSearchButtonStyle,
            TintColor = CustomColors.GrayLabelColor,
            HeightRequest = CustomStyles.SearchViewHeight - 15,
            WidthRequest = CustomStyles.SearchViewHeight - 15,
            Margin = new Thickness(10, 0, 0, 0)
        };

        CustomFrameBorder frmSearchLayout = new CustomFrameBorder
        {
            BackgroundColor = Color.White,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(0, 0, 10, 0),
            Margin = 5,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BorderWidth = 1,
            Radius = 12,
            BorderColor = Color.White,
            IsClippedToBounds = true
        };

        StackLayout serachSL = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            BackgroundColor = CustomColors.IXVODEXLightSkinColor
        };

        Button saveButton = new Button
        {
            Text = "Save selection",
            Style = CustomStyles.SaveButtonStyle,
            TextColor = Color.White,
            BackgroundColor = CustomColors.IXVODEXGreenColorHex,
            BorderColor = CustomColors.IXVODEXGreenColorHex,
            HeightRequest = CustomStyles.SaveButtonHeight + 10,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10,
            FontSize = CustomFonts.H2,
            Margin = new Thickness(10, 0, 10, 10),
            FontFamily = "Nunito-SemiBold",
            CornerRadius = 10
        };

        MyLabel selectedPlayerCountLabel = new MyLabel
        {
            Style = CustomStyles.MyTabHeaderLabelStyle,
            FontSize = CustomFonts.H2,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };

        StackLayout saveButtonSL = new StackLayout
        {
            Padding = new Thickness(10, 0, 10, 10),
            Spacing = 5
        };

        /// <summary>
        /// Every row has a fixed height of 40 because HasUnevenRows is false; each row is drawn by
        /// CaptainRoleCellView.
        /// </summary>
        ListView RoleList = new ListView
        {
            ItemTemplate = new DataTemplate(typeof(CaptainRoleCellView)),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            SeparatorVisibility = SeparatorVisibility.None,
            HasUnevenRows = false,
            RowHeight = 40
        };

        /// <summary>
        /// Members who already hold a role. They are listed ahead of search results, but only while
        /// the search box is empty. Null is accepted and treated like an empty list.
        /// </summary>
        public List<MemberListItem> captainsAndSupporters = null;
        /// <summary>
        /// Member ids marked as captains. Entries are compared after StripCollectionName when rows
        /// are marked, so ids with and without the collection part match. These lists are not
        /// cleared by save or close.
        /// </summary>
        public List<string> SelectedCaptains = new List<string>();
        public List<string> SelectedSupporters = new List<string>();
        private int PageNo = 1;
        /// <summary>
        /// Raised by the save button with the value of CaptainTabActive at the moment of the click,
        /// before the view resets to the captain tab.
        /// </summary>
        public event EventHandler<bool> SaveClicked;
        /// <summary>
        /// Decides whether LoadDataAsync builds captain or supporter rows, and which selection list
        /// the count label shows.
        /// </summary>
        private bool CaptainTabActive = true;

        TapGestureRecognizer closeTGR = new TapGestureRecognizer();
        TapGestureRecognizer searchTGR = new TapGestureRecognizer();
        /// <summary>
        /// Bound as the list's ItemsSource, so the list redraws as LoadDataAsync clears and refills
        /// this collection.
        /// </summary>
        ObservableCollection<CaptainWrappedSelectItem> CommunityMembers =
            new ObservableCollection<CaptainWrappedSelectItem>();

        /// <summary>
        /// Expression-bodied, so each read creates a new Command; the constructor reads it once for
        /// the entry's return key.
        /// </summary>
        private ICommand _searchCommand => new Command(Searched);     

        public TeamRoleSelectionView()
        {           

            try
            {
                // Handlers are attached before the views are placed in the tree. Any exception
                // while building is swallowed, which would leave the view partly or wholly empty.
                closeTGR.Tapped += CloseTGR_Tapped;
                searchTGR.Tapped += SearchTGR_Tapped;
                saveButton.Clicked += SaveButton_Clicked;
                closeImage.GestureRecognizers.Add(closeTGR);
                searchImage.GestureRecognizers.Add(searchTGR);
                // Pressing the keyboard's search key runs Searched, which reloads the list the
                // same way tapping the search icon does.
                entMemberSearch.ReturnCommand = this._searchCommand;

                roleNameSL.Children.Add(teamRoleHeaderLabel);
                roleNameSL.Children.Add(teamRoleHeaderDescriptionLabel);
                headerSL.Children.Add(roleNameSL);
                headerSL.Children.Add(closeImage);

                // Falls back to fixed labels if the shared role strings come back null or empty.
                if (captainHeaderButton.Text.IsNullOrEmpty())
                {
                    captainHeaderButton.Text = "Captain";
                }

                if (teamSupportHeaderButton.Text.IsNullOrEmpty())
                {
                   teamSupportHeaderButton.Text = "Supporters";
                }
                roleSelectButtonGrid.Children.Add(captainHeaderButton, 0, 0);
                roleSelectButtonGrid.Children.Add(teamSupportHeaderButton, 1, 0);
                captainHeaderButton.Clicked += CaptainHeaderButton_Clicked;
                teamSupportHeaderButton.Clicked += TeamSupportHeaderButton_Clicked;
                SearchView.Children.Add(entMemberSearch, 0, 0);
                SearchView.Children.Add(searchImage, 1, 0);
                frmSearchLayout.Content = SearchView;
                serachSL.Children.Add(frmSearchLayout);

                saveButtonSL.Children.Add(selectedPlayerCountLabel);
                saveButtonSL.Children.Add(saveButton);
                RoleList.ItemsSource = CommunityMembers;
                RoleList.ItemSelected += RoleList_ItemSelected;

                // The list sits in a white block with a fixed 300-unit height, so long member
                // lists scroll inside it rather than stretching the popup.
                StackLayout roleListSL = new StackLayout
                {
                    Padding = new Thickness(20, 0, 5, 0),
                    Spacing = 0,
                    HeightRequest = 300,
                    MinimumHeightRequest = 300,
                    Children = { RoleList },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Margin = 0,
                };

                // Vertical order from top to bottom: header, tab buttons, search bar, member list,
                // count label, save area.
                StackLayout mainSL = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    Children = { headerSL, roleSelectButtonGrid,serachSL,roleListSL, selectedPlayerCountLabel, saveButtonSL },
                    BackgroundColor = Color.White
                };

                // The outer padding keeps the bordered frame away from the screen edges when this
                // view is shown as a popup.
                ContentView wrapperSL = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 20, 10, 20),
                    Content = new CustomFrame
                    {
                        OutlineColor = Color.White,
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 1,
                        BorderColor = CustomColors.IXVODEXDarkGrayV2,
                        CornerRadius = 10,
                        Radius = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HasShadow = false,
                        Padding = 0,
                        Content = mainSL
                    }
                };
                Content = wrapperSL;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Resets the tab and clears the search text before closing, so the next time the view is
        /// shown it starts on the captain tab. Loaded rows and selections are kept.
        /// </summary>
        private void CloseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                CaptainTabActive = true;
                captainHeaderButton.Style = CustomStyles.RoleSelectedButtonStyle;
                teamSupportHeaderButton.Style = CustomStyles.RoleUnSelectedButtonStyle;
                entMemberSearch.Text = string.Empty;

                // When the app root is a NavigationPage, the popup belongs to its current page;
                // otherwise the root itself is cast to CustomContentPage.
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();
                }
                else
                {
                    (Application.Current.MainPage as CustomContentPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {              
            }
        }

        /// <summary>
        /// Returns null when the relevant page is not a CustomContentPage. Callers in LoadDataAsync
        /// then throw inside their try block and fall into the catch.
        /// </summary>
        private CustomContentPage GetHostPage()
        {
            if (Application.Current.MainPage is NavigationPage navigationPage)
                return navigationPage.CurrentPage as CustomContentPage;
            return Application.Current.MainPage as CustomContentPage;
        }

        /// <summary>
        /// Fetches the first page of members whose names match key (an empty key means no filter),
        /// then rebuilds the rows for the active tab. With showPopup true, it finally shows this
        /// view as a popup on the host page.
        /// </summary>
        public async Task LoadDataAsync(string key = "", bool showPopup = false)
        {
            try
            {                
                // Any open popup, possibly this view itself, is closed first so the loading
                // indicator is the only popup while the request runs.
                GetHostPage().ClosePopup();
                GetHostPage().ShowPopup(ProgressLoadingView, true);

                GetTeamCategoriesAndCommunityMembers result = await CommunityServices.GetTeamCategoriesAndCommunityMembersV2(new GetTeamCategoriesAndMembersInput
                {
                    CommunityId = Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    GetTeamCategoriesFlag = false,
                    GetMembersFlag = true,
                    MembersPageNo = 1,
                    SearchTerm = key
                });

                // The loading popup is closed before the null check, so an error message never
                // appears on top of the spinner.
                GetHostPage().ClosePopup();

                if (result.IsNull())
                {
                    await MethodExtensions.ErrorMessage(null, null);
                    return;
                }

                // A null member list is turned into an empty one, so the role holders are still
                // shown when the search finds nobody.
                if (result.MembersProfile.IsNull())
                {
                    result.MembersProfile = new List<MemberListItem>();
                }

                CommunityMembers.Clear();

                var membersList = new List<MemberListItem>();

                // Role holders are copied first so they stay at the top and win deduplication. A
                // search term filters them out, because only the service results are listed then.
                if (captainsAndSupporters.IsNotNullOrEmpty() && entMemberSearch.Text.IsNullOrEmpty())
                    membersList = new List<MemberListItem>(captainsAndSupporters);


                membersList.AddRange(result.MembersProfile);

                // Members whose ids are equal after StripCollectionName are collapsed, keeping the
                // first in list order. For example, a role holder and a search result for the same
                // member become one row, built from the role-holder entry.
                membersList =
                membersList.GroupBy(x => x.MemberId.StripCollectionName())
                .Select(y => y.FirstOrDefault())
                .ToList();

                foreach (var member in membersList)
                {
                    // Each row is built for one tab only. For example, on the supporter tab a
                    // row's SelectedForSupporter is true exactly when SelectedSupporters contains
                    // its id after stripping; captain state is left unset until the captain tab is
                    // clicked.
                    if (CaptainTabActive)
                    {
                        CommunityMembers.Add(
                    new CaptainWrappedSelectItem
                    {
                        Text = member.Name,
                        Value = member.MemberId,
                        GeneralTapGesture = true,
                        IsCaptainPicker = true,
                        SelectedForCaptain = SelectedCaptains.Any(x=>x.StripCollectionName() == member.MemberId.StripCollectionName()),
                        ProfilePhoto = member.ProfilePhotoUrl.IsNotNullOrEmpty() ? member.ProfilePhotoUrl : "person.png"
                    });
                    }
                    else
                    {
                        CommunityMembers.Add(
                    new CaptainWrappedSelectItem
                    {
                        Text = member.Name,
                        Value = member.MemberId,
                        GeneralTapGesture = true,
                        IsSupporterPicker = true,
                        SelectedForSupporter = SelectedSupporters.Any(x=> x.StripCollectionName() == member.MemberId.StripCollectionName()),
                        ProfilePhoto = member.ProfilePhotoUrl.IsNotNullOrEmpty() ? member.ProfilePhotoUrl : "person.png"
                    });
                    }
                }

                // Shows the size of the active tab's list. For example, with 2 captains and 1
                // supporter chosen and the supporter tab active, the label reads "1 selected".
                selectedPlayerCountLabel.Text = $"{(CaptainTabActive ? SelectedCaptains : SelectedSupporters).Count.ToString()} selected";

                if (showPopup)
                {
                    GetHostPage().ShowPopup(this, 0, 0, true);
                }

            }
            catch (Exception ex)
            {
                // The null-conditional is needed here because a missing host page is one of the
                // ways to reach this catch.
                GetHostPage()?.ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Uses the list's selection event as a tap: toggles the tapped row's state for the active
        /// tab, updates the matching id list and count, then clears the selection.
        /// </summary>
        private void RoleList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem at the end raises this event again with null; returning
                // here keeps that second call from doing anything.
                if (e.SelectedItem == null)
                {
                    return;
                }

                try
                {
                    var item = (CaptainWrappedSelectItem)e.SelectedItem;

                    // The picker flags come from LoadDataAsync or the tab handlers; exactly one of
                    // them is true for rows built there.
                    if (item.IsCaptainPicker)
                    {
                        item.SelectedForCaptain = !item.SelectedForCaptain;

                        if (item.SelectedForCaptain)
                        {
                            // The id is added as stored on the row (item.Value), without
                            // stripping. LoadDataAsync and the tab handlers compare stripped forms
                            // when marking rows.
                            SelectedCaptains.Add(item.Value);
                        }
                        else
                        {
                            SelectedCaptains.Remove(item.Value);
                        }

                        selectedPlayerCountLabel.Text = $"{SelectedCaptains.Count.ToString()} selcted";
                    }
                    else if (item.IsSupporterPicker)
                    {
                        item.SelectedForSupporter = !item.SelectedForSupporter;

                        if (item.SelectedForSupporter)
                        {
                            SelectedSupporters.Add(item.Value);
                        }
                        else
                        {
                            SelectedSupporters.Remove(item.Value);
                        }

                        selectedPlayerCountLabel.Text = $"{SelectedSupporters.Count.ToString()} selcted";
                    }
                    else
                    {
                        // Rows with neither picker flag only toggle their general Selected state
                        // and change no list or count.
                        item.Selected = !item.Selected;
                    }
                }
                catch (Exception ex)
                {

                }


                ((ListView)sender).SelectedItem = null;

            }
            catch (Exception ex)
            {              
            }
        }

        /// <summary>
        /// Switches to captain mode on the rows already loaded, so switching tabs needs no new
        /// request.
        /// </summary>
        private void CaptainHeaderButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                CaptainTabActive = true;
                captainHeaderButton.Style = CustomStyles.RoleSelectedButtonStyle;
                teamSupportHeaderButton.Style = CustomStyles.RoleUnSelectedButtonStyle;

                // All is used only to visit every row; the lambda always returns true, so All
                // never stops early.
                CommunityMembers.All(arg =>
               {

                   arg.IsSupporterPicker = false;
                   arg.IsCaptainPicker = true;

                   // Captain marks are recomputed from SelectedCaptains, which holds changes made
                   // before switching tabs.
                   arg.SelectedForCaptain = SelectedCaptains.Any(x=> x.StripCollectionName() == arg.Value.StripCollectionName()) ;
                   return true;
               });

                selectedPlayerCountLabel.Text = $"{SelectedCaptains.Count.ToString()} selcted";
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Mirror of the captain handler: turns every loaded row into a supporter picker and marks
        /// it from SelectedSupporters.
        /// </summary>
        private void TeamSupportHeaderButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                CaptainTabActive = false;
                captainHeaderButton.Style = CustomStyles.RoleUnSelectedButtonStyle;
                teamSupportHeaderButton.Style = CustomStyles.RoleSelectedButtonStyle;

                // As in the captain handler, returning true makes All visit every row.
                CommunityMembers.All(arg =>
                {
                    arg.IsCaptainPicker = false;
                    arg.IsSupporterPicker = true;

                    arg.SelectedForSupporter = SelectedSupporters.Any(x=>x.StripCollectionName() == arg.Value.StripCollectionName());
                    return true;
                });
                selectedPlayerCountLabel.Text = $"{SelectedSupporters.Count.ToString()} selcted";
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// async void, so callers are not told when the load finishes; LoadDataAsync already
        /// catches its own errors.
        /// </summary>
        private async void SearchTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Passing true shows this view again after the loading popup, since LoadDataAsync
                // closes any open popup first.
                await LoadDataAsync(entMemberSearch.Text, true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Target of the entry's return command; the event arguments are passed as null because the
        /// handler does not read them.
        /// </summary>
        public void Searched()
        {
            SearchTGR_Tapped(null, null);
        }


        private void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Subscribers receive CaptainTabActive as it is at the moment of the click; the
                // reset to the captain tab happens only after the event returns.
                if (SaveClicked.IsNotNull())
                    SaveClicked.Invoke(this, CaptainTabActive);

                // The tab and search box are reset while the rows and selection lists stay as they
                // are, so a reload starts on the captain tab with the existing choices marked.
                CaptainTabActive = true;
                captainHeaderButton.Style = CustomStyles.RoleSelectedButtonStyle;
                teamSupportHeaderButton.Style = CustomStyles.RoleUnSelectedButtonStyle;
                entMemberSearch.Text = string.Empty;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
