/*
 * Shows a page where the user types a home postcode and passes it back through the static
 * SelectedPostcodeEvent. The constructor builds the page in code: a header grid with Cancel, a
 * title and Done, above a framed entry. It picks the wording from
 * App.OnBoardingDetails.IsAddedByParentOrGuardian, then assigns PageContent and calls
 * UpdateContent. Done trims the text, alerts when the result is empty, otherwise raises the event
 * with the trimmed postcode and pops the page. Cancel only pops. HasConsecutiveSpaces is a static
 * helper that reads only its argument and none of the page's state.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class AddPostCodeView : CustomContentPage
    {
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Read once by the field initializer when the page is constructed, so this instance does
        /// not see a later change to the setting.
        /// </summary>
        private string GooglePlacesApiKey = Helpers.Settings.GoogleApiKey;
        #region Content Programmatically

        /// <summary>
        /// Root of the scrollable body; the padding is 20 on the left, top and right and 0 at the
        /// bottom.
        /// </summary>
        StackLayout mainLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 10,
            Padding = new Thickness(20, 20, 20, 0),
            BackgroundColor = Color.White
        };
        StackLayout LocationdetailStackLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Vertical,
            Spacing = 5,
            Padding = 0
        };
        StackLayout InnerContentStackLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 10,
            Padding = 0,
            Orientation = StackOrientation.Vertical
        };
        /// <summary>
        /// Horizontal row that puts the location icon and the entry side by side inside
        /// PostCodefrm.
        /// </summary>
        StackLayout PostCodeStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 2,
            Padding = 0,
            Orientation = StackOrientation.Horizontal
        };
        MyImage LocationIcon = new MyImage
        {
            Source = CustomImages.RALRINORLocationImageSource,
            HeightRequest = 20,
            Margin = new Thickness(10, 0, 0, 0),
            TintColor = Color.Gray
        };
        /// <summary>
        /// The placeholder is set in the constructor according to who is being onboarded, and Done
        /// reads the text.
        /// </summary>
        public MyEntry PostCodeEntry = new MyEntry
        {
            Style = CustomStyles.MyEntryStyle,
            bgColor = Color.White,
            Keyboard = Keyboard.Text,
            FontSize = CustomFonts.RALRINORFontSize14
        };
        Frame PostCodefrm = new Frame
        {
            Padding = 2,
            CornerRadius = 5,
            BorderColor = Color.FromHex("#BCBCBC"),
            BackgroundColor = Color.White,
            HasShadow = false,
            IsClippedToBounds = true
        };
        /// <summary>
        /// Star, Auto and Star columns give Cancel and Done equal side widths, which keeps the
        /// title centred. On Android the padding is 15 top and 10 bottom. On other platforms the
        /// IDevice service from DependencyService is asked about a notch: with a notch the padding
        /// matches Android, and without one it is 25 top and 5 bottom. The service is only called
        /// on non-Android platforms, and only while the field initializers run, before the
        /// constructor body.
        /// </summary>
        Grid Header = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Auto)},
                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)}
            },
            Style = CustomStyles.HeaderBarGridStyle,
            BackgroundColor = Color.Transparent,
            Padding = Device.RuntimePlatform == Device.Android ? new Thickness(10, 15, 10, 10) :
            DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 15, 10, 10) : new Thickness(10, 25, 10, 5),
            ColumnSpacing = 0
        };
        MyLabel LocationLabel = new MyLabel
        {
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = CustomStyles.RALRINORRegularLabelStyle,
            FontSize = CustomFonts.RALRINORFontSize16,
            TextColor = Color.Black
        };

        #endregion


        public AddPostCodeView()
        {
            // The platform navigation bar is hidden because the Header grid supplies its own
            // Cancel and Done controls.
            NavigationPage.SetHasNavigationBar(this, false);

            MyLabel CancelLabel = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Cancel",
                FontSize = CustomFonts.RALRINORFontSize14,
                TextColor = Color.Red,
                Style = CustomStyles.RALRINORRegularLabelStyle
            };

            // Wrapping the label in a padded ContentView makes the tap area 10 wider on each side
            // and 5 taller above and below.
            ContentView cancelCV = new ContentView()
            {
                Content = CancelLabel,
                Padding = new Thickness(10, 5, 10, 5)
            };
            TapGestureRecognizer cancelTGR = new TapGestureRecognizer();
            cancelTGR.Tapped += CancelTGR_Tapped;
            cancelCV.GestureRecognizers.Add(cancelTGR);

            MyLabel HeaderTextLabel = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = CustomFonts.RALRINORFontSize14,
                Style = CustomStyles.RALRINORRegularLabelStyle
            };
            // A parent or guardian adding someone sees third-person wording, and anyone else sees
            // second-person wording, in the title, question and placeholder.
            if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                HeaderTextLabel.Text = "Add their postcode";
                LocationLabel.Text = "What's their home postcode?";
                PostCodeEntry.Placeholder = "Type their postcode";
            }
            else
            {
                HeaderTextLabel.Text = "Add your post code";
                LocationLabel.Text = "What's your home postcode?";
                PostCodeEntry.Placeholder = "Type your postcode";
            }

            MyLabel DoneLabel = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Done",
                FontSize = CustomFonts.RALRINORFontSize14,
                TextColor = CustomColors.CustomDodgerBlueHex,
                Style = CustomStyles.RALRINORRegularLabelStyle
            };

            ContentView DoneCV = new ContentView()
            {
                Content = DoneLabel,
                Padding = new Thickness(10, 5, 10, 5)
            };
            TapGestureRecognizer DoneTGR = new TapGestureRecognizer();
            // The lambda discards the returned Task. DoneTGR_TappedAsync catches its own
            // exceptions, so nothing needs to observe that Task.
            DoneTGR.Tapped += (sender, e) => { DoneTGR_TappedAsync(sender, e); };
            DoneCV.GestureRecognizers.Add(DoneTGR);

            // Children.Add(view, column, row) puts Cancel in column 0, the title in column 1 and
            // Done in column 2, all in row 0.
            Header.Children.Add(cancelCV, 0, 0);
            Header.Children.Add(HeaderTextLabel, 1, 0);
            Header.Children.Add(DoneCV, 2, 0);

            LocationdetailStackLayout.Children.Add(LocationLabel);
            PostCodeStack.Children.Add(LocationIcon);
            PostCodeStack.Children.Add(PostCodeEntry);
            PostCodefrm.Content = PostCodeStack;

            InnerContentStackLayout.Children.Add(LocationdetailStackLayout);
            InnerContentStackLayout.Children.Add(PostCodefrm);

            mainLayout.Children.Add(InnerContentStackLayout);

            // Only the body scrolls; Header sits outside the ScrollView in contentViewStack, so it
            // stays at the top.
            var scrollView = new ScrollView
            {
                Content = mainLayout,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout contentViewStack = new StackLayout()
            {
                Children = { Header, scrollView },
                Spacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            PageContent = contentViewStack;
            UpdateContent();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Pops the page without raising SelectedPostcodeEvent, so subscribers receive nothing on
        /// cancel.
        /// </summary>
        private void CancelTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }

        private async Task DoneTGR_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                // Null or empty text becomes "", and anything else is trimmed at both ends only.
                // For example, "  AB1 2CD " becomes "AB1 2CD", while input made only of spaces
                // becomes "" and hits the alert below.
                string postCode = !string.IsNullOrEmpty(PostCodeEntry.Text) ? PostCodeEntry.Text.Trim() : string.Empty;
                string pattern = @"\s{1,}";
                Regex rgx = new Regex(pattern);

                if (string.IsNullOrEmpty(postCode))
                {
                    await DisplayAlert("Alert", "Please enter postcode", "OK");
                    return;
                }

                // Handlers run synchronously with this page as sender before the pop starts.
                SelectedPostcodeEvent.Invoke(this, postCode);
                await App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {
                // Any exception, whether from the alert, a subscriber or the pop, ends here and
                // closes the base page's popup.
                ClosePopup();
            }
        }
        /// <summary>
        /// Static, so handlers stay attached across page instances until removed; each raise passes
        /// the raising page as sender.
        /// </summary>
        public static event EventHandler<string> SelectedPostcodeEvent;
        /// <summary>
        /// Returns true if two spaces appear next to each other anywhere, or if the text holds
        /// exactly one space. Otherwise it returns false. For example, "AB  1" returns true at the
        /// second space, "AB1 2CD" has one space and returns true, "A B C" has two separate spaces
        /// and returns false, and "AB12CD" returns false. Only the ' ' character counts, not tabs
        /// or other whitespace. A null argument throws when the loop starts.
        /// </summary>
        public static bool HasConsecutiveSpaces(string text)
        {
            // Despite its name, this flag means "the previous character was a space"; any
            // non-space character clears it.
            bool hasConsecutiveSpaces = false;
            int spaceCount = 0;
            foreach (char c in text)
            {
                if (c == ' ')
                {
                    if (hasConsecutiveSpaces)
                    {
                        return true; // Found consecutive spaces
                    }
                    hasConsecutiveSpaces = true;
                    spaceCount++;
                }
                else
                {
                    hasConsecutiveSpaces = false;
                }
            }
            // This point is reached only when no two spaces were adjacent, so spaceCount is the
            // number of separate spaces.
            if (spaceCount == 1)
            {
                return true; // Found 1 space only
            }
            return false; // No consecutive space found
        }

    }
}
