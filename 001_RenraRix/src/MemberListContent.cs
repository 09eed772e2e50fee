/*
 * Lets the user move group members between a member list and an invitee list. Each list is an
 * ObservableCollection of WrappedSelectItem shown in its own ListView. Tapping a row stores it in
 * SelectedData; the down arrow then moves it to the invitees, the up arrow moves it back, and both
 * raise ListIteamSelected with that item. Bind loads the group members, leaves out anyone already
 * invited, and shows a message when there are none. After every change, each ListView's
 * HeightRequest is set to its item count times its row height, so each list sizes to its content
 * inside its scrolling frame.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    public class MemberListContent : ContentView
    {
        /// <summary>
        /// Members last passed to Bind; UpIcon_Tapped checks this so that only real group members
        /// go back to the member list when removed from the invitees.
        /// </summary>
        List<JustPlayGroupMember> GroupMembers;
        /// <summary>
        /// Raised after every arrow tap with SelectedData, including when the down arrow finds a
        /// duplicate.
        /// </summary>
        public EventHandler<WrappedSelectItem> ListIteamSelected { get; set; }

        /// <summary>
        /// Row last chosen in either list; both arrows act on it, and it keeps its value after the
        /// lists clear their selection.
        /// </summary>
        public WrappedSelectItem SelectedData;

        StackLayout MembersView;
        StackLayout InviteMemberView;
        StackLayout IteamContainerLayout;

        MyLabel MemberLabel;
        MyLabel InviteLabel;
        InnerScrollView ItemScroll;
        InnerScrollView InvitedItemScroll;

        ListView MembersList;
        ListView InvitedMembersList;

        /// <summary>
        /// Holds only members not yet invited; InvitedMemberList is never cleared by Bind, which is
        /// how earlier invitees stay out of a rebound member list.
        /// </summary>
        ObservableCollection<WrappedSelectItem> MemberList;
        ObservableCollection<WrappedSelectItem> InvitedMemberList;

        public MemberListContent()
        {
            GroupMembers = new List<JustPlayGroupMember>();
            SelectedData = new WrappedSelectItem();

			MembersView = new StackLayout
			{
				Padding = new Thickness(10, 5, 10, 5)
			};

			InviteMemberView = new StackLayout
			{
				Padding = new Thickness(10, 5, 10, 5)
			};

			// Holds the no-members message; it is shown only when Bind receives a null or empty
			// list.
			IteamContainerLayout = new StackLayout
			{
				Padding = 10,
				Spacing = 5,
				BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				IsVisible = false
			};

			MemberLabel = new MyLabel()
			{
				Style = CustomStyles.MyLabelStyle,
				Text = CustomStrings.ManageJustPlay_Members_Label + " - tap to invite",
				TextColor = CustomColors.HeaderStackBgColorHex
			};
            InviteLabel = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "INVITEES - tap to remove",
                TextColor = CustomColors.HeaderStackBgColorHex
            };

			ItemScroll = new InnerScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
            InvitedItemScroll = new InnerScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // RowHeight 25 feeds the height calculations; for example, four members give a
            // HeightRequest of 100.
            MembersList = new ListView
			{
				SeparatorVisibility = SeparatorVisibility.None,
				ItemTemplate = new DataTemplate(typeof(InviteMemberCellView)),
				RowHeight = 25,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
            InvitedMembersList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(InviteMemberCellView)),
                RowHeight = 25,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
			MemberList = new ObservableCollection<WrappedSelectItem>();
            InvitedMemberList = new ObservableCollection<WrappedSelectItem>();

            ItemScroll.Content = MembersList;
            InvitedItemScroll.Content = InvitedMembersList;

			// The selection handlers only record the row; moving happens on the arrow taps.
			MembersList.ItemSelected += MemberSelected_Invoker;
            InvitedMembersList.ItemSelected += InviteMemberSelected_Invoker;

			Grid HeaderGrid = new Grid
			{

				ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
				BackgroundColor = Color.White
			};
			HeaderGrid.Children.Add(MemberLabel, 0, 0);
            Grid InviteHeaderGrid = new Grid
            {

                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }
            };
            InviteHeaderGrid.Children.Add(InviteLabel, 0, 0);

            CustomFrameBorder listBorderFrame = new CustomFrameBorder
			{
				BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 100,
				BorderWidth = 0,
				Radius = 5,
				BorderColor = CustomColors.CustomScreenBackGroundColorHex,
				Content = ItemScroll
			};
            CustomFrameBorder invitedBorderFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 100,
                BorderWidth = 0,
                Radius = 5,
                BorderColor = CustomColors.CustomScreenBackGroundColorHex,
                Content = InvitedItemScroll
            };

			MembersView.Children.Add(new StackLayout
			{
				Children = { HeaderGrid, IteamContainerLayout, listBorderFrame },
				Padding = 0,
				BackgroundColor = Color.White
			});
            InviteMemberView.Children.Add(new StackLayout
            {
                Children = { InviteHeaderGrid, invitedBorderFrame },
                Padding = 0,
                BackgroundColor = Color.White
            });

			MyImage DownArrowIconImage = new MyImage
			{
				TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.DownGreenArrowImageSource,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			TapGestureRecognizer DownIconTapGestureRecognizer = new TapGestureRecognizer();
			DownIconTapGestureRecognizer.Tapped += DownIcon_Tapped;
			DownArrowIconImage.GestureRecognizers.Add(DownIconTapGestureRecognizer);

			MyImage UpArrowIconImage = new MyImage
			{
				TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
				Source = CustomImages.UpGreenArrowImageSource,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			TapGestureRecognizer UpIconTapGestureRecognizer = new TapGestureRecognizer();
			UpIconTapGestureRecognizer.Tapped += UpIcon_Tapped;
			UpArrowIconImage.GestureRecognizers.Add(UpIconTapGestureRecognizer);

			StackLayout iconStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White,
				Orientation = StackOrientation.Horizontal,
				Children = { DownArrowIconImage, UpArrowIconImage }
			};

            StackLayout finalIconStack = new StackLayout
			{
                Padding = 0,
				Children = { MembersView, iconStack, InviteMemberView }
			};

			Content = finalIconStack;
        }

        /// <summary>
        /// Moves SelectedData from the member list to the invitees and resizes both lists.
        /// </summary>
        public void DownIcon_Tapped(object sender,EventArgs e)
        {
            // Duplicates are detected by Value, not by reference, so a fresh wrapper for an
            // already-invited member is rejected. SelectedData starts as an empty item, so tapping
            // before any row is chosen does nothing.
            if (string.IsNullOrEmpty(SelectedData.Value))
                return;
            if(!InvitedMemberList.Any(x=>x.Value==SelectedData.Value))
            {
                MemberList.Remove(SelectedData);
                InvitedMemberList.Add(SelectedData);
            }
            else
            {
                // DisplayAlert is not awaited, so the rest of the method runs while the alert is
                // open.
                Application.Current.MainPage.DisplayAlert("Warning", "Already selected.", "OK");

            }

            // Raised whether the item was moved or rejected as a duplicate.
            if ((ListIteamSelected != null))
				ListIteamSelected(this,SelectedData);

			// Clearing the selection raises ItemSelected with a null item; MemberSelected_Invoker
			// then throws inside its try and returns, so SelectedData still holds the moved item.
			MembersList.SelectedItem = null;
            MembersList.HeightRequest = MemberList.Count * MembersList.RowHeight;
            InvitedMembersList.HeightRequest = InvitedMemberList.Count * InvitedMembersList.RowHeight;
		}

        public void UpIcon_Tapped(object sender, EventArgs e)
        {
            // The item returns to the member list only if it is not already there and its Value
            // matches a MemberId from the last Bind. It is removed from the invitees in every
            // case.
            if (!MemberList.Any(x => x.Value == SelectedData.Value) && this.GroupMembers.Any(x=>x.MemberId==SelectedData.Value))
            {
                MemberList.Add(SelectedData);
            }
            InvitedMemberList.Remove(SelectedData);

			if ((ListIteamSelected != null))
				ListIteamSelected(this, SelectedData);

            InvitedMembersList.SelectedItem = null;
            MembersList.HeightRequest = MemberList.Count * MembersList.RowHeight;
            InvitedMembersList.HeightRequest = InvitedMemberList.Count * InvitedMembersList.RowHeight;
		}

        /// <summary>
        /// Invitee rows get Selected set to false, while member rows get true in
        /// MemberSelected_Invoker.
        /// </summary>
        public void InviteMemberSelected_Invoker(object sender, SelectedItemChangedEventArgs e)
		{            
			try
			{
				// A null item, raised when the selection is cleared, makes the next line throw;
				// the catch then leaves SelectedData unchanged.
				WrappedSelectItem CurrentSelectedItem = (WrappedSelectItem)e.SelectedItem;				
				CurrentSelectedItem.Selected = false;

                SelectedData = CurrentSelectedItem;
			}

			catch (Exception)
			{
				//hides bug where you can scroll and click quick
				return;
			}

		}

        public void MemberSelected_Invoker(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                WrappedSelectItem CurrentSelectedItem = (WrappedSelectItem)e.SelectedItem;
                CurrentSelectedItem.Selected = true;

                SelectedData = CurrentSelectedItem;
            }

            catch (Exception)
            {
                //hides bug where you can scroll and click quick
                return;
            }

        }


		/// <summary>
		/// Replaces the group member snapshot and rebuilds MemberList from it. InvitedMemberList is
		/// kept, so a later Bind lists only members not yet invited.
		/// </summary>
		public void Bind(List<JustPlayGroupMember> Memberlist)
		{
			try
			{
                
				#region bind members in list
                this.GroupMembers.Clear();
                if (Memberlist != null)
                    this.GroupMembers.AddRange(Memberlist);
				IteamContainerLayout.Children.Clear();

                MemberList.Clear();

                // ItemsSource is reassigned only when there are members, so an empty bind leaves
                // the member ListView without a source.
                MembersList.ItemsSource = null;
				if ((Memberlist != null) && (Memberlist.Count != 0))
				{
                    // Ids are compared after StripCollectionName on both sides, so a member
                    // matches an invitee when the stripped forms are equal even if the raw strings
                    // differ.
                    Memberlist = Memberlist.Where(x => !InvitedMemberList.Any(y => y.Value.StripCollectionName() == x.MemberId.StripCollectionName())).ToList();
					for (int j = 0; j < Memberlist.Count; j++)
					{
                        // Each member gets a new wrapper with Name as Text and MemberId as Value.
                        // Because the wrappers are new on every Bind, the arrow handlers compare
                        // by Value.
                        MemberList.Add(new WrappedSelectItem()
						{
							Text = Memberlist[j].Name,
                            Value = Memberlist[j].MemberId
						});
					}

                    MembersList.ItemsSource = MemberList;
                    // The invitee ListView gets its source only here, so it shows nothing until
                    // the first Bind with members.
                    InvitedMembersList.ItemsSource = InvitedMemberList;
					IteamContainerLayout.IsVisible = false;
				}

				else
				{
					// A null or empty list shows the message and leaves MemberList empty.
					IteamContainerLayout.IsVisible = true;
					MyLabel NoTextMessageLabel = new MyLabel
					{
                        Text = CustomStrings.MessageView_No_Member_ErrorMessage,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Style = CustomStyles.MyLabelStyle
					};
					IteamContainerLayout.Children.Add(NoTextMessageLabel);
				}
				#endregion
                // Runs on both paths; with no members the member list's height request becomes 0.
                MembersList.HeightRequest = MemberList.Count * MembersList.RowHeight;
                InvitedMembersList.HeightRequest = InvitedMemberList.Count * InvitedMembersList.RowHeight;

			}

			catch (Exception)
			{
			}
		}
    }
}
