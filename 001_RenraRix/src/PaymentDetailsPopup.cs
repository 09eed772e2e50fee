/*
 * Shows the read-only details of one payment log entry inside a framed card, with a back button
 * and, for some entries, a button to cancel the payment. The constructor fills disabled entries
 * from the PaymentLog, places them in two grids under a header grid and wraps everything in a
 * padded frame. Cancelling goes through a subscription check and a confirmation alert.
 * CancelPayment then sends the stored payment id to TransactionMerchantService, shows a loading
 * popup while it waits, shows the returned message and raises trigger_Refresh. Every popup is
 * opened and closed through the CustomContentPage that is the current page of the NavigationPage
 * at Application.Current.MainPage, and each of these casts throws if the app is not built that
 * way.
 */
using System;
using DLToolkit.Forms.Controls;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.Services;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Switch = Xamarin.Forms.Switch;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace RenraRix
{
    public class PaymentDetailsPopup : ContentView
    {
        /// <summary>
        /// Shown as a popup on the current page while the cancel request is running, then closed
        /// once the service call returns or fails.
        /// </summary>
        private readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Raised by CancelPayment with the clicked button as sender and true, after the service
        /// has answered and its message has been dismissed.
        /// </summary>
        public EventHandler<bool> trigger_Refresh;

        /// <summary>
        /// Goes into column 0 of grdHeader, and only when the constructor gets a non-null
        /// PaymentLog.
        /// </summary>
        private  MyLabel TitleLable = new MyLabel()
                {
                    Style = CustomStyles.MyHeaderLabelStyle,
                    Text = "Payment Details",
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.End,
                    TextColor = CustomColors.CustomBlueHex
                }; 

        private MyLabel lblActivitytitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Activity",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private MyLabel lblAmounttitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Amount",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private MyLabel lblBalancetitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Balance",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private MyLabel lbldatetitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Date",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private MyLabel lblDestitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Description",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        private MyLabel lblstatustitle = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Type",
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };

        /// <summary>
        /// Hidden by default. The constructor shows it only for a cancelled entry, and only when
        /// the cancel button was not added instead.
        /// </summary>
        private MyLabel lblCancelPaymentNote = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Note: This Transaction has been cancelled.",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false
        };


        /// <summary>
        /// The entries are disabled so they serve as display-only fields. If data is null, these
        /// placeholder texts are never replaced and are what the user sees.
        /// </summary>
        private MyEntry txtdes = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Description",
            IsEnabled = false
                        
        };

        private MyEntry txtdate = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Date",
            IsEnabled = false
        };

        private MyEntry txtstatus = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Stauts",
            IsEnabled = false
        };

        private MyEntry txtBal = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Balance",
            IsEnabled = false
        };

        private MyEntry txtAmount = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Amount",
            IsEnabled = false
        };

        private MyEntry txtActivity = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = "Activity",
            IsEnabled = false
        };

        
        /// <summary>
        /// Label and value columns in a 1.5 to 2.5 star ratio, so labels get 37.5% and values 62.5%
        /// of the width. Rows are created by the row indexes passed to Children.Add.
        /// </summary>
        Grid content = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(2.5, GridUnitType.Star)}
            },
            Padding = 0,
            ColumnSpacing = 0,
        };

        /// <summary>
        /// A single row holding two label/value pairs. Stars of 1, 1.5, 1 and 1.5 add up to 5, so
        /// each label gets 20% and each value 30% of the width left after column spacing.
        /// </summary>
        private Grid Amountcontent = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)}
            },
            Padding = 0,
            ColumnSpacing = 2,
        };

        /// <summary>
        /// The title takes the star column. The cancel button, when added, sits in the auto column
        /// and takes only as much width as it needs.
        /// </summary>
        private Grid grdHeader = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(2, GridUnitType.Auto)},
            },
            Padding = 0,
            ColumnSpacing = 5,
        };



        /// <summary>
        /// Only ever holds BackButton, and only when data is non-null.
        /// </summary>
        private StackLayout buttonLayout = new StackLayout()
        {
           
           
            Padding = 0,
            Spacing = 0,
        };

        private MyButton BackButton = new MyButton()
        {
            Text = "BACK",
            Style = CustomStyles.ClosePopupButtonStyle
        };

        private MyButton btnCancelPayment = new MyButton()
        {
            Text = "Cancel Payment",
            Style = CustomStyles.CancelPaymentButtonStyle,
            VerticalOptions = LayoutOptions.End
        };

        MyImage imgDetails = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            Source = CustomImages.DollerImageSource,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Start
        };

        /// <summary>
        /// Taken from data in the constructor so CancelPayment can send it later. It stays null
        /// when no PaymentLog is given.
        /// </summary>
        string _paymentId;

        public PaymentDetailsPopup(PaymentLog data, bool IsFromMyMerchant )
        {
            _paymentId = data?.PaymentId;
            // Closes whatever popup the current page is showing. Exceptions are swallowed, so a
            // failed cast or close does nothing instead of crashing the app.
            BackButton.Clicked += delegate
            {
                try
                {
                    ((CustomContentPage) ((NavigationPage) Application.Current.MainPage).CurrentPage).ClosePopup();

                }
                catch (Exception)
                {
                    
                }
            };

            // Without a user or community subscription, no alert is shown: the details popup is
            // closed and the upgrade view is shown in its place.
            btnCancelPayment.Clicked += async (sender, arg) =>
            {
                if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                {
                    var result = await Application.Current.MainPage.DisplayAlert("Warning!",
                    "Do you want to cancel this payment?", "Yes", "No");
                    // CancelPayment is called for both answers and returns at once on "No". It is
                    // async void, so this call is not awaited.
                    CancelPayment(sender, result);
                }
                else
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowSubscriptionUpgradeView();
                }

            };      
            if (data != null)
            {
                txtActivity.Text = data.ActivityName;
                txtdes.Text = data.Description;
                // Written as a two-digit day, a two-digit month and a four-digit year, separated
                // by slashes.
                txtdate.Text = data.PaymentDate.ToString("dd/MM/yyyy");
                txtstatus.Text = data.Type.ToString();
                txtAmount.Text = data.Amount.ToString();
                txtBal.Text = data.BalanceAfterUpdate.ToString();
                grdHeader.Children.Add(TitleLable, 0, 0);
                // The cancel button needs all three conditions: the type is Payment or
                // ExternalPayment, the entry is not cancelled, and IsFromMyMerchant is true. The
                // single & on bools gives the same result as &&. A cancelled Payment fails the
                // first branch and shows the note. An uncancelled Payment with IsFromMyMerchant
                // false gets neither the button nor the note.
                if(((data.Type == TransactionType.Payment || data.Type == TransactionType.ExternalPayment)&&!data.IsCancelled)&IsFromMyMerchant)
                {
                    grdHeader.Children.Add(btnCancelPayment, 1, 0);
                }
                else if (data.IsCancelled)
                {
                    lblCancelPaymentNote.IsVisible = true;
                }
                // The back button is added only inside this null check, so a popup built without
                // data has no button to close it.
                buttonLayout.Children.Add(BackButton);

            }
            // Fixed layout: activity, description, date and type take rows 0 to 3, each with its
            // label in column 0 and its value in column 1.
            content.Children.Add(lblActivitytitle, 0, 0);
            content.Children.Add(txtActivity, 1, 0);
            content.Children.Add(lblDestitle, 0, 1);
            content.Children.Add(txtdes, 1, 1);
            content.Children.Add(lbldatetitle, 0, 2);
            content.Children.Add(txtdate, 1, 2);
            content.Children.Add(lblstatustitle, 0, 3);
            content.Children.Add(txtstatus, 1, 3);
            Amountcontent.Children.Add(lblAmounttitle, 0, 0);
            Amountcontent.Children.Add(txtAmount, 1, 0);
            Amountcontent.Children.Add(lblBalancetitle, 2, 0);
            Amountcontent.Children.Add(txtBal, 3, 0);
            // Stacking order from top to bottom: detail rows, amount and balance row, cancelled
            // note (hidden unless set above), separator, back button.
            var headerContent = new StackLayout()
            {
                Padding = 0,
                Spacing = 5,
                Children =
                {
                    content,Amountcontent,lblCancelPaymentNote,new SeparatorView(),buttonLayout
                }
            };

            // Header with the title and optional cancel button sits above the details, centred,
            // with 20 units of spacing between them.
            var Gridcontent = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 10,
                Spacing = 20,
                Children =
                {
                    grdHeader,
                    headerContent
                }
            };
            
            // The 20 padding keeps the card off the screen edges. The frame outline uses the first
            // theme colour and falls back to the custom blue.
            var externalContent = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 20,
                Content = new Frame
                {
                    Content = Gridcontent,
                    OutlineColor = CustomColors.GetColorFromString(Settings.AppThemeColor1,
                        CustomColors.CustomBlueHex),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding = 10,
                }
            };
            Content = externalContent;
        }


        /// <summary>
        /// Does nothing unless confirmation is true. Because it is async void, errors cannot reach
        /// the caller, so the catch block below handles them itself.
        /// </summary>
        public async void CancelPayment(object sender, bool confirmation)
        {
            try
            {
                if (confirmation)
                {
                    var service = new TransactionMerchantService();
                    CancelPaymentInput data = new CancelPaymentInput();
                    data.CurrentUser = Settings.UserName;
                    // The current community id is sent as RavenId alongside the signed-in user
                    // name and the payment id.
                    data.RavenId = Settings.CurrentCommunityId;
                    data.PaymentId = _paymentId;
                    // The button is disabled first. Then the details popup is closed and the
                    // loading view is shown in its place before the request starts.
                    btnCancelPayment.IsEnabled = false;
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).ShowPopup(ProgressLoadingView, true);
                    // The returned string is shown to the user unchanged. This method treats only
                    // a thrown exception as a failure.
                    var result = await service.CanelPayment(data);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                    // Awaited, so the button is re-enabled, the page's popup closed and the
                    // refresh raised only after the user dismisses the message.
                    await ((CustomContentPage) 
                        ((NavigationPage) Application.Current.MainPage).CurrentPage).DisplayAlert("Information",
                        result, "OK");
                    btnCancelPayment.IsEnabled = true;
                    ((CustomContentPage) ((NavigationPage) Application.Current.MainPage).CurrentPage)
                        .ClosePopup();
                    // Raised even when the service's message reports a problem, because only
                    // exceptions lead to the failure path.
                    trigger_Refresh(sender, true);
                }
            }
            catch (Exception)
            {
                // On any failure the button is enabled again. Then the open popup, which may be
                // the loading view, is closed and a generic retry message is shown.
                btnCancelPayment.IsEnabled = true;
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information",
                        "The payment could not be cancelled. Please try again.", "OK");
                }
                catch (Exception)
                {
                    // Errors from closing the popup or showing the alert are ignored, so nothing
                    // escapes this async void method.
                    ;
                }
            }
        }


    }
}
