/*
 * Shows a framed popup listing option strings under a title, with a Back button beneath. Choosing
 * a row closes the popup on the current page and passes the row's text to ActionHandlers; Back
 * only closes it. Both closing paths assume the main page is a NavigationPage whose current page
 * is a CustomContentPage.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace RenraRix
{
    public class PaymentOptionsList : ContentView
    {
        /// <summary>
        /// Stays empty until SetupForJoin sets its text.
        /// </summary>
        public MyLabel TitleLable;
        MyButton BackButton;
        ListView GroupList;
        string _ActivityName;

        /// <summary>
        /// Receives this control as sender and the chosen row's text.
        /// </summary>
        public EventHandler<string> ActionHandlers { get; set; }

        public PaymentOptionsList(List<string> Groupsdata)
        {
            TitleLable = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                TextColor = CustomColors.CustomBlueHex ,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            };

            BackButton = new MyButton()
            {
                Text = "Back",
                Style = CustomStyles.SaveButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            GroupList = new ListView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.White,
                RowHeight = 40
            };

            // Rows show each string through the ListView's default cell.
            GroupList.ItemsSource = Groupsdata;
            GroupList.ItemSelected += GroupList_Onselection;
            BackButton.Clicked += (sender, e) =>
            {
                // If the main page is of another type, the cast throws and is swallowed, so Back
                // then does nothing.
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception err) { }
            };

            var formslay = new StackLayout()
            {
                Children = { TitleLable, GroupList, new SeparatorView(), BackButton }
            };


            // Wraps the list in a centred white frame with 20-unit outer padding; the outline
            // takes the saved theme colour, with CustomBlueHex passed as the fallback.
            this.Content = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 20,
                Content = new Frame
                {
                    OutlineColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding = 10,
                    Content = formslay
                }
            };
        }
        public void SetupForJoin()
        {
            try
            {
                TitleLable.Text = "Payments";
            }
            catch (Exception err) { }
        }
        void GroupList_Onselection(object sender, SelectedItemChangedEventArgs e)
        {
            var _ListData = e.SelectedItem.ToString();
            // Without a handler the selection is ignored and the popup stays open; with one, the
            // popup closes before the handler receives the text.
            if (ActionHandlers != null)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ActionHandlers.Invoke(this, _ListData);
            }
        }
    }
}
