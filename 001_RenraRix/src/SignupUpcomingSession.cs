/*
 * Builds a tappable card for one signup session: a colored month header, the weekday and day
 * number, a time range, an attendance line with a user icon, and an optional QR code link. The
 * constructor creates the controls, wires the tap handlers, then assembles the layout inside a
 * material frame. LoadData fills in those controls from a SignupItem, shows or hides them, and
 * keeps the item in signupItemModel. Tapping the card turns the kept item's date and time into a
 * DateTime and raises SessionClicked. Tapping the QR link opens a popup built from the code stored
 * in the label's ClassId.
 */
using System;
using System.Globalization;
using RenraRix.ViewModels;
using Sharpnado.MaterialFrame;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public class  SignupUpcomingSession : ContentView
    {
        #region Private Property        
        MyLabel lblMonth, lblWeekName, lblDate, lblEventTime, lblQRCode;
        StackLayout slSUDetail;
        MyLabel lblAttendingHeader;
        MyLabel lblRemainingSpot;
        StackLayout slAttengingSpotDetail;
        Grid gridAttengingSpotDetail;
        MyImage imgUser;
        TapGestureRecognizer tgrSUDetail;
        TapGestureRecognizer tgrQRCode;
        /// <summary>
        /// Starts as an empty item, so the card tap handler can read it before LoadData runs.
        /// LoadData replaces it only after the item's date parses.
        /// </summary>
        public Common.SignupItem signupItemModel;
        Sharpnado.MaterialFrame.MaterialFrame materialFrame;
        #endregion

        #region Constructor
        /// <summary>
        /// The order matters: the controls and recognizers must exist before InitializeEvent
        /// subscribes to them, and InitializeControls attaches those same recognizers to the built
        /// tree.
        /// </summary>
        public SignupUpcomingSession()
        {
            InitializePropertyValue();
            InitializeStyles();
            InitializeEvent();
            InitializeControls();
        }
        #endregion

        #region Public Event
        /// <summary>
        /// Raised by a card tap with the session's start, or with midnight of its date when no time
        /// is set.
        /// </summary>
        public event EventHandler<DateTime> SessionClicked;
        #endregion

        #region Initalized Property Method
        private void InitializePropertyValue()
        {                             
            // lblMonth sits in the colored header; the other labels sit in the white body below
            // it.
            lblMonth = new MyLabel { Style = CustomStyles.MyLabelStyle, TextColor = Color.White, FontSize = CustomFonts.H3, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
            lblWeekName = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H6, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblDate = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H0, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblEventTime = new MyLabel { Style = CustomStyles.MyLabelStyle, FontSize = CustomFonts.H8, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand };           
            // Hidden until LoadData finds a QR code; its ClassId then carries the code to the
            // popup.
            lblQRCode = new MyLabel
            {
                Text = "QR Code",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H7,
                TextColor = CustomColors.LightBlue,
                TextDecorations = TextDecorations.Underline,
                IsVisible = false,
                Padding = new Thickness(10,0,10,0)
            };

            slSUDetail = new StackLayout { Padding = new Thickness(5, 5, 5, 0), Spacing = 3, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White };            
            lblAttendingHeader = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H7, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start };
            lblRemainingSpot = new MyLabel { Style = CustomStyles.MyLabelStyle, FontSize = CustomFonts.H8, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start };
            slAttengingSpotDetail = new StackLayout { Padding = 0, Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };

            // Two columns: a fixed 25-unit column for the user icon and a star column that takes
            // the rest for the attendance text, in a single auto-sized row.
            gridAttengingSpotDetail = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }}, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, Padding = new Thickness(5, 0, 0, 0), VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 0, 0, 5) };
            imgUser = new MyImage { TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.user_rightImgSource, VerticalOptions = LayoutOptions.Start, HeightRequest = 10, WidthRequest = 10, Margin = 0};

            tgrSUDetail = new TapGestureRecognizer();
            tgrQRCode = new TapGestureRecognizer();
            signupItemModel = new Common.SignupItem();

            slSUDetail.Children.Add(lblWeekName);
            slSUDetail.Children.Add(lblDate);
            slAttengingSpotDetail.Children.Add(lblAttendingHeader);
            slAttengingSpotDetail.Children.Add(lblRemainingSpot);
            // The icon goes in column 0 and the text stack in column 1, both in row 0.
            gridAttengingSpotDetail.Children.Add(imgUser, 0 , 0);
            gridAttengingSpotDetail.Children.Add(slAttengingSpotDetail,1,0);
        }

        private void InitializeStyles()
        {
            
        }

        private void InitializeEvent()
        {
            tgrSUDetail.Tapped += TgrSUDetail_Tapped;
            tgrQRCode.Tapped += TgrQRCode_Tapped;         
        }

        private void InitializeControls()
        {
            // Only the top corners are rounded (10,10,0,0) to match the frame's CornerRadius of
            // 10. The colored header follows the card's top edge while its bottom meets the white
            // body squarely.
            var monthHolder = new PancakeView
            {
                BackgroundColor = CustomColors.PrimaryColorHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = lblMonth,
                CornerRadius = new CornerRadius(10,10,0,0),
                IsClippedToBounds = true,
                Padding = new Thickness(0, 5, 0, 5)
            };

            // White wrapper, so the area behind the header's rounded corners shows white.
            var monthHolderWhite = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    monthHolder
                }
            };

            // Vertical order of the card: month header, weekday and day, time range, attendance
            // row, QR link.
            var stackMain = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    monthHolderWhite,
                   slSUDetail,
                    lblEventTime,                  
                    gridAttengingSpotDetail,
                    lblQRCode
                },
                Spacing = 5,
                Padding = new Thickness(0, 0, 0, 5)
            };
            
            materialFrame = new Sharpnado.MaterialFrame.MaterialFrame
            {
                Padding = 0,
                CornerRadius = 10,
                Margin = new Thickness(5,5,5,10),
                MaterialTheme = Sharpnado.MaterialFrame.MaterialFrame.Theme.Acrylic,
                Content = stackMain               
            };

            StackLayout stackMainContent = new StackLayout
            {
                 Padding = new Thickness(10, 10, 10, 10),
                  Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                     HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackMainContent.Children.Add(materialFrame);
            // The QR label gets its own recognizer, separate from the one for the whole card.
            lblQRCode.GestureRecognizers.Add(tgrQRCode);
            Content = stackMainContent;
            // Content was set on the line above, so this recognizer attaches to stackMainContent,
            // and taps on the padding around the frame also count as card taps.
            Content.GestureRecognizers.Add(tgrSUDetail);
        }
        #endregion

        #region Action Methods
        private void TgrQRCode_Tapped(object sender, EventArgs e)
        {
            try
            {
                // This assumes the main page is a NavigationPage whose current page is a
                // CustomContentPage. Any other setup throws InvalidCastException, which the catch
                // hands to ExceptionHelper, and no popup is shown.
                var qrCodePopup = new Views.Activities.GroupPlay.SubViews.QRCodeSubView(lblQRCode.ClassId);
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(qrCodePopup, 0, 0, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }  

        private void TgrSUDetail_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Now is only an initial value that both branches overwrite. A parse failure
                // therefore skips the event rather than sending the current time.
                DateTime dateTime = DateTime.Now;
                if (signupItemModel.Time.IsNotNullAndEmpty())
                {
                    // Exact invariant format: Date must be "yyyy-MM-dd" and Time must be 24-hour
                    // "HH:mm". For example, Time "18:30" yields 18:30 on that date, while "6:30
                    // PM" would throw FormatException.
                    dateTime = DateTime.ParseExact(signupItemModel.Date + " " + signupItemModel.Time, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without a time, the result is midnight of the date.
                    dateTime = DateTime.ParseExact(signupItemModel.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                SessionClicked?.Invoke(this, dateTime);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }       
        #endregion

        #region Public Method
        public void LoadData(Common.SignupItem signupItem)
        {
            try
            {
                // Parsed first, using the current culture. If it throws, the catch leaves
                // signupItemModel and every label unchanged from the previous load.
                DateTime signupDate = DateTime.Parse(signupItem.Date);
                signupItemModel = signupItem;
                // "MMMM" and "dddd" give the full month name and the full weekday name in the
                // current culture.
                lblMonth.Text = signupDate.ToString("MMMM");
                // Visibility of the header, weekday and day follows GroupPlayDate, not Date, even
                // though their text comes from Date.
                lblMonth.IsVisible = signupItemModel.GroupPlayDate.IsNotNullAndEmpty();
                lblWeekName.Text = signupDate.ToString("dddd");
                lblWeekName.IsVisible = signupItem.GroupPlayDate.IsNotNullAndEmpty();

                // Day number without a leading zero; for example, the 5th shows "5".
                lblDate.Text = signupDate.Date.Day.ToString();
                lblDate.IsVisible = signupItem.GroupPlayDate.IsNotNullAndEmpty();

                // Shown as "Time - EndTime", for example "18:30 - 20:00". It is hidden when Time
                // is empty, whatever EndTime holds.
                lblEventTime.Text = signupItem.Time + " - " + signupItem.EndTime;
                lblEventTime.IsVisible = signupItem.Time.IsNotNullAndEmpty();

                if (signupItem.AttendingCount.IsNotNullAndEmpty())
                {
                    lblAttendingHeader.Text = signupItem.AttendingCount;
                    lblAttendingHeader.IsVisible = signupItem.AttendingCount.IsNotNullAndEmpty();
                    if (Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
                        materialFrame.WidthRequest = materialFrame.MinimumWidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth) / 3;
                }
                else
                {
                    // With no attendance count, the icon row is hidden and the weekday/day block
                    // gets extra padding on the top, left and bottom.
                    gridAttengingSpotDetail.IsVisible = false;
                    if (Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
                        materialFrame.WidthRequest = materialFrame.MinimumWidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth) / 3;
                    slSUDetail.Padding = new Thickness(10, 10, 0, 10);
                }
                // Set whether or not the attendance row is visible.
                lblRemainingSpot.Text = signupItemModel.RemainingSpot;

                // The label is switched on here for an item with a QR code and hidden for one
                // without, so a reused card never shows an earlier link.
                if (signupItem.QrCode.IsNotNullAndEmpty())
                {
                    // The code is kept on the label itself; TgrQRCode_Tapped reads it back to
                    // build the popup.
                    lblQRCode.ClassId = signupItem.QrCode;
                    lblQRCode.IsVisible = true;
                }
                else
                {
                    lblQRCode.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown, so the card may be left partly updated.
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion
    }
}
