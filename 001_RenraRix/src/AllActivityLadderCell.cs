/*
 * Builds one ladder row for an activity list: a favourite star on the left, then the ladder name,
 * an Enter button and a lock icon, with a separator below. The item's flags set the button's text,
 * colour and visibility, and decide whether the lock shows. The star is loaded from a
 * ManuallyFavoriteInput built from the current settings and the ladder id. Tapping the row opens
 * the ladder display or the group play page, or shows a subscription lock alert.
 */
using System;
using System.Net.Http;
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Views.Community.SubView;
using Xamarin.Forms;

namespace RenraRix
{
    public class AllActivityLadderCell : ContentView
    {
        public AllActivityLadderCell(LadderDisplayListItem item)
        {

            var L_cellLabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = item.Name, LineBreakMode = LineBreakMode.WordWrap };

            // When HasJoinedButIsNotOnLadder is true, the button reads "awaiting approval", is 30
            // wider, is green and is always visible. Otherwise it shows only if ShowEnterButton is
            // set and GroupPlayId is non-empty, so ShowEnterButton true with an empty GroupPlayId
            // hides it.
            MyButton enterButton = new MyButton
            {
                Text = item.HasJoinedButIsNotOnLadder ? "awaiting approval" : "Enter",
                Style = CustomStyles.ThinAdminButtonStyle,
                WidthRequest = item.HasJoinedButIsNotOnLadder ? CustomStyles.ThinAdminButtonWidth + 30 : CustomStyles.ThinAdminButtonWidth,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = item.HasJoinedButIsNotOnLadder ? CustomColors.IXVODEXGreenColorHex : CustomColors.PrimaryColorHex,
                BorderColor = item.HasJoinedButIsNotOnLadder ? CustomColors.IXVODEXGreenColorHex : CustomColors.PrimaryColorHex,
                IsVisible = item.HasJoinedButIsNotOnLadder ? item.HasJoinedButIsNotOnLadder : item.ShowEnterButton && !String.IsNullOrEmpty(item.GroupPlayId),

            };

            enterButton.ClassId = "1";
            // Both button states open the group play detail page for GroupPlayId, including the
            // "awaiting approval" state. Failures go to CommanException instead of escaping the
            // async handler.
            enterButton.Clicked += async (sender, e) =>
           {
               try
               {
                   await item.GroupPlayId.OpenGroupPlayDetailPage();
               }
               catch (Exception ex)
               {
                   ex.CommanException();
               }
           };
            var lock_img = new MyImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = CustomImages.LockBlackImgSource,
                IsVisible = !item.CanOpenItem
            };

            var tapGestureRecognizer = new TapGestureRecognizer();


            var stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8, 0, 8),
                Spacing = 0,
                Children = { L_cellLabel, enterButton, lock_img }
            };
           
            // Column 0 sizes to the star and column 1 takes the remaining width for the label row.
            // Row 1 holds only the separator.
            Grid grid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    },
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto) },
                    },
                Style = CustomStyles.NewAllActivityGroupPlayCellGridStyle,
                RowSpacing = 0
            };
            var favSubmanually = new FavoriteSubView();

            var manuallyFavoriteInput = new Common.Models.Users.ManuallyFavoriteInput
            {
                CommunityId = Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = item.LadderId,
                UserName = Helpers.Settings.UserName,
                ActivityType = ActivityType.Ladder,
                IsFav = item.IsFavorite
            };
            favSubmanually.LoadData(manuallyFavoriteInput);
            favSubmanually.UpdateImageSize(CustomStyles.ActivityListStarHeight);

            var cellSeparator = new SeparatorView();

            grid.Children.Add(favSubmanually, 0, 0);
            grid.Children.Add(stacklayout, 1, 0);
            grid.Children.Add(cellSeparator, 0, 1);
            // The separator starts in column 0, so spanning two columns draws it under both the
            // star and the label.
            Grid.SetColumnSpan(cellSeparator, 2);

            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                try
                {
                    // Locked items never navigate; they only show the subscription alert. Open
                    // items in Main_Event or On_Going state go to the ladder display, with the
                    // favourite flag read from the input when tapped. Other states fall back to
                    // the group play page only when it has an id and ShowEnterButton is set;
                    // otherwise the tap does nothing.
                    if (item.CanOpenItem)
                    {
                        if (item.LadderState == ActivityState.Main_Event || item.LadderState == ActivityState.On_Going)
                        {
                           await App.Current.MainPage.Navigation.PushAsync(new PlayerLadderDisplay(item.LadderId, null,null, manuallyFavoriteInput.IsFav));
                            return;
                        }
                        else if (item.GroupPlayId.IsNotNullAndEmpty() && item.ShowEnterButton)
                        {
                            await item.GroupPlayId.OpenGroupPlayDetailPage();
                            return;
                        }
                    }
                 else
                    {
                        // The casts require the main page to be a NavigationPage whose current
                        // page is a CustomContentPage. Any other shape throws and is caught below,
                        // so no alert appears.
                        await ((CustomContentPage)((NavigationPage)(Application.Current.MainPage)).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }
                }
                catch (Exception ex) {  }
            };

            grid.GestureRecognizers.Add(tapGestureRecognizer);
            
            Content = grid;
           
        }
    }
}
