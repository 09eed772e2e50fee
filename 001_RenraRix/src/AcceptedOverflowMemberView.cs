/*
 * Shows one collapsible group of players, titled by the action name, whose checked players can be
 * sent to a service that moves them between the accepted and overflow lists. The constructor
 * builds a header row (title, count, expand arrow) above a hidden detail stack holding an action
 * row and a two-column checkbox grid, and tapping the header toggles that stack. Callers assign
 * members and then call SetMember, which rebuilds the checkboxes and clears the selection that the
 * checkbox handlers keep in selectedMembers. ActionButton_Clicked sends that selection with
 * JustPlayId and CommunityId to the service and reports through SuccessAction or FailAction.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class AcceptedOverflowMemberView : ContentView
    {
        /// <summary>
        /// Source list for SetMember; changing it shows nothing new until SetMember runs again.
        /// </summary>
        public List<PlayerInput> members { get; set; }
        /// <summary>
        /// One loading view, reused as the popup for every move request.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        public string JustPlayId { get; set; }

        /// <summary>
        /// Ids (the checkbox ClassId values) of the checked members; the checkbox handlers add and
        /// remove them, SetMember clears them, and the action button sends them as PlayerIds.
        /// </summary>
        protected List<string> selectedMembers = new List<string>();
        private Grid MemberGridView;
        private MyButton countLabel;
        private Grid ActionCell;
        private StackLayout DetailStack;
        private Image IconExpand;
        public string CommunityId { get; set; }

        /// <summary>
        /// Raised with a fixed message when the service returns "Success"; FailAction carries
        /// either the service text or a validation message.
        /// </summary>
        public event EventHandler<string> SuccessAction;
        public event EventHandler<string> FailAction;
        public string justplaydate { get; set; }

        /// <summary>
        /// Compared with "Overflow" to pick both the button caption and the service call, so the
        /// two stay in step.
        /// </summary>
        private string ActionName { get; set; }
        public AcceptedOverflowMemberView(string _ActionName, Color IconColor)
        {
            // Two equal star columns; SetMember fills them left then right, giving one row per two
            // members.
            MemberGridView = new Grid
            {
                ColumnDefinitions = {
                                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            },
                RowSpacing = 0,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                Padding = 10,
            };


            countLabel = new MyButton
            {
                Style = CustomStyles.GroupPlayTeamPlayCountButtonStyle,
                Text = "0",
            };

            // Action row: a fixed-width leading cell, a stretching middle, a 140-wide button
            // column and a 5-wide right margin. Hidden until SetMember shows it for an arranger
            // with members.
            ActionCell = new Grid
            {
                ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellIconViewWidth, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(140, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    },
                RowSpacing = 0,
                ColumnSpacing = 5,
                IsVisible = false,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex

            };

            // Collapsed by default; IconExpand_Clicked shows or hides it.
            DetailStack = new StackLayout
            {
                Spacing = 0,
                IsVisible = false
            };

            IconExpand = new Image
            {
                Style = CustomStyles.ExpandIconViewStyle,
                Source = CustomImages.DownArrowImageSource
            };

            ActionName = _ActionName;

            var ProgressView = new BoxView
            {
                Style = CustomStyles.LabelAndNextIconCellIconViewStyle,
                BackgroundColor = IconColor
            };

            var InviteTitleLable = new MyLabel
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                Text = ActionName,
            };

            var ActionBtn = new MyButton { Style = CustomStyles.CancelButtonStyle };

            ActionBtn.Clicked += ActionButton_Clicked;

            // The "Overflow" group offers moving to accepted and any other name offers moving to
            // overflow, matching the call chosen in ActionButton_Clicked.
            if (ActionName == "Overflow")
            {
                ActionBtn.Text = "Move to Accepted";
            }
            else
            {
                ActionBtn.Text = "Move to Overflow";
            }

            var grid = new Grid
            {
                ColumnDefinitions = {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.GroupPlayTeamPlayCountWidth, GridUnitType.Absolute) },
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellHeight, GridUnitType.Absolute) },
                                },
                RowDefinitions = { new RowDefinition { Height = new GridLength(CustomStyles.FormsIconViewSize, GridUnitType.Absolute) } },
                Style = CustomStyles.AllActivityHeaderGridStyle,
                Padding = 10
            };

            grid.Children.Add(InviteTitleLable, 0, 0);                
            grid.Children.Add(countLabel, 1, 0);
            grid.Children.Add(IconExpand, 2, 0);

            var imgTapGestureRecognizer = new TapGestureRecognizer();
            imgTapGestureRecognizer.Tapped += IconExpand_Clicked;
            IconExpand.GestureRecognizers.Add(imgTapGestureRecognizer);
            // The same recognizer is attached to both the icon and the header row, so a tap
            // anywhere on the header toggles the details.
            grid.GestureRecognizers.Add(imgTapGestureRecognizer);

            BoxView aView = new BoxView { Style = CustomStyles.WeatherIconBoxViewStyle, BackgroundColor = Color.White };
            // Added with no position, so it sits in column 0, row 0, the leading cell of the
            // action row.
            ActionCell.Children.Add(aView);
            ActionCell.Children.Add(ActionBtn, 2, 0);


            DetailStack.Children.Add(ActionCell);
            DetailStack.Children.Add(new SeparatorView());
            DetailStack.Children.Add(MemberGridView);

            Content = new StackLayout
            {
                Children = {
                    grid                     
                    , DetailStack
                    , new DoubleSeparatorView()
                },
                Spacing = 0
            };
        }
        /// <summary>
        /// Checks, in order, that at least one member is selected and that JustPlayId is set,
        /// raising FailAction with a message otherwise; in those cases no service call is made.
        /// </summary>
        public async void ActionButton_Clicked(object sender, EventArgs e)
        {
            if (selectedMembers.Count > 0)
            {
                if (!string.IsNullOrEmpty(JustPlayId))
                {
                    MoveJustPlayMember data = new MoveJustPlayMember();
                    data.CommunityId = CommunityId;
                    data.PlayerIds = selectedMembers;
                    data.JustPlayId = JustPlayId;
                    data.UserName = Settings.UserName;

                    JustPlayServices service = new JustPlayServices();

                    // The loading popup is shown on the current page of the main NavigationPage,
                    // cast to CustomContentPage, and closed once the awaited call returns.
                    string result = "";

                    ((Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage).ShowPopup(ProgressLoadingView, true);

                    // Direction is the opposite of the group name: members of the "Overflow" group
                    // go to accepted, and members of any other group go to overflow.
                    if (ActionName != "Overflow")
                    {
                        result = await service.MoveToOverFlow(data);
                    }
                    else
                    {
                        result = await service.MoveToAccepted(data);
                    }

                    ((Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage).ClosePopup();
                    // Only the exact text "Success" counts as success; any other returned string
                    // goes unchanged to FailAction as the message.
                    if (result == "Success")
                    {
                        SuccessAction(this, "Successfully updated");
                    }
                    else
                    {
                        FailAction(this, result);
                    }
                }
                else
                {
                    FailAction(this, "Sorry! data not found");
                }
            }
            else
            {
                FailAction(this, "Please select member");
            }
        }
        
        /// <summary>
        /// Flips detail visibility and swaps the arrow: down while collapsed, up while expanded.
        /// </summary>
        private void IconExpand_Clicked(object sender, EventArgs e)
        {     
            if (DetailStack.IsVisible)
            {
                IconExpand.Source = CustomImages.DownArrowImageSource;
                DetailStack.IsVisible = false;
            }
            else
            {
                IconExpand.Source = CustomImages.UpArrowImageSource;
                DetailStack.IsVisible = true;
            }
        }

        /// <summary>
        /// Rebuilds the grid from members and resets the selection, since the old checkboxes and
        /// their ids are discarded. isArranger enables the checkboxes and shows the action row;
        /// otherwise the list is read-only.
        /// </summary>
        public void SetMember(bool isArranger)
        {
            MemberGridView.Children.Clear();
            selectedMembers.Clear();
            if (members != null)
            {
                // The count shows the number of members, and "0" when the list is null or empty.
                countLabel.Text = members.Count.ToString();
                if (members.Count>0)
                {
                    int r = 0;
                    int c = 0;
                    foreach (var m in members)
                    {
                        // ClassId carries the member id, so the handler can add it to or remove it
                        // from selectedMembers without a lookup.
                        var chk = new Controls.CheckBox
                        {
                            Style = CustomStyles.MyCheckBoxStyle,
                            DefaultText = m.Name,
                            IsEnabled = isArranger,
                            ClassId = m.Id
                        };
                        chk.CheckedChanged += (object sender, EventArgs<bool> e) =>
                        {
                            if (e.Value == true)
                            {
                                selectedMembers.Add((sender as Controls.CheckBox).ClassId);
                            }
                            else
                            {
                                selectedMembers.Remove((sender as Controls.CheckBox).ClassId);
                            }
                        };
                        // r counts members and c counts rows: an even r goes to column 0 of row c,
                        // an odd r goes to column 1 and then c moves on. For three members this
                        // gives (0,0), (1,0), then column 0 of row 1.
                        if (r % 2 == 0) //set odd
                        {
                            BoxView aView = new BoxView { Style = CustomStyles.WeatherIconBoxViewStyle, BackgroundColor = Color.White };
                            MemberGridView.Children.Add(chk, 0, c);
                        }
                        else
                        { 
                            MemberGridView.Children.Add(chk, 1, c);
                            c++;//after set even goto new row
                        }
                        r++;

                    }
                    
                    // The action row appears only for an arranger, and only when at least one
                    // member exists.
                    if (isArranger)
                    {
                        ActionCell.IsVisible = true;
                    }
                    else
                    {
                        ActionCell.IsVisible = false;
                    }
                }
                else
                {
                    countLabel.Text = "0";
                    ActionCell.IsVisible = false;
                }
            }
            else
            {
                countLabel.Text = "0";
                ActionCell.IsVisible = false;
            }
        }
    }
}
