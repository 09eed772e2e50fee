/*
 * Builds a collapsible category row for an event screen, along with the view model that drives it.
 * The Grid subclass stacks a header (name, badge, team count, arrow) above a hidden, scrollable
 * list of team rows. Every visual property is wired through string-named bindings, so those names
 * must match the view model's property names exactly. The view model's main constructor turns a
 * competition and a team category into badge text, a team count, a team list, and the ids and Flag
 * used for entry. Tapping the arrow runs ShowTeamsCommand, which shows or hides the list and
 * rotates the arrow, and Selected swaps the row's colours and font.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix.Views.Activities.Events.SubView
{
    /// <summary>
    /// The whole row is a single PancakeView child of this Grid. All of its content is driven by
    /// bindings that resolve against the Grid's BindingContext.
    /// </summary>
    public class EventCategoryTeamSubView : Grid
    {
        EventCategoryTeamSubViewModel model;
        RepeaterView cvTeamList;
        MyImage imgTeamAccordion;
        TapGestureRecognizer tgrTeams;
        public EventCategoryTeamSubView()
        {
            model = new EventCategoryTeamSubViewModel();
            // Creates one CategoryTeamSubView per item of the bound Teams collection, which is the
            // item source bound further down.
            cvTeamList = new RepeaterView()
            {
                Margin = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Padding = 5,
                ItemTemplate = new DataTemplate(typeof(CategoryTeamSubView))
            };

            // The accordion arrow. Its tint, rotation, visibility and horizontal placement all
            // come from bindings rather than these initial values.
            imgTeamAccordion = new MyImage()
            {
                VerticalOptions = LayoutOptions.Center,
                Source = "right_arrow.png",
                HeightRequest = 10,
                WidthRequest = 10,
                Margin = new Thickness(5, 0, 5, 0)
            };

            // Only the arrow image gets this recognizer, so tapping the name or count does not
            // toggle the team list.
            tgrTeams = new TapGestureRecognizer();
           
            var lblName = new MyLabel
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                TextColor = Color.Black,
                FontSize = CustomFonts.H3,
                Margin = 0
            };

            var lblBadge = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H4,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start
            };
            // Rounded blue pill around the badge text. It binds to ShowBadge just like the label,
            // so an empty badge also hides the coloured background.
            var borderLbl = new PancakeView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 5,
                Margin = new Thickness(10, 0, 0, 0),
                Padding = 3,
                BackgroundColor = CustomColors.AppliedBlueColor,
                Content = lblBadge,
                
                IsClippedToBounds = true
            };

            // EndAndExpand takes up the spare horizontal space, pushing the count and the arrow
            // after it toward the right edge.
            var lblTeamCount = new MyLabel
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand,
              FontSize = CustomFonts.H3,
                Margin = new Thickness(0, 0, 10, 0)
            };


            // Header row order is name, badge, count, arrow. The arrow's own layout options are
            // rebound later, which lets the view model move it.
            var lblStack = new StackLayout()
            {
                Padding = 10,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    lblName,
                    borderLbl,
                    lblTeamCount,
                    imgTeamAccordion
                }
            };
            var pvCategory = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5,
                Margin = 0,
                Padding = 0,
                Border = new Border() { Color = CustomColors.LightGrayColor, Thickness = 1 },
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex, 
                Content = cvTeamList,
                IsClippedToBounds = true
            };
            // Starts hidden. From then on, visibility follows TeamAccordionVisibility, which
            // ShowTeams flips on each tap.
            var teamStack = new ScrollView()
            {
                Content = pvCategory,
                Orientation = ScrollOrientation.Vertical,
                Padding = 0,
                Margin = 10,
                IsVisible = false
            };

            // Header and team list are stacked vertically with no spacing, so opening the list
            // pushes anything below this row downward.
            var stack = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    lblStack,
                    teamStack,
                }
            };
            var pvStack = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5,
                Margin = new Thickness(0, 5, 5, 5),
                Padding = 0,
                Border = new Border() { Color = CustomColors.LightGrayColor, Thickness = 1 },
                Content = stack,
                IsClippedToBounds = true
            };

            imgTeamAccordion.GestureRecognizers.Add(tgrTeams);

            lblName.SetBinding(Label.TextProperty, "Name");
            lblName.SetBinding(Label.TextColorProperty, "NameTextColor");
            lblName.SetBinding(Label.FontFamilyProperty, "NameFontFamily");
            lblBadge.SetBinding(Label.TextProperty, "Badge");
            lblBadge.SetBinding(IsVisibleProperty, "ShowBadge");
            borderLbl.SetBinding(IsVisibleProperty, "ShowBadge");
            // The arrow takes its tint from NameTextColor, so it turns white along with the text
            // when the row is selected.
            imgTeamAccordion.SetBinding(MyImage.TintColorProperty, "NameTextColor");
            // Rotation is either 0 or 90, depending on whether the team list is open (see
            // ShowTeams).
            imgTeamAccordion.SetBinding(RotationProperty, "TeamAccordionImageRotation");
            imgTeamAccordion.SetBinding(IsVisibleProperty, "ShowTeamsAccordionImage");
            imgTeamAccordion.SetBinding(HorizontalOptionsProperty, "TeamAccordionLayoutOptions");
            tgrTeams.SetBinding(TapGestureRecognizer.CommandProperty, "ShowTeamsCommand");
            // TeamCount is only set for eligible squad-entry categories, and its visibility
            // follows ShowTeamCount, which is true only when that text is non-empty.
            lblTeamCount.SetBinding(Label.TextProperty, "TeamCount");
            lblTeamCount.SetBinding(Label.TextColorProperty, "NameTextColor");
            lblTeamCount.SetBinding(Label.FontFamilyProperty, "NameFontFamily");
            lblTeamCount.SetBinding(IsVisibleProperty, "ShowTeamCount");
            pvStack.SetBinding(BackgroundColorProperty, "ViewbackgroundColor");
            cvTeamList.SetBinding(RepeaterView.ItemsSourceProperty, "Teams");
            teamStack.SetBinding(IsVisibleProperty, "TeamAccordionVisibility");
            Children.Add(pvStack);
            this.BackgroundColor = Color.White;
            // ShowCategory starts as true in both view model constructors, so the row is visible
            // unless a caller sets it to false.
            this.SetBinding(IsVisibleProperty, "ShowCategory");


        }

    }


    public partial class EventCategoryTeamSubViewModel : BindableBase
    {
        private string _name;
        private string _teamCount;
        private string _badge;
        private string _nameFontFamily;
        private Color _nameTextColor;
        private Color _viewbackgroundColor;
        private bool _selected;
        private bool _showCategory;
        private bool _showTeamsAccordionImage;
        private bool _teamAccordionVisibility;
        private LayoutOptions _teamAccordionLayoutOptions;
        private double _teamAccordionImageRotation;
        private ObservableCollection<EventCategoryTeamViewModel> _teams;

        /// <summary>
        /// Assigned only in the parameterised constructor. The arrow's tap binding executes it.
        /// </summary>
        public DelegateCommand ShowTeamsCommand { get; }
        public int AppId { get; set; }
        public string TeamId { get; set; }
        public string TeamCategoryId { get; set; }
        public string TeamTypeId { get; set; }
        public string CompetitionId { get; set; }
        public string CompetitionName { get; set; }
      
        /// <summary>
        /// Set to "event" when entering a single category or team, or "Multiple" when a new squad
        /// can be created. It stays null when neither case applies.
        /// </summary>
        public string Flag { get; set; }
        public double TeamPrice { get; set; }
        public bool IsEligible { get; set; }

        /// <summary>
        /// Sets only the display defaults. It creates no Teams collection and no command.
        /// </summary>
        public EventCategoryTeamSubViewModel()
        {
            _name = string.Empty;
            _teamCount = string.Empty;
            _badge = string.Empty;
            _nameFontFamily = "Nunito-Regular";
            _nameTextColor = Color.Black;
            _viewbackgroundColor = Color.White;
            _showCategory = true;
            _teamAccordionLayoutOptions = LayoutOptions.End;


        }
        /// <summary>
        /// Works out the display state and the entry target from the competition's entry type and
        /// the caller's eligibility flag. Badge or the set of ids plus Flag are filled in by the
        /// first matching case, and squad categories also get their team list.
        /// </summary>
        public EventCategoryTeamSubViewModel(Common.DisplayCompetitionView Model,Common.TeamcategoryForDash cat, bool isEligible, int appId)
        {
            _name = string.Empty;
            _teamCount = string.Empty;
            _badge = string.Empty;
            _nameFontFamily = "Nunito-Regular";
            _nameTextColor = Color.Black;
            _viewbackgroundColor = Color.White;
            _showCategory = true;
            _teamAccordionLayoutOptions = LayoutOptions.End;
            // Created before either squad loop adds to it.
            Teams = new ObservableCollection<EventCategoryTeamViewModel>();

            AppId = appId;
            ShowTeamsCommand = new DelegateCommand(() => {
                ShowTeams();

            });
            Name = cat.Name;
            // Only these two lines guard against a null Model or Competition. The branches below
            // read Model.Competition directly.
            CompetitionName = Model?.Competition?.Name;
            TeamPrice = Model?.Competition?.EntryPrice ?? 0.00;

            IsEligible = isEligible;

            // The eligible branch differs from the ineligible one in two ways. It can produce a
            // "Full" badge for individual entry, and it sets TeamCount for squad entry.
            if (isEligible)
            {
                if (Model.Competition.CompetitionEntryType == Common.CompetitionEntryType.IndividualEntry)
                {
                    // Cases are checked in order, so a category that is both in the squad and
                    // applied shows "Entered".
                    if (cat.InSquad)
                    {
                        Badge = "Entered";
                    }
                    else if (cat.Applied)
                    {
                        Badge = "Applied";
                    }
                    else if (Model.Competition.DirectEntry && cat.DashTeams.IsNotNullOrEmpty() && cat.DashTeams[0].IsFull)
                    {
                        Badge = "Full";
                    }
                    else if (cat.DashTeams.IsNullOrEmpty() || !Model.Competition.DirectEntry || (cat.DashTeams.IsNotNullOrEmpty() && !cat.DashTeams[0].IsFull))
                    {
                        TeamCategoryId = cat.Id;
                        TeamTypeId = cat.DashTeamTypes[0].Id;
                        CompetitionId = Model.Competition.Id;
                        Flag = "event";
                    }
                }
                else if (Model.Competition.CompetitionEntryType == Common.CompetitionEntryType.SquadEntry)
                {
                    // Counts the category's existing teams, shown as text in the header, for
                    // example "3".
                    int counts = cat.DashTeams.Count;
                    TeamCount = counts.ToString();
                    // A MaxTeamsPerCatergory of 0 means no per-category cap. For example, 2 teams
                    // with a cap of 3 sets Flag "Multiple", but 3 teams with a cap of 3 falls
                    // through to the loop.
                    if (!Model.MaxTeamsReached)
                        if (cat.DashTeams.Count < Model.Competition.MaxTeamsPerCatergory || Model.Competition.MaxTeamsPerCatergory == 0)
                        {
                            TeamCategoryId = cat.Id;
                            TeamTypeId = cat.DashTeamTypes[0].Id;
                            CompetitionId = Model.Competition.Id;
                            Flag = "Multiple";
                        }
                    // Each team becomes a row in the list. Only when nothing was set above does
                    // the first team become the entry target with Flag "event" and its TeamId.
                    // Later iterations skip this because the fields are no longer empty.
                    foreach (var team in cat.DashTeams)
                    {
                        if (TeamCategoryId.IsNullOrEmpty() && TeamTypeId.IsNullOrEmpty() && CompetitionId.IsNullOrEmpty() && Flag.IsNullOrEmpty())
                        {
                            TeamCategoryId = cat.Id;
                            TeamTypeId = cat.DashTeamTypes[0].Id;
                            CompetitionId = Model.Competition.Id;
                            Flag = "event";
                            TeamId = team.Id;
                        }
                        Teams.Add(new EventCategoryTeamViewModel(team));
                    }
                    // The arrow is only shown when at least one team was added.
                    ShowTeamsAccordionImage = Teams.IsNotNullAndEmpty();
                }
            }
            else if (Model.Competition.CompetitionEntryType == Common.CompetitionEntryType.IndividualEntry)
            {
                if (cat.InSquad)
                {
                    Badge = "Entered";
                }
                else if (cat.Applied)
                {
                    Badge = "Applied";
                }
                else if (cat.DashTeams.IsNullOrEmpty() || !Model.Competition.DirectEntry || (cat.DashTeams.IsNotNullOrEmpty() && !cat.DashTeams[0].IsFull))
                {
                    TeamCategoryId = cat.Id;
                    TeamTypeId = cat.DashTeamTypes[0].Id;
                    CompetitionId = Model.Competition.Id;
                    Flag = "event";
                }
            }
            else if (Model.Competition.CompetitionEntryType == Common.CompetitionEntryType.SquadEntry)
            {
                // Same cap rule and team loop as the eligible squad branch, but TeamCount is left
                // empty, so the count label stays hidden.
                if (!Model.MaxTeamsReached)
                    if (cat.DashTeams.Count < Model.Competition.MaxTeamsPerCatergory || Model.Competition.MaxTeamsPerCatergory == 0)
                    {
                        TeamCategoryId = cat.Id;
                        TeamTypeId = cat.DashTeamTypes[0].Id;
                        CompetitionId = Model.Competition.Id;
                        Flag = "Multiple";
                    }
                foreach (var team in cat.DashTeams)
                {
                    if (TeamCategoryId.IsNullOrEmpty() && TeamTypeId.IsNullOrEmpty() && CompetitionId.IsNullOrEmpty() && Flag.IsNullOrEmpty())
                    {
                        TeamCategoryId = cat.Id;
                        TeamTypeId = cat.DashTeamTypes[0].Id;
                        CompetitionId = Model.Competition.Id;
                        Flag = "event";
                        TeamId = team.Id;
                    }
                    Teams.Add(new EventCategoryTeamViewModel(team));
                }
                ShowTeamsAccordionImage = Teams.IsNotNullAndEmpty();
                // With no count label to take the spare space, EndAndExpand lets the arrow itself
                // move to the right edge.
                TeamAccordionLayoutOptions = LayoutOptions.EndAndExpand;
            }
             
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }
        
        public string TeamCount
        {
            get
            {
                return _teamCount;
            }
            set
            {
                SetProperty(ref _teamCount, value);
            }
        }
        public string Badge
        {
            get
            {
                return _badge;
            }
            set
            {
                SetProperty(ref _badge, value);
            }
        }
        public string NameFontFamily
        {
            get
            {
                return _nameFontFamily;
            }
            set
            {
                SetProperty(ref _nameFontFamily, value);
            }
        }
        public Color NameTextColor
        {
            get
            {
                return _nameTextColor;
            }
            set
            {
                SetProperty(ref _nameTextColor, value);
            }
        }
        public Color ViewbackgroundColor
        {
            get
            {
                return _viewbackgroundColor;
            }
            set
            {
                SetProperty(ref _viewbackgroundColor, value);
            }
        }
        /// <summary>
        /// Computed from TeamCount rather than stored, so it has no backing field.
        /// </summary>
        public bool ShowTeamCount
        {
            get
            {
                return TeamCount.IsNotNullAndEmpty();
            }
        }
        /// <summary>
        /// Computed from Badge. Both the badge label and its pill bind to it.
        /// </summary>
        public bool ShowBadge
        {
            get
            {
                return Badge.IsNotNullAndEmpty();
            }
        }
        /// <summary>
        /// Stores the flag, then restyles the row. Selected gives white SemiBold text on the
        /// applied blue background, and deselected restores black Regular text on white. Since
        /// NameTextColor feeds the name, count and arrow tint, all three change together.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                SetProperty(ref _selected, value);
                if (value)
                {
                    NameTextColor = Color.White;
                    ViewbackgroundColor =CustomColors.AppliedBlueColor;
                    NameFontFamily = "Nunito-SemiBold";
                }
                else
                {
                    NameTextColor = Color.Black;
                    ViewbackgroundColor = Color.White;
                    NameFontFamily = "Nunito-Regular";
                }
            }
        }
        public bool ShowCategory
        {
            get
            {
                return _showCategory;
            }
            set
            {
                SetProperty(ref _showCategory, value);
            }
        }
        public ObservableCollection<EventCategoryTeamViewModel> Teams
        {
            get { return _teams; }
            set
            {
                SetProperty(ref _teams, value);
            }
        }
        public double TeamAccordionImageRotation
        {
            get { return _teamAccordionImageRotation; }
            set
            {
                SetProperty(ref _teamAccordionImageRotation, value);
            }
        }
        public bool ShowTeamsAccordionImage
        {
            get { return _showTeamsAccordionImage; }
            set
            {
                SetProperty(ref _showTeamsAccordionImage, value);
            }
        }
        public bool TeamAccordionVisibility
        {
            get { return _teamAccordionVisibility; }
            set
            {
                SetProperty(ref _teamAccordionVisibility, value);
            }
        }
        public LayoutOptions TeamAccordionLayoutOptions
        {
            get { return _teamAccordionLayoutOptions; }
            set
            {
                SetProperty(ref _teamAccordionLayoutOptions, value);
            }
        }
        /// <summary>
        /// Toggles the team list and keeps the arrow in step with it. Opening turns the arrow a
        /// quarter turn to 90 degrees, and closing returns it to 0. Starting from the default
        /// false, the first tap opens the list.
        /// </summary>
        void ShowTeams()
        {
            TeamAccordionVisibility = !TeamAccordionVisibility;
            if (TeamAccordionVisibility)
            {
                TeamAccordionImageRotation = 90; 
            }
            else
            {
               TeamAccordionImageRotation = 0;
            }
        }
    }

}
