/*
 * Builds a popup that lists groups and acts on the row the user picks. Rows come from the
 * ListDataWithURL list given to the constructor and are drawn with CustomPickerCell. Picking a row
 * first closes the popup on the current page, then acts according to the mode. In the default
 * invite mode it pushes either the full member list or the invite page for that group. After
 * SetupForJoin it raises JoinupHandlers with the row's Title instead, so SetupForJoin must run
 * before the user picks.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.Common;
using System.Collections.Generic;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
	public class AlertListGroups : ContentView
	{       
        private MyButton BackButton;
        public MyLabel TitleLable;
        private ListView GroupList;
        /// <summary>
        /// Held only to pass on to InviteGroupMembers when a group row is picked in invite mode.
        /// </summary>
        private string _ActivityName;
        /// <summary>
        /// Starts true in the constructor, and only SetupForJoin turns it off. It decides whether a
        /// pick navigates or raises JoinupHandlers.
        /// </summary>
        private bool IsForInvite;
        /// <summary>
        /// Raised only in join mode, with the picked row's Title as the argument.
        /// </summary>
        public EventHandler<string> JoinupHandlers { get; set; }

        /// <summary>
        /// The list becomes the ListView source as given, so later changes to it are not re-read.
        /// Each row is 40 units high and has no separator.
        /// </summary>
        public AlertListGroups(List<ListDataWithURL> Groupsdata, string activityName)
		{

            TitleLable= new MyLabel
            {
               Style=CustomStyles.MyHeaderLabelStyle,
                Text = "Add participants",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                TextColor = CustomColors.CustomBlueHex
            };

            BackButton = new MyButton
            {
                Text ="Back",
                Style=CustomStyles.SaveButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            GroupList = new ListView();
            GroupList.ItemTemplate = new DataTemplate(typeof(CustomPickerCell));
            GroupList.VerticalOptions = LayoutOptions.Start;
            GroupList.HorizontalOptions = LayoutOptions.FillAndExpand;
            GroupList.SeparatorVisibility = SeparatorVisibility.None;
            GroupList.BackgroundColor = Color.White;
            GroupList.RowHeight = 40;
            IsForInvite = true;
            GroupList.ItemsSource = Groupsdata;
            GroupList.ItemSelected += GroupList_Onselection;
            _ActivityName = activityName;
            // Closes the popup only when MainPage is a NavigationPage whose current page is a
            // CustomContentPage. Otherwise the cast throws, the exception is swallowed, and the
            // tap does nothing.
            BackButton.Clicked += (sender, e) =>
            {
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
            };

            var outerStackLayout = new StackLayout
            {
                Children = {
                    TitleLable,
                    GroupList,
                    new SeparatorView(), 
                    BackButton
                }
            };

            var outerContentView = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 20,
                Content = new Frame
                {
                    Content = outerStackLayout,
                    OutlineColor = CustomColors.CustomBlueHex,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding = 10
                }
            };

            Content = outerContentView;          
        }

        /// <summary>
        /// Switches the popup to join mode and retitles it to "Join Up". Call it after construction
        /// and before the user picks a row.
        /// </summary>
        public void SetupForJoin()
        {
            try
            {
                IsForInvite = false;
                TitleLable.Text = "Join Up";
            }
            catch (Exception)
            {
            }
        }


        private void GroupList_Onselection(object sender, SelectedItemChangedEventArgs e)
        {
            // The selected item must be a ListDataWithURL. Its Title, Value and JoinupUrl decide
            // where the pick leads.
            var text = ((ListDataWithURL)e.SelectedItem).Title;
            var value = ((ListDataWithURL)e.SelectedItem).Value;
            var joinupUrl = ((ListDataWithURL)e.SelectedItem).JoinupUrl;
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            if (IsForInvite)
            {
                // Only a row titled exactly "All members" opens the full member list. Every other
                // row opens the invite page for that group's Value and JoinupUrl.
                if (text == "All members")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(value, true, true, joinupUrl, _ActivityName));
                }
            }
            else
            {
                // With no subscriber, a pick in join mode only closes the popup.
                if (JoinupHandlers != null) {
                    JoinupHandlers.Invoke(this, text);
                }
            }        
        }
    }
}
