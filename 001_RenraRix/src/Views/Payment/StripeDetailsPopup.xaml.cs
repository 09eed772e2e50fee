/*
 * Shows a popup card that lets a merchant start receiving payments through Stripe. The card shows
 * the merchant's current email in an entry checked by an email validator behavior, with Activate
 * and Back buttons. Activate fetches a Stripe key and opens the device browser at Stripe Connect's
 * OAuth authorize page, with a redirect to a callback path on the app's server. Back closes the
 * popup through the CustomContentPage currently on top of the main navigation stack.
 */
using RenraRix.Common;
using RenraRix.Common.Helpers;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Payment
{
    public class StripeDetailsPopup : ContentView
    {
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        public EventHandler<bool> Connect_Clicked;
        //UI Controls
        MyLabel TitleLable = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Start receiving payments", HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, TextColor = CustomColors.CustomBlueHex };
        Grid ButtonGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, ColumnSpacing = 15, RowSpacing = 0, Padding = 15, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        MyButton CancelButton = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Back" };
        MyButton SendRequestButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Activate" };
        /// <summary>
        /// The title takes the 3-star first column, and the Auto second column is sized to whatever
        /// content it holds.
        /// </summary>
        Grid grdHeader = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) } }, Padding = 0, ColumnSpacing = 5 };
        MerchantListItem MerchantDetail { get; set; }
        MyEntry StripeEmail = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Stripe email id" };
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();

        /// <summary>
        /// Builds the card around the merchant's current email; mli must not be null, since its
        /// CurrentEmail is read directly.
        /// </summary>
        public StripeDetailsPopup(MerchantListItem mli)
        {
            MerchantDetail = mli;
            grdHeader.Children.Add(TitleLable, 0, 0);
            ButtonGrid.Children.Add(SendRequestButton, 0, 0);
            ButtonGrid.Children.Add(CancelButton, 1, 0);
            SendRequestButton.Clicked += SendRequestButton_Clicked;
            CancelButton.Clicked += (object sender, EventArgs e) =>
            {
                try
                {
                    // Closing goes through the page on top of the navigation stack, so the main
                    // page must be a NavigationPage whose current page is a CustomContentPage;
                    // otherwise the cast throws, the catch ignores it and the popup stays open.
                    var page = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                    page.ClosePopup();
                }
                catch (Exception ex)
                {
                }
            };

            StripeEmail.Behaviors.Add(EmailBehav);

            StripeEmail.Text = mli.CurrentEmail;
            // An outer padded ContentView fills the popup area, and a centered white Frame with
            // the theme outline color wraps the title row, the labeled email entry and the button
            // row.
            Content = new ContentView
            {
                Content = new Frame
                {
                    Content = new StackLayout
                    {
                        Children = {
                           grdHeader,
                           new StackLayout{
                                                Children={

                                                    new StackLayout{
                                                            Children ={
                                                                 new MyLabel{Style = CustomStyles.MyLabelStyle,Text="Stripe Email id"},
                                                                 StripeEmail
                                                            },
                                                            Spacing=0,
                                                            Padding =0
                                                        },
                                                        ButtonGrid
                                                },
                                                Padding =0,
                                                Spacing=5,

                                           },
                        },
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = 0,
                        Spacing=20,
                        Orientation = StackOrientation.Vertical
                    },
                    OutlineColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding = 10
                },
                VerticalOptions=LayoutOptions.FillAndExpand,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                Padding = 20
            }
            ;
        }
        /// <summary>
        /// Builds the Stripe Connect OAuth authorize address with response_type=code and read_write
        /// scope, using the fetched key as client_id and the server URL plus the
        /// stripe/UONCallbackForMobile path as redirect_uri.
        /// </summary>
        public async void SendRequestButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The key is fetched again on each tap, so if the fetch fails the exception goes
                // to the catch below and no browser opens.
                string Key = await Util.GetStripeApiKey();

                if (ServiceHelper.ServerUrl.Contains("https://app.teamplay.example/") == true)
                {
                    // ServerUrl is joined to the callback path by plain concatenation without
                    // encoding, so it must end with a slash for the path to attach correctly.
                    Device.OpenUri(new Uri("https://connect.stripe.com/oauth/authorize?response_type=code&client_id=" + Key + "&scope=read_write&redirect_uri=" + ServiceHelper.ServerUrl + "stripe/UONCallbackForMobile"));
                }
                else
                {
                    Device.OpenUri(new Uri("https://connect.stripe.com/oauth/authorize?response_type=code&client_id=" + Key + "&scope=read_write&redirect_uri=" + ServiceHelper.ServerUrl + "stripe/UONCallbackForMobile"));
                }
                
            }
            catch (Exception ex)
            {

            }

        }
    }
}
