/*
 * Builds, in code, a popup body warning that approving locks the opposition team sheet. It holds a
 * "Don't show again" checkbox and Cancel and OK buttons. Cancel closes the popup through the
 * current page of the app's NavigationPage. OK reports the checkbox state through CheckBoxClick.
 * IndicatorContentView is a translucent busy overlay stacked over the content, hidden until a host
 * shows it.
 */
using System;
using Plugin.Settings;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix.Views.Teams.SubView
{
    public class ApprovingTeamSheetWarningView : ContentView
    {
        /// <summary>
        /// The OK handler only tests this for subscribers; its presence decides whether
        /// CheckBoxClick is raised.
        /// </summary>
        public EventHandler OkClick;
        /// <summary>
        /// Receives the OK button as sender and whether "Don't show again" is ticked.
        /// </summary>
        public EventHandler<bool> CheckBoxClick;
        RenraRix.Controls.CheckBox checkDontShowAgain;
        /// <summary>
        /// Public so a host can set IsVisible to show the spinner overlay while work runs; it
        /// starts hidden.
        /// </summary>
        public ContentView IndicatorContentView;

        MyLabel DiscriptionLabel;
        MyButton OkButton;
        MyButton CancelButton;
        public ApprovingTeamSheetWarningView()
        {
            checkDontShowAgain = new RenraRix.Controls.CheckBox
            {
                Style=CustomStyles.MyCheckBoxStyle,
                DefaultText="Don't show again",
                Margin = new Thickness(20,0,20,0)
            };
            DiscriptionLabel = new MyLabel
            {
                Text = "By clicking approve, you are confirming that you are happy with the opposition's team sheet, in line with the competition organisers regulations. This will also lock the opposition team sheet to further changes.",
                FontSize = CustomFonts.H4,
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment=TextAlignment.Center,
                Style=CustomStyles.TeamLabelStyle,
                Margin=new Thickness(20,20,20,5)
            };
            // ClassId marks this button as the approve action for code that inspects the sender.
            OkButton = new MyButton
            {
                Text = "OK",
                ClassId = "Approved",
                CornerRadius = 0,
                BorderColor=Color.Black,
                BorderWidth=1,
                FontSize=CustomFonts.H2,
                TextColor = Color.Black,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                FontFamily="Nunito-Regular"
            };
            CancelButton = new MyButton
            {
                Text = "Cancel",
                CornerRadius = 0,
                BorderColor=Color.Black,
                BorderWidth=1,
                FontSize=CustomFonts.H2,
                TextColor = Color.Black,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                FontFamily="Nunito-Regular"
            };
            var horizontalLineView = new BoxView { HeightRequest = 1, BackgroundColor = CustomColors.CustomDarkGrayBackgroundHex, Margin=new Thickness(0,10,0,20) };
            var horizontalLineView2 = new BoxView { HeightRequest = 1, BackgroundColor = CustomColors.CustomDarkGrayBackgroundHex, Margin = new Thickness(0, 20, 0, 10) };




            // Handlers are attached once here, for the lifetime of the view.
            OkButton.Clicked += OkButtonClick;
            CancelButton.Clicked += CancelButtonClick;



            // Two equal star columns put Cancel on the left and OK on the right.
            var btncontent = new Grid
            {

                Padding = 5,
                ColumnDefinitions =
                        {
                         new ColumnDefinition{},
                         new ColumnDefinition{},
                        },
                Margin = new Thickness(20, 0, 20, 20)
            };
            btncontent.Children.Add(CancelButton, 0, 0);
            btncontent.Children.Add(OkButton, 1, 0);
            var popupContent = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing=15,
                Children = {
                             DiscriptionLabel,
                             horizontalLineView,
                             checkDontShowAgain,
                             horizontalLineView2,
                             btncontent
                            },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var Indicator = new ActivityIndicator() { IsRunning = true, IsVisible = true };
            var content = new ContentView()
            {
                Content = popupContent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The #33000000 ARGB value is black at alpha 0x33, about 20 percent, so the content
            // stays visible under the spinner.
            IndicatorContentView = new ContentView()
            {
                Content = Indicator,
                BackgroundColor = Color.FromHex("#33000000"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            // A single star row lets both children share cell (0,0). The overlay is added after
            // the content, so it draws on top.
            var grid = new Grid
            {
                RowDefinitions = {
                                   new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                                }
            };
            grid.Children.Add(content, 0, 0);
            grid.Children.Add(IndicatorContentView, 0, 0);
            // IsClippedToBounds keeps the children inside the rounded corners. Padding 1 leaves
            // room for the 1-wide border.
            var MainFrame = new CustomFrameBorder
            {
                Content = grid,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Radius = 10,
                BorderWidth = 1,
                BorderColor = CustomColors.CustomDarkGrayBackgroundHex,
                IsClippedToBounds = true,
                Padding=1
            };

            // Padding 30 insets the frame from the popup edges. iOS also gets a 10 top and bottom
            // margin.
            var MainstackLayout = new StackLayout
            {
                Children = { MainFrame },
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 30,
                Margin = Device.RuntimePlatform == "iOS" ? new Thickness(0, 10, 0, 10) : 0
            };
            Content = MainstackLayout;
        }

        void CancelButtonClick(object sender, EventArgs e)
        {
            // Requires the main page to be a NavigationPage, or this cast throws. Its current page
            // must be a CustomContentPage that owns the popup.
            var mainpage = (NavigationPage)Application.Current.MainPage;
            var currentPage = mainpage.CurrentPage as CustomContentPage;
            currentPage.ClosePopup();

        }
        void OkButtonClick(object sender, EventArgs e)
        {
            // The button is forwarded as the event sender.
            MyButton mybutton = sender as MyButton;
            // CheckBoxClick is raised only when OkClick has a subscriber, so a host must attach
            // both handlers.
            if (OkClick.IsNotNull())
            {
                CheckBoxClick.Invoke(mybutton, checkDontShowAgain.Checked);
            }
        }
    }
}
