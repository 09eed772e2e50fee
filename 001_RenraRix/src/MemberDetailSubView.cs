/*
 * Shows one member's profile as a popup card. The constructor builds a fixed tree of controls once
 * and wires the tap and click handlers. LoadDetail fetches a profile from MemberServices, refills
 * the parts of that tree that vary per member, and then shows this view as a popup on the current
 * page. LoadDetail also keeps a deduplicated list of member ids and an index into it, and Previous
 * and Next move through that list by calling LoadDetail again. The message row, the payment row
 * and the social link icons open further screens using the id and name that the last LoadDetail
 * stored. Popups are swapped by calling ClosePopup and then ShowPopup on the CustomContentPage
 * that is the current page of the NavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using RenraRix.Common.Models.Payments;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.PaymentFlow;
using Xamarin.Forms;


namespace RenraRix
{
    /// <summary>
    /// The same instance is reused for every member shown: controls are created once in the
    /// constructor, and LoadDetail clears and refills only the containers whose content depends on
    /// the member.
    /// </summary>
    public class MemberDetailSubView : ContentView
    {
        /// <summary>
        /// Creates every control first, then wires handlers and nests the layout inside the try.
        /// The outermost layer is a padded ContentView holding a bordered CustomFrame, which holds
        /// a ScrollView over one vertical StackLayout. Nothing is fetched here, so no member data
        /// appears until LoadDetail runs.
        /// </summary>
        public MemberDetailSubView()
        {
            // Shown as the popup while GetMemberDetail or the payments query is awaited, and
            // replaced once the awaited call returns.
            progressLoadingView = new LoadingView("Loading");
            // Each of these recognizers is one shared instance attached to several controls, so a
            // tap on any of those controls runs the same handler.
            closeTGR = new TapGestureRecognizer
            {
            };
            memberMessageTGR = new TapGestureRecognizer
            {
            };
            memberPaymentTGR = new TapGestureRecognizer
            {

            };
            IconImgTapGestureRecognizer = new TapGestureRecognizer
            {

            };
            memberServices = new MemberServices();
            // Holds the per-member detail sections (message, basic info, license card, linked
            // data). LoadDetail clears it on each load and re-adds only the sections that have
            // data.
            mainSL = new StackLayout
            {
                Padding = new Thickness(20, 0, 15, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Margin = 0,
            };
            lblMemberName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = CustomColors.IXVODEXDarkGrayV3,
            };
            // LoadDetail overwrites this text with TeamName, or hides the label when TeamName is
            // empty, so this initial text is seen only if LoadDetail never reaches that step.
            lblTeamName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Women's Cricket 1",
                TextColor = CustomColors.IXVODEXDarkGrayV3,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                FontSize = CustomFonts.H5,
            };
            slMemberName = new StackLayout
            {
                Padding = new Thickness(20, 0, 5, 5),
                Spacing = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            // A horizontal row with EndAndExpand, which pushes the close image to the right-hand
            // side of the card.
            headerSL = new StackLayout
            {
                Padding = new Thickness(20, 10, 10, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
            };

            closeImage = new MyImage
            {
                Source = "blackcancel.png",
                TintColor = CustomColors.IXVODEXDarkGrayV2,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
                Margin = new Thickness(5, 5, 5, 0),
            };
            // Key/value table layout shared by the three detail grids: a star column for the key,
            // a 20-unit gap, a 1-unit column for the thin separator, another 20-unit gap, and a
            // star column for the value. LoadDetail fills only columns 0, 2 and 4. Columns 1 and 3
            // stay empty as spacing, and the equal star weights split the remaining width evenly
            // between key and value.
            gridUserDetail = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                },
                Padding = new Thickness(0, 0, 0, 5),
                ColumnSpacing = 0,
                RowSpacing = 0,

            };
            // Uses the same five-column layout as gridUserDetail, but with no padding and a white
            // background. LoadDetail fills it from LinkedDataFields.
            gridLinkDataset = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                },
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.White
            };
            // Uses the same five-column layout, filled from BasicFields by LoadDetail.
            gridBasicInfo = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                },
                Padding = new Thickness(0, 0, 0, 5),
                ColumnSpacing = 0,
                RowSpacing = 0,

            };

            // Shows the default user image until LoadDetail sets either the member's photo URL or
            // PersonIconSource.
            imgProfile = new Image
            {
                Style = CustomStyles.MemberUserImageStyle,
                Source = CustomImages.DefaultUserImageSource,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
            };
            // Holds up to two action rows. Each row has an Auto-width icon in column 0, a
            // star-width label in column 1 and an Auto-width arrow in column 2. LoadDetail decides
            // which rows appear and in which row index.
            memberMessagePaymentGrid = new Grid
            {
                Padding = new Thickness(20, 0, 25, 0),
                RowSpacing = 0,
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },

                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },

                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            memberMessageIcon = new MyImage
            {
                Source = CustomImages.SquarEmailImageSource,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
            };
            memberPaymentIcon = new MyImage
            {
                Source = CustomImages.PaymentCardImageSource,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
            };
            memberMessageLabel = new MyLabel
            {
                Style = CustomStyles.TeamHubSquadMessagePaymentTabMyLabelStyle,
                Margin = new Thickness(0, 5, 0, 5)
            };
            // This text is fixed, while the message label's text is set per member in LoadDetail
            // as "Message" followed by the member's name.
            memberPaymentLabel = new MyLabel
            {
                Text = "Request/Send Payment",
                Style = CustomStyles.TeamHubSquadMessagePaymentTabMyLabelStyle,
                Margin = new Thickness(0, 5, 0, 5)
            };
            memberMessageRightArrow = new MyImage
            {
                Source = CustomImages.UpImageSource,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TintColor = CustomColors.IXVODEXLightGray,
            };
            memberPaymentRightArrow = new MyImage
            {
                Source = CustomImages.UpImageSource,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TintColor = CustomColors.IXVODEXLightGray,
            };
            // Previous and Next share a style and height. LoadDetail toggles their visibility from
            // the member's position in the id list.
            btnPrevious = new Button
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Previous",
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXLightGrayV5,
                BorderColor = CustomColors.IXVODEXLightGrayV5,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H4,
                Margin = 0,
                CornerRadius = 10
            };
            btnNext = new Button
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Next",
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXDarkBlueV2,
                BorderColor = CustomColors.IXVODEXDarkBlueV2,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H4,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Two equal star columns, with Previous in column 0 and Next in column 1. LoadDetail
            // hides the whole grid when no id list has ever been stored.
            gridButton = new Grid
            {
                Padding = 10,
                Margin = 0,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,

                ColumnDefinitions =
                {
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },


                }
            };
            // Reused across loads to show the profile's Message text at the top of mainSL.
            lblMessageDetail = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 5, 0, 5)
            };
            // Section title labels for the three grids. Each is set only when the profile has a
            // non-empty title, so an empty title leaves whatever text an earlier member put there.
            lblmemberBasicInfo = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 5, 0, 5)
            };
            lblmemberMessageDetail = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 5, 0, 5)
            };
            lblmemberLinkDatasetDetail = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 5, 0, 5)
            };
            // The six link icons are created once. On each load, LoadDetail stores a link in the
            // icon's ClassId and places only the icons whose link is non-empty.
            FacebookIconImg = new Image
            {
                Source = CustomImages.FacebookIconImageSource,

            };
            WebSiteIconImg = new MyImage
            {

                Source = CustomImages.WebIconImageSource,

            };
            TwitterIconImg = new MyImage
            {

                Source = CustomImages.TwitterIconImageSource,
            };
            InstagramIconImg = new Image
            {

                Source = CustomImages.InstagramIconImageSource,
            };
            LinkedInIconImg = new Image
            {

                Source = CustomImages.LinkedInIconImageSource,
            };
            YoutubeIconImg = new Image
            {
                Source = CustomImages.YoutubeIconImageSource,
            };
            // No columns are defined here because LoadDetail clears the columns and adds one star
            // column per link present.
            UrlButtonGridView = new Grid
            {
                Padding = 10,
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // The inner frame clips the profile image to 10-unit rounded corners, and the outer
            // frame fixes the picture area at 120 by 120.
            frmImageInner = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                CornerRadius = 10,
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
            };
            frmImageOuter = new CustomFrame
            {
                Padding = 0,
                HeightRequest = 120,
                MinimumHeightRequest = 120,
                WidthRequest = 120,
                MinimumWidthRequest = 120,
                HorizontalOptions = LayoutOptions.Fill,
                CornerRadius = 10,
                Radius = 10,
                HasShadow = false,
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
            };
            // Everything below runs inside a try whose catch does nothing. An exception anywhere
            // here leaves Content unassigned, so the view stays empty.
            try
            {
                closeTGR.Tapped += CloseTGR_Tapped;
                memberMessageTGR.Tapped += MemberMessageTGR_Tapped;
                memberPaymentTGR.Tapped += MemberPaymentTGR_Tapped;
                IconImgTapGestureRecognizer.Tapped += IconImgTapGestureRecognizer_Tapped;
                btnNext.Clicked += BtnNext_Clicked;
                btnPrevious.Clicked += BtnPrevious_Clicked;
                // These two constants are the choices handed to PaymentOptionsList on every
                // payment tap. MemberPaymentTGR_Tapped1 compares the chosen string against the
                // same constants to decide which page to open.
                Actions.Add(CustomStrings.RequestPayment);
                Actions.Add(CustomStrings.CreditPayemnt);

                gridButton.Children.Add(btnPrevious, 0, 0);
                gridButton.Children.Add(btnNext, 1, 0);
                headerSL.Children.Add(closeImage);
                closeImage.GestureRecognizers.Add(closeTGR);

                // The icon, text and arrow of the message row all carry the same recognizer, so a
                // tap anywhere on the row starts messaging. The payment row below follows the same
                // pattern.
                memberMessageIcon.GestureRecognizers.Add(memberMessageTGR);
                memberMessageLabel.GestureRecognizers.Add(memberMessageTGR);
                memberMessageRightArrow.GestureRecognizers.Add(memberMessageTGR);

                memberPaymentIcon.GestureRecognizers.Add(memberPaymentTGR);
                memberPaymentLabel.GestureRecognizers.Add(memberPaymentTGR);
                memberPaymentRightArrow.GestureRecognizers.Add(memberPaymentTGR);

                slMemberName.Children.Add(lblMemberName);
                slMemberName.Children.Add(lblTeamName);

                // The image sits in the clipping inner frame, which sits in the fixed-size outer
                // frame, which is centred by its own StackLayout.
                frmImageInner.Content = imgProfile;
                frmImageOuter.Content = frmImageInner;
                StackLayout memberMainImageSL = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                {
                     frmImageOuter,
                }
                };

                // Sets the fixed top-to-bottom order of the card: close row, photo, link icons,
                // name and team, action rows, detail sections, then the Previous/Next buttons.
                var stackLayout = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    Spacing = 5,
                    Children =
                {
                    headerSL,
                    memberMainImageSL,
                    UrlButtonGridView,
                    slMemberName,
                    memberMessagePaymentGrid,
                    mainSL,
                    gridButton
                },
                    BackgroundColor = Color.White,

                };
                // Lets long detail sections scroll inside the card instead of overflowing it.
                var innerScrollView = new ScrollView
                {
                    Content = stackLayout,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                // The 50-unit top and bottom padding keeps the card away from the screen edges
                // when it is shown as a popup, and the bordered frame draws the card outline.
                var innerContentView = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 50, 10, 50),
                    Content = new CustomFrame
                    {
                        OutlineColor = Color.White,
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 1,
                        BorderColor = CustomColors.IXVODEXDarkGrayV2,
                        CornerRadius = 10,
                        Radius = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HasShadow = false,
                        Padding = 0,
                        Content = innerScrollView
                    },
                };
                Content = innerContentView;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Moves back one place. The pre-decrement changes curremtPosition before indexing, so with
        /// ["a","b","c"] at position 2 it becomes 1 and loads "b". LoadDetail then recomputes the
        /// position from the id. The button is hidden at position 0, and any indexing exception is
        /// caught and ignored.
        /// </summary>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            try
            {
                LoadDetail(listMemberIds[--curremtPosition]);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Index of the shown member in listMemberIds. LoadDetail sets it through IndexOf, and
        /// Previous and Next move it by one before loading.
        /// </summary>
        int curremtPosition;
        /// <summary>
        /// Ids that Previous and Next move through. Only LoadDetail replaces this list, and only
        /// when it receives a non-empty list.
        /// </summary>
        List<string> listMemberIds = new List<string> { };
        /// <summary>
        /// The payment choices, filled in the constructor and passed unchanged to each
        /// PaymentOptionsList.
        /// </summary>
        List<string> Actions = new List<string> { };

        LoadingView progressLoadingView;
        TapGestureRecognizer closeTGR;
        TapGestureRecognizer memberMessageTGR;
        TapGestureRecognizer memberPaymentTGR;
        TapGestureRecognizer IconImgTapGestureRecognizer;
        MemberServices memberServices;

        StackLayout mainSL;
        MyLabel lblMemberName, lblTeamName;
        StackLayout slMemberName;
        StackLayout headerSL;
        MyImage closeImage;
        Grid gridUserDetail;
        Grid gridLinkDataset;
        Grid gridBasicInfo;
        Image imgProfile;
        Grid memberMessagePaymentGrid;
        MyImage memberMessageIcon, memberPaymentIcon;
        MyLabel memberMessageLabel, memberPaymentLabel;
        MyImage memberMessageRightArrow, memberPaymentRightArrow;
        Button btnPrevious, btnNext;
        Grid gridButton;
        MyLabel lblMessageDetail, lblmemberBasicInfo, lblmemberMessageDetail, lblmemberLinkDatasetDetail;
        Image FacebookIconImg;
        MyImage WebSiteIconImg;
        MyImage TwitterIconImg;
        Image InstagramIconImg;
        Image LinkedInIconImg;
        Image YoutubeIconImg;
        Grid UrlButtonGridView;
        CustomFrameBorder frmImageInner;
        CustomFrame frmImageOuter;

        /// <summary>
        /// Id and name of the member loaded last, which the messaging and payment handlers read.
        /// memberId is assigned before the fetch and memberName after it, so during a fetch the two
        /// can belong to different members.
        /// </summary>
        private string memberId { get; set; }
        private string memberName { get; set; }
        private string merchantId { get; set; }

        /// <summary>
        /// Loads and shows one member. It updates navigation state and buttons, shows the loading
        /// popup, and awaits GetMemberDetail. It then rebuilds every member-dependent part of the
        /// view and swaps the loading popup for this view. Because it is async void, callers such
        /// as Previous and Next regain control at the first await and cannot see when it finishes
        /// or whether it failed; failures are caught here and only close the popup.
        /// </summary>
        public async void LoadDetail(string memberId, List<string> lstMemberIds = null, string TeamID = null)
        {
            try
            {
                // Stored before any fetch, so the handlers see the new id even if the fetch below
                // fails.
                this.memberId = memberId;
                // Only a non-empty list replaces the stored one. Previous and Next pass the id
                // alone, so the list from the first call is kept. Distinct keeps the first
                // occurrence of each id in its original order, so positions follow the caller's
                // order with repeats removed.
                if (lstMemberIds.IsNotNullOrEmpty())
                {
                    lstMemberIds = lstMemberIds.Distinct().ToList();
                    listMemberIds = lstMemberIds;
                }
                if (listMemberIds.IsNotNullOrEmpty())
                {
                    // IndexOf gives the first match, or -1 when the id is absent. With
                    // ["a","b","c"]: "a" gives 0 and hides Previous; "c" gives 2, which equals
                    // Count - 1, and hides Next; "b" shows both. With a one-id list both buttons
                    // hide but the grid stays visible. With -1 both buttons show.
                    curremtPosition = listMemberIds.IndexOf(memberId);

                    if (curremtPosition == 0)
                    {
                        btnPrevious.IsVisible = false;
                    }
                    else
                    {
                        btnPrevious.IsVisible = true;
                    }
                    if (curremtPosition == listMemberIds.Count - 1)
                    {
                        btnNext.IsVisible = false;
                    }
                    else
                    {
                        btnNext.IsVisible = true;
                    }
                    gridButton.IsVisible = true;
                }
                else
                {
                    // No id list has been stored, so no navigation row is shown.
                    gridButton.IsVisible = false;
                }
                // Builds the request from the member id, the community id without collection, the
                // current username and the optional team id.
                MemberLicenseCardViewInput customerInfoByCreatorRequestView = new MemberLicenseCardViewInput
                {
                    MemberId = memberId,
                    Id = Settings.CurrentCommunityIdWithoutCollection,
                    Username = Settings.UserName,
                    TeamId = TeamID
                };

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView);
                // By now the loading view has replaced whatever popup was open, including this
                // view when Previous or Next was pressed. A null result throws at the ProfilePhoto
                // access below, and the catch then closes the loading popup.
                MemberProfileView memberProfileView = await memberServices.GetMemberDetail(customerInfoByCreatorRequestView);

                // Either the photo URL or the person icon is always assigned, so a member without
                // a photo never keeps the previous member's picture.
                if (memberProfileView.ProfilePhoto.IsNotNull() && memberProfileView.ProfilePhoto.Url.IsNotNullOrEmpty())
                {
                    imgProfile.Source = memberProfileView.ProfilePhoto.Url;
                }
                else
                {
                    imgProfile.Source = CustomImages.PersonIconSource;
                }
                // The name goes to the header label and to memberName, which the messaging and
                // payment handlers read, and it is also used in the message row text below.
                memberName = lblMemberName.Text = memberProfileView.Name;
                memberMessageLabel.Text = string.Format("Message {0}", memberProfileView.Name);
                merchantId = memberProfileView.MerchantId;
                if (memberProfileView.TeamName.IsNotNullOrEmpty())
                {
                    lblTeamName.Text = memberProfileView.TeamName;
                    lblTeamName.IsVisible = true;
                }
                else
                {
                    lblTeamName.IsVisible = false;
                }
                // Rebuilds the link icon row from scratch. Children and columns are cleared, then
                // each non-empty link adds one star column and places its icon at the next index.
                // Present icons therefore share the width evenly, in the fixed order Facebook,
                // Twitter, Instagram, LinkedIn, YouTube, web. For example, with only Twitter and
                // Bio set, the Twitter icon goes in column 0 and the web icon in column 1.
                int position = 0;
                UrlButtonGridView.Children.Clear();
                UrlButtonGridView.ColumnDefinitions.Clear();
                if (!string.IsNullOrEmpty(memberProfileView.Facebook))
                {
                    // ClassId carries the link that IconImgTapGestureRecognizer_Tapped turns into
                    // a Uri and opens.
                    FacebookIconImg.ClassId = memberProfileView.Facebook;
                    FacebookIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(FacebookIconImg, position++, 0);
                }
                if (!string.IsNullOrEmpty(memberProfileView.Twitter))
                {
                    TwitterIconImg.ClassId = memberProfileView.Twitter;
                    TwitterIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(TwitterIconImg, position++, 0);
                }
                if (!string.IsNullOrEmpty(memberProfileView.Instagram))
                {
                    InstagramIconImg.ClassId = memberProfileView.Instagram;
                    InstagramIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(InstagramIconImg, position++, 0);
                }
                if (!string.IsNullOrEmpty(memberProfileView.Linkedin))
                {
                    LinkedInIconImg.ClassId = memberProfileView.Linkedin;
                    LinkedInIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(LinkedInIconImg, position++, 0);
                }
                if (!string.IsNullOrEmpty(memberProfileView.Youtube))
                {
                    YoutubeIconImg.ClassId = memberProfileView.Youtube;
                    YoutubeIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(YoutubeIconImg, position++, 0);
                }
                if (!string.IsNullOrEmpty(memberProfileView.Bio))
                {
                    // The web icon's link comes from the Bio value of the profile.
                    WebSiteIconImg.ClassId = memberProfileView.Bio;
                    WebSiteIconImg.GestureRecognizers.Add(IconImgTapGestureRecognizer);
                    UrlButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    UrlButtonGridView.Children.Add(WebSiteIconImg, position++, 0);
                }

                // position1 is the next free row. The message row takes row 0 and advances it, so
                // the payment row lands in row 1 when messaging is enabled and in row 0 otherwise.
                // With neither flag set the grid stays empty.
                int position1 = 0;
                memberMessagePaymentGrid.Children.Clear();
                if (memberProfileView.EnablePrivateMessaging)
                {
                    memberMessagePaymentGrid.Children.Add(memberMessageIcon, 0, position1);
                    memberMessagePaymentGrid.Children.Add(memberMessageLabel, 1, position1);
                    memberMessagePaymentGrid.Children.Add(memberMessageRightArrow, 2, position1++);
                }

                if (memberProfileView.IsMerchant)
                {
                    memberMessagePaymentGrid.Children.Add(memberPaymentIcon, 0, position1);
                    memberMessagePaymentGrid.Children.Add(memberPaymentLabel, 1, position1);
                    memberMessagePaymentGrid.Children.Add(memberPaymentRightArrow, 2, position1);
                }

                // Detail sections are appended in a fixed order: message, basic info, license
                // card, linked data. Each present section is preceded by a separator, and sections
                // without data are left out.
                mainSL.Children.Clear();
                if (memberProfileView.Message.IsNotNullOrEmpty())
                {
                    mainSL.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, null));
                    lblMessageDetail.Text = memberProfileView.Message;
                    mainSL.Children.Add(lblMessageDetail);
                }

                // Clearing both children and row definitions before refilling stops rows from the
                // previous member from remaining. One Auto-height row is then added per field.
                gridBasicInfo.Children.Clear();
                gridBasicInfo.RowDefinitions.Clear();
                if (memberProfileView.BasicFields.IsNotNullOrEmpty())
                {
                    // For each field, the key goes right-aligned in column 0, a separator of
                    // height 30 in column 2, and the value left-aligned in column 4. An empty
                    // value is shown as "-". For example, three fields produce rows 0 to 2, each
                    // with three children.
                    for (int i = 0; i < memberProfileView.BasicFields.Count; i++)
                    {
                        MyLabel lbl1 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Text = memberProfileView.BasicFields[i].Key, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End };
                        MyLabel lbl2 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Text = memberProfileView.BasicFields[i].Value.IsNotNullOrEmpty() ? memberProfileView.BasicFields[i].Value : "-", HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start };
                        gridBasicInfo.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        gridBasicInfo.Children.Add(lbl1, 0, i);
                        gridBasicInfo.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 30), 2, i);
                        gridBasicInfo.Children.Add(lbl2, 4, i);
                    }
                    if (memberProfileView.BasicInfoTitle.IsNotNullOrEmpty())
                    {
                        lblmemberBasicInfo.Text = memberProfileView.BasicInfoTitle;
                    }
                    mainSL.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, null));
                    mainSL.Children.Add(lblmemberBasicInfo);
                    mainSL.Children.Add(gridBasicInfo);
                }

                // The same rebuild applies to LicenseCardFields. Its title goes into
                // lblmemberMessageDetail.
                gridUserDetail.Children.Clear();
                gridUserDetail.RowDefinitions.Clear();
                if (memberProfileView.LicenseCardFields.IsNotNullOrEmpty())
                {
                    for (int i = 0; i < memberProfileView.LicenseCardFields.Count; i++)
                    {
                        MyLabel lbl1 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Text = memberProfileView.LicenseCardFields[i].Key, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End };
                        MyLabel lbl2 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Text = memberProfileView.LicenseCardFields[i].Value.IsNotNullOrEmpty() ? memberProfileView.LicenseCardFields[i].Value : "-", HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start };
                        gridUserDetail.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        gridUserDetail.Children.Add(lbl1, 0, i);
                        gridUserDetail.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 30), 2, i);
                        gridUserDetail.Children.Add(lbl2, 4, i);
                    }
                    if (memberProfileView.LicenseCardTitle.IsNotNullOrEmpty())
                    {
                        lblmemberMessageDetail.Text = memberProfileView.LicenseCardTitle;
                    }
                    mainSL.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, null));
                    mainSL.Children.Add(lblmemberMessageDetail);
                    mainSL.Children.Add(gridUserDetail);
                }


                // The same rebuild applies to LinkedDataFields, with its title in
                // lblmemberLinkDatasetDetail.
                gridLinkDataset.Children.Clear();
                gridLinkDataset.RowDefinitions.Clear();
                if (memberProfileView.LinkedDataFields.IsNotNullOrEmpty())
                {
                    for (int i = 0; i < memberProfileView.LinkedDataFields.Count; i++)
                    {
                        // Only these rows get an extra 2.5-unit top and bottom margin; the other
                        // grids use the style's spacing.
                        MyLabel lbl1 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Margin = new Thickness(0, 2.5, 0, 2.5), Text = memberProfileView.LinkedDataFields[i].Key, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End };
                        MyLabel lbl2 = new MyLabel { Style = CustomStyles.MemberDetailMyLabelStyle, Margin = new Thickness(0, 2.5, 0, 2.5), Text = memberProfileView.LinkedDataFields[i].Value.IsNotNullOrEmpty() ? memberProfileView.LinkedDataFields[i].Value : "-", HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start };
                        gridLinkDataset.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        gridLinkDataset.Children.Add(lbl1, 0, i);
                        gridLinkDataset.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 30), 2, i);
                        gridLinkDataset.Children.Add(lbl2, 4, i);
                    }
                    if (memberProfileView.LinkDataTitle.IsNotNullOrEmpty())
                    {
                        lblmemberLinkDatasetDetail.Text = memberProfileView.LinkDataTitle;
                    }
                    mainSL.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightGray, null));
                    mainSL.Children.Add(lblmemberLinkDatasetDetail);


                    mainSL.Children.Add(gridLinkDataset);
                }

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {
                // The inner try stops a failure while closing the loading popup from escaping this
                // async void method. Such a failure can be a cast error when MainPage is not a
                // NavigationPage topped by a CustomContentPage.
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch
                {
                }
            }
        }




        /// <summary>
        /// Closes the popup holding this view. The type is compared exactly to NavigationPage, so a
        /// subclass of NavigationPage takes the else branch and MainPage itself is cast to
        /// CustomContentPage.
        /// </summary>
        void CloseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {

                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// Mirrors Previous with a pre-increment: with ["a","b","c"] at position 0 it becomes 1 and
        /// loads "b". The button is hidden at the last position, and indexing errors are caught and
        /// ignored.
        /// </summary>
        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            try
            {
                LoadDetail(listMemberIds[++curremtPosition]);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens messaging to the shown member when a user or community subscription is enabled.
        /// Otherwise the popup is replaced by the subscription upgrade view. In both cases this
        /// view's popup is closed first.
        /// </summary>
        private async  void MemberMessageTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                {

                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();


                    // The input's own nameList starts empty; the recipient is passed separately as
                    // the member list built below.
                    var sendMessageInput = new SendMessageInput
                    {
                        nameList = new List<string>(),
                        CommunityRavenId = Settings.CurrentCommunityId,
                        communityName = Settings.CurrentCommunityName,
                        activity = "Message from " + Settings.FirstName,
                        UserName = Settings.UserName
                    };

                    // A single entry whose Key is the stored member id and whose Value is the
                    // stored name from the last LoadDetail.
                    var nameList = new List<member>();
                    nameList.Add(new member { Key = this.memberId, Value = this.memberName });

                    // Pushed onto the navigation stack of MainPage after this view's popup has
                    // been closed.
                    await Application.Current.MainPage.Navigation.PushAsync(new MessageView(sendMessageInput, nameList));
                }
                else
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowSubscriptionUpgradeView();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces this view with a popup listing the payment choices. A new PaymentOptionsList is
        /// built on every tap, so the handler is attached once to each new list instance rather
        /// than repeatedly to one list.
        /// </summary>
        private async void MemberPaymentTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var options = new PaymentOptionsList(Actions);
                options.SetupForJoin();
                // The list reports the chosen action string through ActionHandlers, which
                // MemberPaymentTGR_Tapped1 receives as e1.
                options.ActionHandlers += MemberPaymentTGR_Tapped1;

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(options, 0, 0, true);



            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs after a payment choice is made. It shows the loading popup and fetches the current
        /// user's payment transactions for the community. It then narrows the team member list to
        /// the shown member and opens PaymentRequestPage, passing true as a second argument when
        /// the CreditPayemnt string was chosen.
        /// </summary>
        private async void MemberPaymentTGR_Tapped1(object sender1, string e1)
        {
            try
            {
                // The community id has StripCollectionName applied, whereas LoadDetail reads
                // CurrentCommunityIdWithoutCollection.
                PaymentTransactionInput paymentTransactionInput = new PaymentTransactionInput
                {
                    UserName = Settings.UserName,
                    CommunityId = Settings.CurrentCommunityId.StripCollectionName()

                };
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView);
                var merchantPaymentTransaction = await TransactionMerchantService.MyPaymentsTransactions(paymentTransactionInput);

                // A null result just closes the loading popup and stops, and no page is opened.
                if (merchantPaymentTransaction.IsNull())
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    return;
                }

                // Replaces any team member list from the response with only the shown member,
                // using the id and name stored by LoadDetail.
                merchantPaymentTransaction.TeamMember = new List<MemberListItem>();
                merchantPaymentTransaction.TeamMember.Add(new MemberListItem() { MemberId = memberId, Name = memberName });

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // The chosen string is compared with the same two constants added to Actions. Any
                // other string closes the loading popup but pushes no page.
                if (e1 == CustomStrings.RequestPayment)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(merchantPaymentTransaction));
                }
                else if (e1 == CustomStrings.CreditPayemnt)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(merchantPaymentTransaction, true));
                }
            }
            catch (Exception ex)
            {
                // Makes sure the loading popup is closed after a failure, and discards any error
                // raised while closing it.
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens the link stored in the tapped icon's ClassId. The cast sits outside the try, while
        /// building the Uri and opening it are inside. A ClassId that is null or not an absolute
        /// URI makes the Uri constructor throw; that exception is swallowed, so the tap has no
        /// effect.
        /// </summary>
        private void IconImgTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var image = (Image)sender;




            try
            {

                Device.OpenUri(new Uri(image.ClassId));


            }
            catch
            {

            }
        }

    }
}
