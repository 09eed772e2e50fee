/*
 * Shows one signup sheet and lets the user add group members to it, move players between its
 * signed-up and overflow lists, and pause or resume it. The constructor builds the layout from the
 * passed SignupSheet, wires the two SignupSheetMemberView lists and the buttons to handlers, and
 * fills the label, state button and picker through SetData. Each action handler builds an input
 * model from Settings and Sheet.Id, shows the loading popup while a SignupSheetServices call runs,
 * and on the string "Success" calls UpdateView. UpdateView may reload Sheet from the page below
 * this one on the navigation stack, then pushes the new lists into both member views.
 */
using System;
using System.Collections.Generic;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using RenraRix.ViewModels.Pickers;
using RenraRix.Common;
using RenraRix.Helpers;

namespace RenraRix
{
    public class DisplaySignupSheet : CustomContentPage
    {
        public string InnerId { get; set; }
        public string InnerName { get; set; }
        public SignupSheet Sheet { get; set; }
        /// <summary>
        /// Source decides how UpdateView refreshes Sheet after a change; only two values reload it,
        /// as the switch there shows.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// One loading view is reused by every request; each handler opens it with ShowPopup before
        /// the service call and closes it in a finally block.
        /// </summary>
        private readonly LoadingView ProgressLoadingView;

        private HeaderView MyHeader;
        private MyLabel MaxParticipantLabel;
        private MyButton ChangeStateButton;

        private CustomListPicker PlayerPicker;

        /// <summary>
        /// Both views start from the passed sheet's lists; after each successful change UpdateView
        /// replaces their Players and redraws them.
        /// </summary>
        private SignupSheetMemberView Signup_View;
        private SignupSheetMemberView Overflow_View;

        public DisplaySignupSheet(string innerId, string innerName, SignupSheet sheet, string source)
        {
            ProgressLoadingView = new LoadingView("Loading");

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");

            MaxParticipantLabel = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle
            };

            ChangeStateButton = new MyButton
            {
                Style = CustomStyles.AdminButtonStyle,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex
            };

            PlayerPicker = new CustomListPicker("Select Player");

            InnerId = innerId;
            InnerName = innerName;
            Sheet = sheet;
            Source = source;

            ChangeStateButton.Clicked += ChangeStateButton_Clicked;

            List<ListData> groupMembers = new List<ListData>();

            // Each group member's Text serves as both title and value, so AddMemberButton_Clicked
            // sends that display text to the service as the member.
            foreach (var tempmember in Sheet.GroupMembers)
            {
                groupMembers.Add(new ListData { Title = tempmember.Text, Value = tempmember.Text });
            }

            PlayerPicker.ItemSource(groupMembers);
            // The first member is preselected so Add Member can be pressed without the user
            // opening the picker.
            if (groupMembers.Count > 0)
                PlayerPicker.SetItemValue(groupMembers[0]);

            MyButton AddMemberButton = new MyButton
            {
                Text = "Add Member",
                Style = CustomStyles.SaveButtonStyle
            };
            AddMemberButton.Clicked += AddMemberButton_Clicked;

            // "Signed up" is drawn in blue and "Overflow" in green, each seeded with the sheet's
            // current SignedUp and Overflow lists.
            Signup_View = new SignupSheetMemberView(innerName, "Signed up", CustomColors.CustomBlueHex, sheet.SignedUp);
            Overflow_View = new SignupSheetMemberView(innerName, "Overflow", CustomColors.CustomGreenHex, sheet.Overflow);

            // Each view raises MovePlayer with the names ticked in it, and the handler moves them
            // to the other list: picks from Signed up go to overflow, and picks from Overflow go
            // to signed up.
            Signup_View.MovePlayer += Signup_View_MovePlayer;
            Overflow_View.MovePlayer += Overflow_View_MovePlayer;
            // Both views share one handler, and the upgrade popup opens only when the event value
            // is true.
            Signup_View.ShowSubscriptionUpgradePopup += View_ShowSubscriptionUpgradePopup;
            Overflow_View.ShowSubscriptionUpgradePopup += View_ShowSubscriptionUpgradePopup;

            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Children =
                            {
                                new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Spacing = 0,
                                    Children =
                                    {
                                        new Grid
                                        {
                                            // Columns are a 5 px icon strip, a 15 px gap, a star
                                            // column taking all remaining width for the label, a 5
                                            // px gap, an 80 px button column, then 5 and 15 px of
                                            // right margin. The second grid repeats these widths
                                            // so the picker and Add Member button line up under
                                            // the label and state button.
                                            ColumnDefinitions = new ColumnDefinitionCollection
                                            {
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
                                            },
                                            ColumnSpacing = 0,
                                            RowSpacing = 0,
                                            Children =
                                            {
                                                { new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle }, 0, 0 },
                                                { MaxParticipantLabel, 2, 0 },
                                                { ChangeStateButton, 4, 0 },
                                            }
                                        },
                                        new SeparatorView(),
                                        new Grid
                                        {
                                            ColumnDefinitions = new ColumnDefinitionCollection
                                            {
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                                                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
                                            },
                                            ColumnSpacing = 0,
                                            RowSpacing = 0,
                                            Children =
                                            {
                                                { new BoxView { Style = CustomStyles.FormsTitleNameIconViewStyle }, 0, 0 },
                                                { PlayerPicker, 2, 0 },
                                                { AddMemberButton, 4, 0 },
                                            }
                                        },
                                        new SeparatorView(),
                                        Signup_View,
                                        new SeparatorView(),
                                        Overflow_View,
                                        new SeparatorView()
                                    }
                                }
                            },
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        },
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                },
                Spacing = 0
            };

            UpdateContent();

            Content.SizeChanged += (sender, e) =>
            {
            };

            // SetData runs after the layout is built so the label, the button text and ClassId,
            // and the picker reflect Sheet; it clears and refills the picker filled above.
            SetData();
        }

        private void View_ShowSubscriptionUpgradePopup(object sender, bool e)
        {
            if (e)
            {
                ShowSubscriptionUpgradeView();
            }
        }

        /// <summary>
        /// Moves the players ticked in the overflow list into the signed-up list through
        /// MoveToSignedUp. An empty selection shows "Select member" and sends nothing.
        /// </summary>
        private async void Overflow_View_MovePlayer(object sender, List<string> e)
        {
            try
            {
                if (e.Count == 0)
                {
                    MethodExtensions.ErrorMessage(null, "Select member");
                    return;
                }

                MovePlayersInputModel input = new MovePlayersInputModel();

                // The request carries the current user, the current community id and this sheet's
                // id, alongside the names to move.
                input.UserName = Settings.UserName;
                input.RavenId = Settings.CurrentCommunityId;
                input.SignupSheetId = Sheet.Id;
                input.PlayersToMove = e;

                SignupSheetServices service = new SignupSheetServices();
                string result = "";

                // Closing in finally removes the loading popup even when the request throws; the
                // exception then reaches the outer catch, which shows the generic error.
                ShowPopup(ProgressLoadingView, true);
                try { result = await service.MoveToSignedUp(input); }
                finally { ClosePopup(); }

                // Any reply other than exactly "Success" is treated as a message from the service
                // and shown to the user as it is.
                if (result == "Success")
                {
                    UpdateView();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            catch (Exception) { MethodExtensions.ErrorMessage(null, null); }
        }

        /// <summary>
        /// Mirror of the overflow handler: moves the players ticked in the signed-up list into
        /// overflow through MoveToOverFlow, with the same empty check and popup handling.
        /// </summary>
        private async void Signup_View_MovePlayer(object sender, List<string> e)
        {
            try
            {
                if (e.Count == 0)
                {
                    MethodExtensions.ErrorMessage(null, "Select member");
                    return;
                }

                MovePlayersInputModel input = new MovePlayersInputModel();

                input.UserName = Settings.UserName;
                input.RavenId = Settings.CurrentCommunityId;
                input.SignupSheetId = Sheet.Id;
                input.PlayersToMove = e;

                SignupSheetServices service = new SignupSheetServices();
                string result = "";

                ShowPopup(ProgressLoadingView, true);
                try { result = await service.MoveToOverFlow(input); }
                finally { ClosePopup(); }

                if (result == "Success")
                {
                    UpdateView();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            catch (Exception ex) { await MethodExtensions.ErrorMessage(null, null); }
        }

        /// <summary>
        /// Adds the member currently chosen in the picker to the sheet, using the same request,
        /// popup and result pattern as the move handlers.
        /// </summary>
        private async void AddMemberButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SignupSheetInputModel input = new SignupSheetInputModel();
                input.UserName = Settings.UserName;
                input.RavenId = Settings.CurrentCommunityId;
                input.SignupSheetId = Sheet.Id;
                // If the group has no members nothing was preselected, and a null here lands in
                // the catch and shows the generic error.
                input.Member = PlayerPicker.SelectedItem.Value;
                input.SelfSignup = false;

                SignupSheetServices service = new SignupSheetServices();
                string result = "";

                ShowPopup(ProgressLoadingView, true);
                try { result = await service.AddPlayerSignup(input); }
                finally { ClosePopup(); }

                if (result == "Success")
                {
                    UpdateView();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            catch (Exception ex) { await MethodExtensions.ErrorMessage(null, null); }
        }

        /// <summary>
        /// Refreshes the header row and the picker from the current Sheet. It is called by the
        /// constructor and again by UpdateView after every successful change.
        /// </summary>
        private void SetData()
        {
            // Example: MaxParticipants 0 gives "Max participants: unlimited", and 16 gives "Max
            // participants: 16".
            MaxParticipantLabel.Text = "Max participants: " + (Sheet.MaxParticipants == 0 ? "unlimited" : Sheet.MaxParticipants.ToString());
            ChangeStateButton.Text = Sheet.Paused ? "Resume" : "Pause";
            // ClassId records which state the button reflects so the click handler knows which way
            // to toggle. "1" means paused, with the button reading Resume, and "0" means running,
            // with the button reading Pause.
            ChangeStateButton.ClassId = Sheet.Paused ? "1" : "0";

            // The picker is cleared before the refreshed member list is set, so it drops the
            // entries it showed before.
            PlayerPicker.ItemSource(null);
            List<ListData> members = new List<ListData>();

            foreach (var tempmember in Sheet.GroupMembers)
            {
                members.Add(new ListData { Title = tempmember.Text, Value = tempmember.Text });
            }

            PlayerPicker.ItemSource(members);
            if(members.Count > 0)
                PlayerPicker.SetItemValue(members[0]);
        }

        /// <summary>
        /// Declared async void, so callers go on without waiting; the loading popup is already
        /// closed while any reload here runs.
        /// </summary>
        private async void UpdateView() 
        {
            try
            {
                // Only "tournamentDisplay" and "displayLadder" reload the sheet; any other Source
                // keeps the current Sheet, so the screen is redrawn from the data it already
                // holds.
                switch (Source)
                {
                    case "tournamentDisplay":
                        // Takes the page one below this one on the navigation stack, which must be
                        // a TournamentDisplay; its loadData returns the fresh tournament,
                        // including the sheet. If that page is of another type the cast throws and
                        // the catch below runs.
                        DisplayTournamentView obj = await ((TournamentDisplay)Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]).loadData();
                        InnerName = obj.TournamentName;
                        Sheet = obj.SignupSheet;
                        break;
                    case "displayLadder":
                        // Same as the tournament case, but the page below must be a
                        // PlayerLadderDisplay, and the ladder name and sheet are taken from its
                        // result.
                        DisplayLadderView obj1 = await ((PlayerLadderDisplay)Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]).loadData();
                        InnerName = obj1.LadderName;
                        Sheet = obj1.SignupSheet;
                        break;
                }

                SetData();
                // The member views see the new lists only after these assignments; their own
                // UpdateView calls then redraw them.
                Signup_View.Players = Sheet.SignedUp;
                Overflow_View.Players = Sheet.Overflow;
                Signup_View.UpdateView();
                Overflow_View.UpdateView();
            }
            catch (Exception e)
            {
                // After a failed refresh the error is shown and the page is popped, returning the
                // user to the page below.
                await MethodExtensions.ErrorMessage(null, null);
                Navigation.PopAsync();
            }
        }

        private async void ChangeStateButton_Clicked(object sender, EventArgs e) 
        {
            try
            {
                SignupSheetInputModel input = new SignupSheetInputModel();
                input.UserName = Settings.UserName;
                input.RavenId = Settings.CurrentCommunityId;
                input.SignupSheetId = Sheet.Id;

                // Example: for a paused sheet, SetData set ClassId to "1" and the text to
                // "Resume", so a click sends Paused false. A running sheet has ClassId "0", and a
                // click sends Paused true.
                if (ChangeStateButton.ClassId == "1")
                {
                    input.Paused = false;
                }
                else
                {
                    input.Paused = true;
                }

                SignupSheetServices service = new SignupSheetServices();
                string result = "";

                // On "Success", UpdateView flips the button, because SetData rereads Sheet.Paused,
                // but only for the two reloading Source values.
                ShowPopup(ProgressLoadingView, true);
                try { result = await service.ChangeState(input); }
                finally { ClosePopup(); }

                if (result == "Success")
                {
                    UpdateView();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            catch (Exception ex) { await MethodExtensions.ErrorMessage(null, null); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page leaves the screen.
            GC.Collect();
        }
    }
}
