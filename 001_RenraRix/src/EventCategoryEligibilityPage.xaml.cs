/*
 * Shows a competition's team categories in two lists: those marked Eligible under "Recommended"
 * and the rest under "Other". A search box filters both lists, and one selection is shared across
 * them. The Enter/Join button opens an auto-login web view that books the chosen category. The
 * constructor builds the layout and wires the events. The first OnAppearing runs LoadData, which
 * fills a full list and a filtered list for each group. Search rebuilds the filtered lists from
 * the full ones, and the selection handler keeps the Selected flags and the button state
 * consistent. A confirm popup's Success event calls the team service, then shows a message, opens
 * payment or closes the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Activities.Events;
using RenraRix.Views.Activities.Events.SubView;
using RenraRix.Views.ActivityFinder;
using Xamarin.Forms;

namespace RenraRix

{
    public class EventCategoryEligibilityPage : CustomContentPage
    {
        #region Properties

        private string CompetitionId { get; set; }
        private string EventId { get; set; }
        /// <summary>
        /// Supplies the team categories, competition entry settings, join deadline flags and admin
        /// flags that LoadData reads.
        /// </summary>
        private DisplayCompetitionView Model { get; set; }
        private string EventName { get; set; }

        LoadingView ProgressLoadingView = new LoadingView("Loading");

        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "Select your institution");
        FooterView MyFooter = new FooterView();

        /// <summary>
        /// Guards LoadData so it runs only on the first appearance; returning to this page from a
        /// pushed page does not append every category a second time.
        /// </summary>
        bool IsFirstTime = true;

        Frame frmSearchOuterFrame = new Frame
        {
            CornerRadius = 12,
            BackgroundColor = CustomColors.IXVODEXLightSkinColor,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HasShadow = false,
            Margin = 0,
            Padding = 0
        };

        Grid SearchView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            },
            Padding = 0,
            ColumnSpacing = 0,
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HeightRequest = CustomStyles.SearchViewHeight
        };

        MyEntry entSearch = new MyEntry
        { 
            Placeholder = CustomStrings.SearchTextPlaceHolder, 
            Style = CustomStyles.SearchEntryStyle,
            bgColor = Color.White,
            TextColor = CustomColors.GrayLabelColor,
            Radius = 0
        };

        MyImage SearchButton = new MyImage
        {
            Style = CustomStyles.NewSearchButtonStyle,
            TintColor = CustomColors.GrayLabelColor,
            HeightRequest = CustomStyles.SearchViewHeight - 15,
            WidthRequest = CustomStyles.SearchViewHeight - 15,
            Margin = new Thickness(10, 0, 0, 0)
        };

        /// <summary>
        /// Made visible only by LoadData for a locked open-entry competition; while visible, the
        /// selection handler will not show btnEnter again.
        /// </summary>
        MyLabel lblWarning = new MyLabel
        {
            Style = CustomStyles.NetworkCommunityScreenHeaderLabelSemoBoldStyle,
            TextColor = Color.Black,
            Text = "Only Team Administrators can enter teams into this Competition",
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Margin = new Thickness(0,5,0,5),
            IsVisible = false
        };

        MyLabel lblEligible = new MyLabel
        {
            Style = CustomStyles.NetworkCommunityScreenHeaderLabelSemoBoldStyle,
            TextColor = Color.Black,
            Text = "Recommended",
            HorizontalTextAlignment = TextAlignment.Start,
            Margin = new Thickness(0,10,0,0)
        };

        /// <summary>
        /// Shown only when the competition entry type is Open.
        /// </summary>
        MyLabel lblNumberOfTeams = new MyLabel
        {
            Style = CustomStyles.NetworkCommunityScreenHeaderLabelSemoBoldStyle,
            TextColor = Color.Black,
            Text = "No. of teams",
            HorizontalOptions =  LayoutOptions.EndAndExpand,
            HorizontalTextAlignment = TextAlignment.End,
            Margin = new Thickness(0,0,5,0),
            IsVisible = false
        };

        MyLabel lblNotEligible = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabelSemoBoldStyle, TextColor = Color.Black, Text = "Other", HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(0,10,0,0) };

        /// <summary>
        /// Starts disabled and is enabled by the selection handler once a selectable item is
        /// chosen.
        /// </summary>
        MyButton btnEnter = new MyButton { Text = "Enter", Style = CustomStyles.SaveButtonStyle, BackgroundColor =CustomColors.DarkGreenColor, BorderColor = CustomColors.DarkGreenColor, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H3, Margin = new Thickness(100, 0, 100, 5), IsEnabled = false,BorderRadius = 5,CornerRadius=5};
        /// <summary>
        /// The filtered collections are the ItemsSource of the two lists, while the listAll
        /// collections keep every loaded item. Both hold the same view model instances, so an
        /// item's Selected flag survives when search removes it and adds it back.
        /// </summary>
        ObservableCollection<EventCategoryTeamSubViewModel> listFilterEligible = new ObservableCollection<EventCategoryTeamSubViewModel>();
        ObservableCollection<EventCategoryTeamSubViewModel> listFilterNotEligible = new ObservableCollection<EventCategoryTeamSubViewModel>();

        ObservableCollection<EventCategoryTeamSubViewModel> listAllEligible = new ObservableCollection<EventCategoryTeamSubViewModel>();
        ObservableCollection<EventCategoryTeamSubViewModel> listAllNotEligible = new ObservableCollection<EventCategoryTeamSubViewModel>();

        /// <summary>
        /// ClassId "eligible" is how the shared selection handler tells which list raised the
        /// event; any other ClassId is treated as the not-eligible list.
        /// </summary>
        CollectionView lvEligible = new CollectionView { ClassId = "eligible", ItemTemplate = new DataTemplate(typeof(EventCategoryTeamSubView)), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.White, SelectionMode = SelectionMode.Single };
        CollectionView lvNotEligible = new CollectionView { ClassId = "noteligible", ItemTemplate = new DataTemplate(typeof(EventCategoryTeamSubView)), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.White, SelectionMode = SelectionMode.Single };

        MultipleTeamConfirmPopup TeamConfirmPopup = new MultipleTeamConfirmPopup();

        /// <summary>
        /// Read by TeamConfirmPopup_Success for the team ids it sends; the local variable of the
        /// same name declared in BtnEnter_Clicked is a separate variable.
        /// </summary>
        EventCategoryTeamSubViewModel EventCategoryTeamSubViewModel { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// eligibleCount and notEligibleCount only size the two list rows; the lists themselves
        /// stay empty until LoadData runs on first appearance.
        /// </summary>
        public EventCategoryEligibilityPage(DisplayCompetitionView model,string eventName,int eligibleCount,int notEligibleCount)
        {
            Model = model;
            EventName = eventName;

            // Binding the observable filtered collections means that Clear and Add in the search
            // and load code update the visible lists directly.
            lvEligible.ItemsSource = listFilterEligible;
            lvNotEligible.ItemsSource = listFilterNotEligible;

            // The search icon takes the auto-sized column 0 and the entry fills the star column 1.
            SearchView.Children.Add(entSearch, 1, 0);
            SearchView.Children.Add(SearchButton, 0, 0);

            TeamConfirmPopup.Success += TeamConfirmPopup_Success;

            frmSearchOuterFrame.Content = new CustomFrameBorder
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0,0,10,0),
                VerticalOptions =LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = Color.White,
                IsClippedToBounds = true,
                Margin= 10
            };

            // Grid rows are: 0 search, 1 "Recommended" and team-count labels, 2 eligible list, 3
            // "Other" label, 4 not-eligible list, 5 button, 6 warning. The two list rows share the
            // star space by GetRowHeight; for example, 3 eligible and 10 not-eligible give 0.5*
            // and 1*, so the second list gets two thirds of that space. A count of 0 gives 0*,
            // which collapses the row.
            PageContent = new StackLayout { Children = { MyHeader, new Grid { RowDefinitions = { 
                            new RowDefinition  { Height = new GridLength(50,GridUnitType.Absolute) } ,
                            new RowDefinition{ Height = new GridLength(40,GridUnitType.Absolute) } ,

                            new RowDefinition{ Height = new GridLength(GetRowHeight(eligibleCount),GridUnitType.Star) } ,

                            new RowDefinition{ Height = new GridLength(40,GridUnitType.Absolute) } ,
                            
                            new RowDefinition{ Height = new GridLength(GetRowHeight(notEligibleCount),GridUnitType.Star) } ,

                            new RowDefinition{ Height = new GridLength(40,GridUnitType.Absolute) } ,
                            
                            new RowDefinition{ Height = new GridLength(1,GridUnitType.Auto) } 
                        },
                        RowSpacing = 5,
                        Padding = 10,
                        VerticalOptions = LayoutOptions.FillAndExpand,                       
                        Children = {                          
                        {frmSearchOuterFrame,0,0},

                        {new StackLayout
                        {
                            Padding = 0,
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            Children ={
                            lblEligible,
                            lblNumberOfTeams
                        }
                        },0,1},

                        {lvEligible,0,2},
                                              
                        {lblNotEligible,0,3},
                       {lvNotEligible,0,4},
                       {btnEnter,0,5},
                       {lblWarning,0,6}
                       
                       } },MyFooter } ,                     
                       Spacing = 0,
                       BackgroundColor =Color.White
                      };
            UpdateContent();

            // Both lists share one handler, which uses the sender's ClassId to tell them apart.
            lvEligible.SelectionChanged += LvEligible_SelectionChanged;
            lvNotEligible.SelectionChanged += LvEligible_SelectionChanged;

            btnEnter.Clicked += BtnEnter_Clicked;
            entSearch.TextChanged += EntSearch_TextChanged;
        }

        /// <summary>
        /// Rebuilds each filtered list from its full list with a case-insensitive substring match
        /// on Name. With the text "un", an item named "Under 12" is kept; empty text keeps every
        /// item. Any exception is passed to ExceptionHelper.
        /// </summary>
        private void EntSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                listFilterEligible.Clear();

                // All is used only to visit items: the lambda always returns true, so iteration
                // never stops early.
                listAllEligible.All(arg =>
                {
                    if (arg.Name.ToLower().Contains(entSearch.Text.ToLower()) || entSearch.Text.IsNullOrEmpty())
                    {
                        listFilterEligible.Add(arg);
                    }
                    return true;
                });

                listFilterNotEligible.Clear();

                listAllNotEligible.All(arg =>
                {
                    if (arg.Name.ToLower().Contains(entSearch.Text.ToLower()) || entSearch.Text.IsNullOrEmpty())
                    {
                        listFilterNotEligible.Add(arg);
                    }
                    return true;
                });
 
            }catch(Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Picks the team to book. It prefers the eligible list's SelectedItem when its Selected
        /// flag is set, and otherwise the not-eligible list's. If neither qualifies, it falls back
        /// to the first item flagged Selected in the filtered eligible list, then in the
        /// not-eligible list.
        /// </summary>
        private async void BtnEnter_Clicked(object sender, EventArgs e)
        {
            try
            {
                EventCategoryTeamSubViewModel EventCategoryTeamSubViewModel = null;

                if (lvEligible.SelectedItem.IsNotNull())
                    EventCategoryTeamSubViewModel = (lvEligible.SelectedItem as EventCategoryTeamSubViewModel).Selected ? (lvEligible.SelectedItem as EventCategoryTeamSubViewModel) : null;
                else if (lvNotEligible.SelectedItem.IsNotNull())
                    EventCategoryTeamSubViewModel = (lvNotEligible.SelectedItem as EventCategoryTeamSubViewModel).Selected ? (lvNotEligible.SelectedItem as EventCategoryTeamSubViewModel) : null;

                if (EventCategoryTeamSubViewModel.IsNull())
                {
                    EventCategoryTeamSubViewModel = listFilterEligible.FirstOrDefault(x => x.Selected);

                    if (EventCategoryTeamSubViewModel.IsNull())
                        EventCategoryTeamSubViewModel = listFilterNotEligible.FirstOrDefault(x => x.Selected);
                }

                // Path segments, in order: team type id, team category id, current member id and
                // competition id, each passed through StripCollectionName before being joined with
                // "/".
                string url = ServiceHelper.ServerUrl + "BookCompetitionTeam/" + EventCategoryTeamSubViewModel.TeamTypeId.StripCollectionName() + "/" + EventCategoryTeamSubViewModel.TeamCategoryId.StripCollectionName() + "/" + Settings.CurrentCommunityCurrentMemberId.StripCollectionName() + "/" + EventCategoryTeamSubViewModel.CompetitionId.StripCollectionName();

                await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(url));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }


        /// <summary>
        /// Runs when the confirm popup reports success with the requested team count, and sends 0
        /// when NoOfTeams is null. A null result shows a generic error, and a returned Message
        /// reopens the popup with that text. IsPaygate opens the payment page, while ApplySuccess
        /// closes this page with a toast. If none of these apply, only the loading popup is closed.
        /// </summary>
        private async void TeamConfirmPopup_Success(object sender, MultipleTeamConfirmPopupModel e)
        {
            try
            {
                var progress = new LoadingView("Loading");

                // The confirm popup is closed before the progress popup is shown, so only one
                // popup is up during the service call.
                ClosePopup();
                ShowPopup(progress,true);

                TeamApply teamApply = await EventsServices.CheckMultipleCompetitionTeams(new TeamEligibilityInput { TeamTypeId = EventCategoryTeamSubViewModel.TeamTypeId, TeamCategoryId = EventCategoryTeamSubViewModel.TeamCategoryId, TeamId = EventCategoryTeamSubViewModel.TeamId, MemberId = Settings.CurrentCommunityCurrentMemberId, CommunityId = Settings.CurrentCommunityId.StripCollectionName(), Flag = EventCategoryTeamSubViewModel.Flag, CompetitionId = EventCategoryTeamSubViewModel.CompetitionId,NumberOfTeamsToCreate=e.NoOfTeams.GetValueOrDefault(),UserName = Settings.UserName });

                // The progress popup is closed before any result branch, so each outcome starts
                // with no popup open.
                ClosePopup();

                if (teamApply.IsNull())
                {
                    await MethodExtensions.ErrorMessage(null);
                    return;
                }

                // The server's message is put on the same popup model and the popup is shown
                // again, so the user sees the reason and can retry with another count.
                if (teamApply.Message.IsNotNullAndEmpty())
                {
                    e.ErrorMessage = teamApply.Message;

                    TeamConfirmPopup.LoadData(e);

                    ShowPopup(TeamConfirmPopup,0d,0d,true);
                    
                    return;
                }

                if (teamApply.IsPaygate)
                {
                    // Total is set to the returned Amount as it is, next to TeamCount, with
                    // PaymentType "multiple".
                    EventCompetitionPaymentModel EventCompetitionPaymentModel = new EventCompetitionPaymentModel
                    {
                        IsDeferrable = teamApply.IsDeferrable,
                        IsAllowedOffline = teamApply.IsAllowedOffline,
                        HasOfflineFunds = teamApply.HasOfflineFunds,

                        TeamCompetitionName = EventCategoryTeamSubViewModel.CompetitionName,
                        Amount = teamApply.Amount,
                        TeamCount = e.NoOfTeams.GetValueOrDefault(),
                        PaymentType = "multiple",
                        Total = teamApply.Amount,
                        StripeAccountId = teamApply.StripeAccountId
                    };

                    var webView = new CompPaymentPaygateView();
                    webView.EventCompetitionPaymentModel = EventCompetitionPaymentModel;

                    await Application.Current.MainPage.Navigation.PushAsync(new EventPaymentPage(webView, EventCategoryTeamSubViewModel, null));
                }
                else if (teamApply.ApplySuccess)
                {
                    // The pop is not awaited, so the toast is shown while navigation back is still
                    // running.
                    _ = Application.Current.MainPage.Navigation.PopAsync();
                    DependencyService.Get<IToastNotification>().ShowMessage("Teams created successfully", false);
                }
            }
            catch(Exception ex)
            {
                // Closes the progress popup so it is not left on screen after a failed call.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// An empty selection, or an item with a Badge, cannot be chosen: the raising list's
        /// selection is cleared and the handler returns. Otherwise the other list's selection and
        /// Selected flag are cleared so only one item stays chosen across both lists. The new item
        /// is flagged Selected, the button text and visibility are set from the item, and the
        /// button is enabled.
        /// </summary>
        private void LvEligible_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var view = sender as CollectionView;

                if (e.CurrentSelection.IsNullOrEmpty() || ((EventCategoryTeamSubViewModel)e.CurrentSelection[0]).Badge.IsNotNullOrEmpty())
                {
                    if (view.IsNotNull() && view.ClassId.IsNotNullAndEmpty() && view.ClassId == "eligible")
                    {
                        lvEligible.SelectedItem = null;
                    }
                    else
                    {
                        lvNotEligible.SelectedItem = null;
                    }
                    return;
                }

                if (view.IsNotNull() && view.ClassId.IsNotNullAndEmpty() && view.ClassId == "eligible")
                {
                    if (lvNotEligible.SelectedItem.IsNotNull())
                    {
                        (lvNotEligible.SelectedItem as EventCategoryTeamSubViewModel).Selected = false;
                    }
                    // Clearing the other list's SelectedItem raises this handler again for that
                    // list with an empty selection, and that nested call takes the early return.
                    lvNotEligible.SelectedItem = null;
                }
                else
                {
                    if (lvEligible.SelectedItem.IsNotNull())
                    {
                        (lvEligible.SelectedItem as EventCategoryTeamSubViewModel).Selected = false;
                    }
                    lvEligible.SelectedItem = null;
                }

                (e.CurrentSelection[0] as EventCategoryTeamSubViewModel).Selected = true;

                EventCategoryTeamSubViewModel subView = e.CurrentSelection[0] as EventCategoryTeamSubViewModel;

                // An item that already has a TeamId but is not eligible is labelled "Join"; every
                // other item is labelled "Enter".
                if (subView.TeamId.IsNotNullAndEmpty() && !subView.IsEligible)
                {
                    btnEnter.Text = "Join";
                }
                else
                {
                    btnEnter.Text = "Enter";
                }
                // An item with no category, type, competition id and no Flag cannot be booked, so
                // the button is hidden; otherwise it is shown unless the lock warning is visible.
                if (subView.TeamCategoryId.IsNullOrEmpty() && subView.TeamTypeId.IsNullOrEmpty() && subView.CompetitionId.IsNullOrEmpty() && subView.Flag.IsNullOrEmpty())
                {
                    btnEnter.IsVisible = false;
                }
                else
                {
                    if(!lblWarning.IsVisible)
                        btnEnter.IsVisible = true;
                }
                if (e.PreviousSelection.IsNotNullAndEmpty())
                {
                    (e.PreviousSelection[0] as EventCategoryTeamSubViewModel).Selected = false;
                }
                else
                {
                    // With no previous selection in this list, every item in both filtered lists
                    // whose AppId differs from the chosen one is unflagged. For example, choosing
                    // AppId 5 clears a stale Selected flag left on AppId 2 in either list.
                    var appId = ((EventCategoryTeamSubViewModel)e.CurrentSelection[0]).AppId;


                    listFilterEligible.All(arg =>
                    {
                        if (arg.AppId != appId)
                        {
                            arg.Selected = false;
                        }
                        return true;
                    });

                    listFilterNotEligible.All(arg =>
                    {
                        if (arg.AppId != appId)
                        {
                            arg.Selected = false;
                        }
                        return true;
                    });
                }
                btnEnter.IsEnabled = true;
            }
            catch(Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// LoadData is called on the first appearance only, as IsFirstTime is cleared before the
        /// call.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if(IsFirstTime)
            {
                IsFirstTime = false;
                LoadData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Requests a garbage collection every time the page disappears, which includes pushing
            // the web view or payment page on top of it.
            GC.Collect();
        }
        #endregion

        #region Load Data
        /// <summary>
        /// Splits the categories by their Eligible flag and adds each one to both its full and
        /// filtered list. Items are added only when the join deadline has not passed or late entry
        /// is active, so after the deadline with no late entry both lists stay empty. The index i
        /// runs across both loops: for example, 3 eligible items get 0, 1 and 2, and the first
        /// not-eligible item gets 3.
        /// </summary>
        void LoadData()
        {
            try
            {
                List<TeamcategoryForDash> EligibleList = Model.TeamsInCommunity.DashCategories.Where(x => x.Eligible).ToList();
                List<TeamcategoryForDash> NotEligibleList = Model.TeamsInCommunity.DashCategories.Where(x => !x.Eligible).ToList();


                lblNumberOfTeams.IsVisible = Model.Competition.CompetitionEntryType == CompetitionEntryType.Open ? true : false;

                int i = 0;

                foreach (TeamcategoryForDash teamCategoryForDash in EligibleList)
                {
                    if (Model.IsPastJoinDeadline == false || (Model.IsPastJoinDeadline == true && Model.LateEntryActive == true))
                    {
                        var subView = new EventCategoryTeamSubViewModel(Model, teamCategoryForDash, true, i++);
                        listFilterEligible.Add(subView);

                        listAllEligible.Add(subView);
                    }
                }

                foreach (TeamcategoryForDash teamCategoryForDash in NotEligibleList)
                {
                    if (Model.IsPastJoinDeadline == false || (Model.IsPastJoinDeadline == true && Model.LateEntryActive == true))
                    {
                        var subView = new EventCategoryTeamSubViewModel(Model, teamCategoryForDash, false, i++);

                        listFilterNotEligible.Add(subView);
                        listAllNotEligible.Add(subView);
                    }
                }

                // Direct entry is never locked. An Open competition is locked unless the member is
                // a team admin or admin, and any other entry type is locked. The warning and the
                // hidden button apply only to the Open case, so a locked non-Open competition
                // shows no warning here.
                bool isLocked = (Model.Competition.DirectEntry == true ? false : (Model.Competition.CompetitionEntryType == CompetitionEntryType.Open ? !(Model.IsTeamAdmin || Model.IsAdmin) : true));

                if (Model.Competition.CompetitionEntryType == CompetitionEntryType.Open && isLocked)

                {
                    lblWarning.IsVisible = true;
                    btnEnter.IsVisible = false;
                }
            }
            catch(Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Converts an item count to a star weight for a list row: 0 gives 0, 1 to 4 give 0.5, and
        /// more than 4 give 1. Counts of 0 or less never reach the 0.5 branch with a positive
        /// result, since a negative count also satisfies count &lt;= 4 and returns 0.5.
        /// </summary>
        double GetRowHeight(int count)
        {
            double height = 1;
            if (count == 0)
                height = 0;
            else if (count <= 4)
                height = (double)0.5;

            return height;
        }
    }
}
