/*
 * Builds a centred popup card that shows a challenge's tracker details with a Cancel button. The
 * constructor creates every label up front, with the syncing and activity-type sections hidden.
 * LoadData then fills in the category text and reveals those sections according to the
 * ChallengeModel passed in. Cancel asks the page currently shown in the navigation stack to close
 * the popup, so the popup depends on being hosted by such a page.
 */
using System;
using RenraRix.Api.Models.Challenges;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;
using Border = Xamarin.Forms.PancakeView.Border;
using Xamarin.Forms;

namespace RenraRix.Views.Challenges.SubView
{
    public class TrackerDetailPopup : ContentView
    {
        private readonly MyLabel lblHeader;
        private readonly MyLabel lblcategoryHeader;
        private readonly MyLabel lblSyncHeader;
        private readonly MyLabel lblSyncDetail;
        private readonly MyLabel lblValidActivityHeader;
        private readonly MyLabel lblValidActivityDetail;
        private readonly MyButton btnCancel;
        private readonly Grid gridButton;
        public TrackerDetailPopup()
        {
            lblHeader = new MyLabel
            {
                Margin = new Thickness(0, 10, 0, 10),
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Tracker Info"
            };

            lblcategoryHeader = new MyLabel
            {
                Margin = new Thickness(0, 10, 0, 0),
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "Nunito-Regular"
            };
            // Both syncing labels start hidden, and LoadData shows them together for daily
            // challenges.
            lblSyncHeader = new MyLabel
            {
                Margin = new Thickness(0, 10, 0, 0),
                Style = CustomStyles.MyHeaderLabelStyle,
                IsVisible = false,
                Text = "Syncing"
            };
            lblSyncDetail = new MyLabel
            {
                Margin = 0,
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "Nunito-Regular",
                IsVisible = false,
                Text = "Please make sure you have synced your device. We will only retrieve data that covers a full 24 hour period.ie yesterday"
            };

            // Starts hidden; LoadData reveals this pair and supplies the detail text.
            lblValidActivityHeader = new MyLabel
            {
                Margin = new Thickness(0, 10, 0, 0),
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Valid activity types:",
                IsVisible = false
            };
            lblValidActivityDetail = new MyLabel
            {
                Margin = new Thickness(0,0,0,0),
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "Nunito-Regular",
                IsVisible = false
            };
            btnCancel = new MyButton
            {
                Text = "Cancel",
                Style = CustomStyles.SaveButtonStyleforTeam,
                TextColor = CustomColors.CustomLabelColor,
                BorderColor = CustomColors.CustomLabelColor,
                FontSize = CustomFonts.H5
            };

            // Three equal star columns with Cancel placed in the last one, so the button takes
            // about a third of the width at the right.
            gridButton = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                ColumnSpacing = 10,
                Margin = new Thickness(10, 10, 10, 10)
            };
            gridButton.Children.Add(btnCancel, 2, 0);
            var stack = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 10),
                Spacing = 5,
                Children =
                {
                    lblHeader,
                    new ColoredSeparatorView(CustomColors.DarkGrayColor),
                    lblcategoryHeader,
                    lblSyncHeader,lblSyncDetail,
                    lblValidActivityHeader,lblValidActivityDetail,
                    new ColoredSeparatorView(CustomColors.DarkGrayColor)
                    {
                        Margin=new Thickness(0,10,0,0)
                    },
                    gridButton
                }
            };
            var parent = new PancakeView
            {
                Content = stack,
                BackgroundColor = Color.White,
                Border = new Border() { Color = CustomColors.LightGrayColor, Thickness = 2 },
                CornerRadius = 10
            };

            // The outer view centres the card in the space the popup host gives it, with 10 units
            // of padding around it.
            Content = new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 10, 10, 10),
                Content = parent
            };

            btnCancel.Clicked += BtnCancel_Clicked;
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // MainPage is cast to NavigationPage, so any other MainPage type throws and ends
                // in the catch below; pages implementing ICustomContentPage are closed through the
                // interface first.
                if (((NavigationPage)Application.Current.MainPage).CurrentPage is ICustomContentPage view)
                {
                    view.ClosePopup();
                }
                else
                {
                    (((NavigationPage)Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {
                // Handles both an invalid cast and a current page that is neither type, where the
                // as-cast yields null and the ClosePopup call throws; the exception goes to
                // ExceptionHelper and the popup stays open.
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Sections are only ever switched on here, never off, so reusing one popup for a second
        /// model keeps any sections shown by the first, while the category text is replaced on each
        /// call. A null Model throws on the first line.
        /// </summary>
        public void LoadData(ChallengeModel Model)
        {
            lblcategoryHeader.Text = Model.TrackerInfo;
            if (Model.IsDaily)
            {
                lblSyncHeader.IsVisible = lblSyncDetail.IsVisible = true;
            }
            // A value such as "Running, Walking" that passes IsNotNullOrEmpty shows the header and
            // is copied as is into the detail label; otherwise both stay as they were, including
            // any text from an earlier call.
            if (Model.TrackerActivityTypes.IsNotNullOrEmpty())
            {
                lblValidActivityHeader.IsVisible = lblValidActivityDetail.IsVisible = true;
                lblValidActivityDetail.Text = Model.TrackerActivityTypes;
            }
        }
    }
}
