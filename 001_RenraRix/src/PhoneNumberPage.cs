/*
 * Builds the contact-number step of registration, with a header, a progress indicator, a heading,
 * a framed phone-number entry with an icon, and a Next button, all stacked under the header. The
 * number is shared through the last participant in App.OnBoardingDetails.ParticipantList: the
 * constructor pre-fills the entry from that participant, and Next writes the entry text back to it
 * before moving on to ParticipantDetailsPage. Both steps expect the list to hold at least one
 * participant whenever the page is built or Next is tapped.
 */
using System;
using System.Linq;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Builds its whole view tree in the constructor and hands the finished stack to PageContent,
    /// which comes from CustomContentPage.
    /// </summary>
    public class PhoneNumberPage : CustomContentPage
    {
        /// <summary>
        /// Created with the back-button header type; its padding and colour are set later, once the
        /// platform check has run.
        /// </summary>
        HeaderView MyHeader;

        /// <summary>
        /// The number 4 passed in the constructor is the position this page reports in the
        /// registration progress bar.
        /// </summary>
        RegistrationProgressView progressView;
        MyLabel lblHeaging, lblPhoneNymber;
        Button btnNext;
        StackLayout stkPhoneNumberAndHeading, stkEntPhoneNumber;
        Frame frmPhoneNumber;
        MyImage imgPhoneNumber;
        MyEntry entPhoneNumber;
        StackLayout stkMainHeading, stkMainPhoneNumberAndHeading, mainLayout;

        public PhoneNumberPage()
        {
            //Header

            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");

            //Progress View

            progressView = new RegistrationProgressView(4);

            lblHeaging = new MyLabel
            {
                Text = "ONE LAST THING",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = CustomColors.CustomMaroonRGB,
                FontSize = CustomFonts.RALRINORFontSize16,
                Style = CustomStyles.RALRINORBoldLabelStyle,
            };

            lblPhoneNymber= new MyLabel
            {
                Text = "What is your contact number?",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = CustomStyles.RALRINORCondensedBoldLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
                TextColor = Color.Black
            };

            btnNext = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = "Next",
                TextColor = Color.Black,
                BackgroundColor = CustomColors.CustomLimeHex,
                BorderColor = CustomColors.CustomLimeHex,
                Style = CustomStyles.RALRINORButtonStyle
            };

          

            stkPhoneNumberAndHeading = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = 0,

            };

       

            stkEntPhoneNumber = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
            };

            frmPhoneNumber = new Frame()
            {
               
                Padding = 2,
                CornerRadius = 5,
                BorderColor = Color.FromHex("#BCBCBC"),
                BackgroundColor = Color.White,
                HasShadow = false
            };

            imgPhoneNumber = new MyImage
            {
               
                TintColor = CustomColors.PrimaryColorHex,
                Source = CustomImages.OrangeCallImgImageource,
                HeightRequest = 20,
                Margin = new Thickness(10,0,0,0)

            };

            // Keyboard.Numeric only chooses the on-screen keyboard, so the text is not checked
            // here and is stored exactly as typed when Next is tapped.
            entPhoneNumber = new MyEntry
            {
                Placeholder = "Add your contact number",
                Style = CustomStyles.MyEntryStyle,
                Keyboard = Keyboard.Numeric,
                bgColor = Color.White,
                FontSize = CustomFonts.RALRINORFontSize14
            };

            stkMainHeading = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, 40, 0, 0),
            };


            stkMainPhoneNumberAndHeading = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 30,
                Padding = new Thickness(0, 70,0,0),

            };

            mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(20),
                BackgroundColor = Color.White                
            };

            //Heading
            stkMainHeading.Children.Add(lblHeaging);

            //Phone number and heading

            entPhoneNumber.Placeholder = "Add your contact number";
            // LastOrDefault returns null on an empty list, and reading PhoneNumber from null
            // throws here, outside any try block. A saved number replaces the placeholder only
            // when it is neither null nor empty.
            if ((App.OnBoardingDetails.ParticipantList.LastOrDefault().PhoneNumber).IsNotNullOrEmpty())
            {
                entPhoneNumber.Text = App.OnBoardingDetails.ParticipantList.LastOrDefault().PhoneNumber;
            }
            stkEntPhoneNumber.Children.Add(imgPhoneNumber);
            stkEntPhoneNumber.Children.Add(entPhoneNumber);
            // A Frame takes a single Content, so the icon and the entry are wrapped in the
            // horizontal stack to sit side by side inside one rounded border.
            frmPhoneNumber.Content = stkEntPhoneNumber;
            stkPhoneNumberAndHeading.Children.Add(lblPhoneNymber);
            stkPhoneNumberAndHeading.Children.Add(frmPhoneNumber);

       
            stkMainPhoneNumberAndHeading.Children.Add(stkPhoneNumberAndHeading);

            //Main layout

            mainLayout.Children.Add(stkMainHeading);
            mainLayout.Children.Add(stkMainPhoneNumberAndHeading);
            // The button is the last child of the scrolling layout, so it scrolls with the fields
            // and is not pinned to the bottom of the screen.
            mainLayout.Children.Add(btnNext);

            // The handler is attached once, in the constructor. Each tap runs it again and stores
            // the current text again.
            btnNext.Clicked += btnNext_Clicked;
          
            var mainScr = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = mainLayout
            };


            // Thickness values are left, top, right and bottom. Android gets (0,15,10,10). On
            // other platforms the IDevice service reports whether the device has a notch, which
            // picks (10,5,10,10) with a notch and (0,20,10,5) without one.
            MyHeader.Header.Padding= Device.RuntimePlatform =="Android"?
                                     new Thickness(0, 15, 10, 10):                                    
                                      DependencyService.Get<IDevice>().deviceHasNotch()
                                     ?
                                     new Thickness(10, 5, 10, 10):
                                     new Thickness(0, 20, 10, 5)
                                    
                                    ;
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            MyHeader.Header.ColumnSpacing = 0;

            // Only mainScr scrolls, so the header and the progress bar stay fixed above the form.
            var masterStack = new StackLayout
            {
                Children = { MyHeader, progressView, mainScr },
                Spacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                 BackgroundColor = Color.White

            };

            PageContent = masterStack;

            UpdateContent();
        }

        #region Button Events      

       /// <summary>
       /// Overwrites the last participant's PhoneNumber with the entry text, which may be empty or
       /// null, and only then pushes the next page. Any exception from either step is caught and
       /// dropped, so a failed write means no navigation and no message to the user.
       /// </summary>
       private async void btnNext_Clicked(object sender, EventArgs e)
        {
            try
            {
                App.OnBoardingDetails.ParticipantList.LastOrDefault().PhoneNumber = entPhoneNumber.Text;
                await Application.Current.MainPage.Navigation.PushAsync(new ParticipantDetailsPage());
            }
            catch (Exception) {
            }
        }
        /// <summary>
        /// PopAsync is not awaited, so the catch only sees exceptions thrown before the call
        /// returns its task.
        /// </summary>
        private void BackBtnTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
               
            }
            catch (Exception) { }
        }

        #endregion

    }
}
