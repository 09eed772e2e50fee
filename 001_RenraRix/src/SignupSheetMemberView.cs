/*
 * Shows a collapsible panel of players as checkboxes in two columns, under a header whose tap
 * shows or hides the detail area. The checkbox handlers and the move button share selectedMembers:
 * ticking a box adds that player's name, and the move button passes the list to MovePlayer
 * subscribers. UpdateView clears that list and rebuilds the grid from Players, so it must run
 * again whenever Players changes. The message button opens a message page addressed to every
 * player when a subscription is enabled, and otherwise raises ShowSubscriptionUpgradePopup.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix
{
    public class SignupSheetMemberView : ContentView
    {
        public string InnerName { get; set; }
        public string ActionName { get; set; }
        public List<SignedUpPlayer> Players { get; set; }
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Read once, when the view is built, so the constructor's choice to add or leave out the
        /// message button follows the setting at that moment and does not change later.
        /// </summary>
        bool IsDisablePrivateMessaging = Convert.ToBoolean(Helpers.Settings.CurrentCommunityIsDisablePrivateMessaging);
        /// <summary>
        /// Holds display names (checkbox DefaultText), not player Ids, so two players with the same
        /// name add two equal entries, and unchecking either one removes a single matching entry.
        /// </summary>
        protected List<string> selectedMembers = new List<string>();
        Image IconExpand = new Image { Source = CustomImages.DownArrowImageSource, Style = CustomStyles.ExpandIconViewStyle };
        StackLayout DetailStack = new StackLayout { IsVisible = false, Spacing = 0 };
        /// <summary>
        /// The narrow 5-unit first column holds a white strip on each row, and the two equal star
        /// columns hold alternating players.
        /// </summary>
        Grid MemberGridView = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
            BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
            RowSpacing = 0
        };
        public SignupSheetMemberView(string innerName, string actionName, Color IconColor, List<SignedUpPlayer> players)
        {
            InnerName = innerName;
            ActionName = actionName;
            Players = players;
            var iconView = new BoxView { Style = CustomStyles.LabelAndNextIconCellIconViewStyle, BackgroundColor = IconColor };
            var label = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = ActionName };
            Grid TopGrid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellIconViewWidth, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.GPLabelNameInnerCellWidth, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.SignCountView, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellHeight, GridUnitType.Absolute) },
                    },
                Style = CustomStyles.AllActivityHeaderGridStyle
            };

            TopGrid.Children.Add(iconView);
            // The label goes in column 2 and the expand icon in column 4, so columns 1 and 3 get
            // no child here and act only as fixed-width spacing.
            TopGrid.Children.Add(label, 2, 0);
            TopGrid.Children.Add(IconExpand, 4, 0);
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += IconExpand_Clicked;
            IconExpand.GestureRecognizers.Add(tapGestureRecognizer);
            // One recognizer is attached to both the icon and the whole header, so a tap on either
            // runs the same toggle.
            TopGrid.GestureRecognizers.Add(tapGestureRecognizer);
            var selectGPIconView = new BoxView { Style = CustomStyles.WeatherIconBoxViewStyle, BackgroundColor = Color.White };
            // The text depends on an exact match with "Signed up", so any other ActionName,
            // including one that differs only in case, gives "Move to Signed Up".
            var special = new MyButton { Text = ActionName == "Signed up" ? "Move to Overflow" : "Move to Signed Up", Style = CustomStyles.MovePlayerButtonStyle };
            special.Clicked += MoveButton_Clicked;
            MyMessageButton specialMessageButton = new MyMessageButton();
            TapGestureRecognizer specialMessageButtonTap = new TapGestureRecognizer();
            specialMessageButtonTap.Tapped += MemberMessageButton_Clicked;
            specialMessageButton.GestureRecognizers.Add(specialMessageButtonTap);
            Grid specialMemberGridView = new Grid
            {
                ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellIconViewWidth, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(150, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellHeight, GridUnitType.Absolute) },
                },
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                RowSpacing = 0,
                ColumnSpacing = 5
            };
            specialMemberGridView.Children.Add(selectGPIconView);
            specialMemberGridView.Children.Add(special, 2, 0);
            // When messaging is disabled, column 3 of this row stays empty and the move button
            // keeps its fixed 150-unit slot.
            if (!IsDisablePrivateMessaging)
            {
                specialMemberGridView.Children.Add(specialMessageButton, 3, 0);
            }
            DetailStack.Children.Add(specialMemberGridView);
            DetailStack.Children.Add(new SeparatorView());
            DetailStack.Children.Add(MemberGridView);
            // Runs before Content is assigned, so the member grid is already filled when the panel
            // is first expanded.
            UpdateView();
            var stacklayout = new StackLayout();
            stacklayout.Children.Add(TopGrid);
            stacklayout.Children.Add(DetailStack);
            stacklayout.Spacing = 0;
            Content = stacklayout;
        }
		void MoveButton_Clicked(object sender, EventArgs e)
		{
            // Subscribers receive the live selectedMembers list itself, so later check changes or
            // an UpdateView call also change what they hold.
            if (MovePlayer != null)
            {
                MovePlayer(sender, selectedMembers);
            }
		}
        /// <summary>
        /// Puts even-indexed players in column 1 with a white strip, and odd-indexed players in
        /// column 2, where the row then advances. For example, five players fill row 0 with indexes
        /// 0 and 1, row 1 with 2 and 3, and row 2 with index 4 alone. An empty Players list leaves
        /// the grid empty.
        /// </summary>
        public void UpdateView()
        {
            MemberGridView.Children.Clear();
            int row = 0;
            // Cleared because the old checkboxes are discarded, so their names would otherwise
            // stay selected with no visible box behind them.
            selectedMembers.Clear();
            for (int i = 0; i < Players.Count; i++)
            {

                CheckBox checkBox = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = Players[i].Name, ClassId = Players[i].Id };
                checkBox.CheckedChanged += (sender, e) =>
                { if (e.Value) { selectedMembers.Add((sender as CheckBox).DefaultText); } else { selectedMembers.Remove((sender as CheckBox).DefaultText); } };
                if (i % 2 == 0)
                {
                    var border = new BoxView { Style = CustomStyles.WeatherIconBoxViewStyle, BackgroundColor = Color.White };
                    MemberGridView.Children.Add(border, 0, row);
                    MemberGridView.Children.Add(checkBox, 1, row);
                }
                else
                {
                    MemberGridView.Children.Add(checkBox, 2, row);
                    row++;
                }
            }
        }
        /// <summary>
        /// The arrow image and the visibility flag are switched together, so the arrow always
        /// matches the detail area's state.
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
        public event EventHandler<List<string>> MovePlayer;
        /// <summary>
        /// Shows a loading popup on the current navigation page, pushes a MessageView built from
        /// every player in Players (checked or not), and then closes the popup once the push
        /// completes. With no players, the popup opens and closes straight away and no page is
        /// pushed.
        /// </summary>
        public async void MemberMessageButton_Clicked(object sender, EventArgs e)
        {
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                var currentPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                currentPage.ShowPopup(ProgressLoadingView, true);
                if ( Players.Count > 0)
                {
                    SendMessageInput inputMessage = new SendMessageInput();
                    inputMessage.nameList = new List<string>();
                    inputMessage.CommunityRavenId = Helpers.Settings.CurrentCommunityId;
                    inputMessage.communityName = Helpers.Settings.CurrentCommunityName;
                    // Identifies where the message came from, using InnerName rather than the
                    // header text ActionName.
                    inputMessage.activity = "Sent from " + InnerName;
                    inputMessage.UserName = Helpers.Settings.UserName;
                    List<member> memberlist = new List<member>();
                    foreach (var player in Players)
                    {
                        member member = new member();
                        // Each member pairs the player's Id as Key with the display name as Value.
                        member.Key = player.Id;
                        member.Value = player.Name;
                        memberlist.Add(member);
                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new MessageView(inputMessage, memberlist, false, false, null, null, null, null, null, null));
                }
                currentPage.ClosePopup();
            }
            else
            {
                if (ShowSubscriptionUpgradePopup != null)
                {
                    // Raised with true and this view as sender, and no loading popup is shown on
                    // this path.
                    ShowSubscriptionUpgradePopup(this, true);
                }
            }
        }
        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
    }
}
