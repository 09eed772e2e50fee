/*
 * Builds a popup panel that shows team point details in a list, with a hidden "No matching records
 * found" label and a close icon below the bordered list frame. The whole view tree is built in
 * code when the view is constructed. A host fills it through LoadData. Tapping the close icon asks
 * the current page of the app's NavigationPage to close its popup, then clears the list so that
 * the next LoadData call supplies fresh rows.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
namespace RenraRix
{
    public class PointTableTeamSubView : ContentView
    {
        MyImage closeImage;
        CustomListView lvPointTable;
        MyLabel NoRecordFoundLabel;
        StackLayout NoRecordFoundLabelSL;
        StackLayout activityMainSL;
        TapGestureRecognizer closeTGR;
        public PointTableTeamSubView()
        {
            _InitializeView();
        }
        private void _InitializeView()
        {
            // The close icon is 10 units smaller than the search view height on both sides, and
            // its top margin of 20 separates it from the frame above it.
            closeImage = new MyImage { Source = CustomImages.BlackCrossImageSource,
                HeightRequest = CustomStyles.SearchViewHeight - 10, WidthRequest = CustomStyles.SearchViewHeight - 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0,20,0,0),
                TintColor = Color.Black};
             
              // PointTableTeamCellView renders each row, and HasUnevenRows lets each cell size
              // itself. Selection is turned off, so the rows are display only.
              lvPointTable = new CustomListView { ItemTemplate = new DataTemplate(typeof(PointTableTeamCellView)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None, HasUnevenRows = true,IsEnableVerticalScrollIndicator = false,IsSelectable = false};
            NoRecordFoundLabel = new MyLabel
            {
                Text = "No matching records found",
                Style = CustomStyles.MyLabelStyle
            };
            // The label container starts hidden, and only LoadData changes its visibility
            // afterwards.
            NoRecordFoundLabelSL = new StackLayout { Padding=0,Spacing=0,VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand,IsVisible = false};
            closeTGR = new TapGestureRecognizer();
            NoRecordFoundLabelSL.Children.Add(NoRecordFoundLabel);
            closeTGR.Tapped += CloseTGR_Tapped;
            closeImage.GestureRecognizers.Add(closeTGR);
            // The list and the no-record label share one white stack, so whichever is shown sits
            // in the same place inside the bordered frame.
            activityMainSL = new StackLayout { Padding = new Thickness(0,3,0,0), Spacing = 0, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            activityMainSL.Children.Add(lvPointTable);
            activityMainSL.Children.Add(NoRecordFoundLabelSL);
            CustomFrameBorder CFBOtter = new CustomFrameBorder
            {
                Padding = 5,
                Radius = 5,
                BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                BorderWidth = 1,
                Content = activityMainSL,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            StackLayout slActivity = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent, Margin = 0 };
            slActivity.Children.Add(CFBOtter);
            slActivity.Children.Add(closeImage);
            // On iOS devices that report a notch, the top padding is 45 instead of 15, so the
            // panel clears the notch area.
            ContentView cVImage = new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = DeviceInfo.Platform == DevicePlatform.iOS && DependencyService.Get<IDevice>().deviceHasNotch()
                     ? new Thickness(5, 45, 5, 5)
                       : new Thickness(5, 15, 5, 5),
                Content = new Frame { 
                    Content = slActivity,
                    OutlineColor = Color.Transparent,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center, 
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    Padding = 5
                },
            };
            Content = cVImage;
        }
        public void LoadData(List<Common.PointDetail> teamPointDetails)
        {
            try
            {
                // A null list is accepted here, but the Count read on the next line then throws,
                // and ExceptionHelper handles that exception.
                lvPointTable.ItemsSource = teamPointDetails;
                NoRecordFoundLabelSL.IsVisible = teamPointDetails.Count == 1;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Both casts assume MainPage is a NavigationPage whose current page is a
        /// CustomContentPage. If either cast fails, the list is not cleared, because that step
        /// comes after the ClosePopup call.
        /// </summary>
        private void CloseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                ((ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                lvPointTable.ItemsSource = null;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
