/*
 * Builds a popup panel that asks the user to agree to a privacy policy, showing a two-part label
 * whose tap pushes a page for the policy URL, and an Agree button. Ticking the checkbox enables
 * the button and changes its colour. Clicking Agree closes the current popup and shows a loading
 * popup. It then sends an opt-in update for the stored user name and raises Success only on a
 * "Success" reply. A finally block always closes the loading popup. The click handler reaches the
 * popups through the app's main page, which it casts to NavigationPage, and that page's current
 * page, which it casts to CustomContentPage.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;

namespace RenraRix
{
    /// <summary>
    /// Callers subscribe to Success to learn that consent was recorded; the view itself only builds
    /// the layout and handles its three events.
    /// </summary>
    public class PrivacyPolicySubView : ContentView
    {
        /// <summary>
        /// Created once in the constructor and reused as the popup shown while the update request
        /// runs.
        /// </summary>
        LoadingView ProgressLoadingView;
        Grid gridPrivacyPolicy, gridButton;
        RenraRix.Controls.CheckBox cbPrivacyOptIn;
        MyButton btnAccept;
        /// <summary>
        /// Kept from the constructor so the tap handler can open it later.
        /// </summary>
        String privacyPolicyUrl;
        TapGestureRecognizer LinkTapGestureRecognizer;

        /// <summary>
        /// Raised only by the Agree handler, and only with the value true.
        /// </summary>
        public event EventHandler<bool> Success;

        /// <summary>
        /// Index 0 of privacyPolicyName is the plain lead-in text and index 1 the underlined link
        /// text; any further entries are ignored.
        /// </summary>
        public PrivacyPolicySubView(string privacyPolicyUrl, List<string> privacyPolicyName)
        {
            ProgressLoadingView = new LoadingView("Loading");

            //This is standard grid
            gridPrivacyPolicy = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    //Empty Column
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    //Main Content
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    //Empty Column
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
                },
                Style = CustomStyles.FormGridStyle,
                RowSpacing = 5,
                Padding = new Thickness(0, 10, 0, 0)
            };

            //Standard grid for buttons
            gridButton = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    //Empty Column
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Style = CustomStyles.FormGridStyle,
                RowSpacing = 5,
                Padding = new Thickness(10, 10, 10, 10)
            };

            // The empty DefaultText leaves the box without a caption of its own.
            cbPrivacyOptIn = new Controls.CheckBox
            {
                Style = CustomStyles.MyCheckBoxStyle,
                DefaultText = "",
            };

            // Both the requested and the minimum height are 10 below the standard save button
            // height.
            btnAccept = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                HeightRequest = CustomStyles.SaveButtonHeight - 10,
                MinimumHeightRequest=CustomStyles.SaveButtonHeight-10,
                Text = "Agree"
            };

            LinkTapGestureRecognizer = new TapGestureRecognizer();
            this.privacyPolicyUrl = privacyPolicyUrl;

            if (privacyPolicyName.IsNullOrEmpty() || privacyPolicyName.Count < 2)
            {
                privacyPolicyName = new List<string>();
                privacyPolicyName.Add("I agree to the ");
                privacyPolicyName.Add("privacy policy");
            }

            cbPrivacyOptIn.CheckedChanged += CbPrivacyOptIn_CheckedChanged;
            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
            btnAccept.Clicked += BtnAccept_Clicked;
            var htmlText = new FormattedString();
            htmlText.Spans.Add(new Span { Text = privacyPolicyName[0], TextColor = CustomColors.CustomLabelColor, FontFamily = "Nunito-Regular", FontSize = CustomFonts.H3 });
            htmlText.Spans.Add(new Span { Text = privacyPolicyName[1], TextColor = Color.DeepSkyBlue, FontFamily = "Nunito-Regular", FontSize = CustomFonts.H3, TextDecorations = TextDecorations.Underline });

            MyLabel MylblPrivacy = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = htmlText
            };

            // The recognizer sits on the whole label, so tapping either span opens the policy, not
            // just the underlined part.
            MylblPrivacy.GestureRecognizers.Add(LinkTapGestureRecognizer);
            // Column 2 is the star-sized content column, placed between a 15-unit margin plus a
            // zero-width column and another 15-unit margin.
            gridPrivacyPolicy.Children.Add(MylblPrivacy, 2, 0);
            // The middle of three equal star columns, so the button takes the centre third of the
            // width.
            gridButton.Children.Add(btnAccept, 1, 0);

            StackLayout stackLayout = new StackLayout { Children = { gridPrivacyPolicy, gridButton } };
            ContentView contentView = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
            };

            Frame mainFrame = new Frame
            {
                Content = stackLayout,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = new Thickness(0, 10, 0, 10)
            };
            contentView.Content = mainFrame;
            Content = contentView;
        }

        /// <summary>
        /// An async void event handler, so its failures are caught here rather than returned to the
        /// caller.
        /// </summary>
        async private void BtnAccept_Clicked(object sender, EventArgs e)
        {
            try
            {
                UserServices _UserServices = new UserServices();
                // If the main page is not a NavigationPage, or its current page is not a
                // CustomContentPage, this cast throws and the catch below handles it.
                var currentpage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                // The popup hosting this view is closed first, so the loading popup replaces it
                // rather than stacking on top.
                currentpage.ClosePopup();

                currentpage.ShowPopup(ProgressLoadingView, true);

                var input = new UpdatePrivacyPolicyInput
                {
                    Username = Settings.UserName,
                    PrivacyOptin = true
                };
                // PrivacyOptin is always true, since this handler only runs when Agree is clicked.
                var result = await _UserServices.UpdatePrivacyPolicy(input);

                // Subscribers hear of consent only after the server has recorded it. The service
                // returns its error text rather than throwing, so any other reply raises nothing.
                if (result == "Success" && Success.IsNotNull())
                {
                    Success(this, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // The loading popup is dismissed after a Success reply, after any other reply and
                // after a caught exception.
                var currentpage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                currentpage.ClosePopup();
            }
        }

        private void CbPrivacyOptIn_CheckedChanged(object sender, EventArgs<bool> e)
        {
            try
            {
                // The button mirrors the checkbox: checked gives an enabled, primary-coloured
                // button, and unchecked gives a disabled, white one.
                btnAccept.IsEnabled = cbPrivacyOptIn.Checked;

                if (btnAccept.IsEnabled)
                {
                    btnAccept.BackgroundColor = CustomColors.PrimaryColorHex;
                }
                else
                {
                    btnAccept.BackgroundColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        async private void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The push task is discarded, so the handler returns at once without waiting for
                // the page to appear.
                _ = Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(privacyPolicyUrl, false, false, false));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
