/*
 * Builds a confirmation popup for cancelling a membership, with wording and buttons chosen by two
 * constructor flags, and reports the user's choice through CancellationAction. isCancelMembers
 * picks the text for cancelling another user's membership rather than one's own. IsRecurring picks
 * the description and, when the other user's membership is recurring, adds a second yes button.
 * Each yes button closes the popup and raises CancellationAction with false or true, while the No
 * button and the close icon only close the popup. Every close goes through the CustomContentPage
 * that is the current page of the app's NavigationPage main page, so the view expects to be shown
 * as that page's popup.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using Sharpnado.Shades;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace RenraRix.Views.Activities.Membership.SubViews
{
    public class CancelMembershipSubView : ContentView
    {
        /// <summary>
        /// Each button frame is wrapped in its own Shadows with the same soft shade. These
        /// wrappers, not the frames, are what go into the grid.
        /// </summary>
        private Shadows YesButtonShadows;
        private Shadows YesConfirmButtonShadows;
        private Shadows NoButtonShadows;

        private MyImage closeImage;
        private MyLabel messageLabel;
        private MyLabel DiscriptionLabel;

        private MyLabel YesLabel;
        /// <summary>
        /// The main yes button. Tapping it raises CancellationAction with false, and in the
        /// two-option layout its label reads as cancelling at the end of the period.
        /// </summary>
        private Frame YesButtonFrame;

        private MyLabel YesConfirmLabel;
        /// <summary>
        /// The second yes button raises CancellationAction with true, shown as cancelling
        /// immediately. Its label may wrap onto two lines.
        /// </summary>
        private Frame YesConfirmButtonFrame;

        private MyLabel NoLabel;
        private Frame NoButtonFrame;

        /// <summary>
        /// Raised with false from YesButtonFrame and with true from YesConfirmButtonFrame, and the
        /// sender argument is always null. Subscribers must attach before a yes tap, because with
        /// no listener the handlers do nothing, not even close the popup.
        /// </summary>
        public event EventHandler<bool> CancellationAction;

        /// <summary>
        /// Layout by flags: with both flags true, row 0 holds No and "Yes, Cancel Immediately", and
        /// row 1 holds "Yes, Cancel At The End Of The Period" across both columns. With
        /// isCancelMembers true and IsRecurring false, or with isCancelMembers false, a single row
        /// holds No and then Yes.
        /// </summary>
        public CancelMembershipSubView(bool IsRecurring, bool isCancelMembers)
        {
            closeImage = new MyImage()
            {
                Source = CustomImages.BlackCrossImageSource,
                HeightRequest = 10,
                WidthRequest = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                TintColor = Color.Black,
                Margin = new Thickness(0, 5, 0, 0)
            };

            messageLabel = new MyLabel
            {
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin=0,
                Padding=0,
                FontFamily = "Nunito-Bold",
            };

            // Hidden at creation. Both branches below give it text and make it visible.
            DiscriptionLabel = new MyLabel
            {
                FontSize = CustomFonts.H3,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Regular",
                IsVisible = false
            };
            
            YesLabel = new MyLabel()
            {
                Text = "Yes",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily= "Nunito-Bold",
                FontSize= CustomFonts.H2,
                Padding=0
            };

            YesButtonFrame = new Frame()
            {
                BackgroundColor = CustomColors.GreenColor,
                CornerRadius = 5,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                HasShadow=false,
                Padding=5
            };

            YesConfirmLabel = new MyLabel()
            {
                Text = "Yes",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Bold",
                FontSize = CustomFonts.H2,
                MaxLines=2,
                LineBreakMode=LineBreakMode.WordWrap,
                Padding=0
            };

            YesConfirmButtonFrame = new Frame()
            {
                BackgroundColor = CustomColors.GreenColor,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5
            };


            NoLabel = new MyLabel()
            {
                Text = "No",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Bold",
                FontSize = CustomFonts.H2,
                Padding=0
            };

            NoButtonFrame = new Frame()
            {
                BackgroundColor = CustomColors.CustomLightSkinGrayHex,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5
            };

            YesButtonFrame.Content = YesLabel;

            YesButtonShadows = new Shadows()
            {
                Shades = new[]
                       {
                            new Shade
                            {
                              Color=Color.Black,
                              BlurRadius = 5.0,
                              Offset = new Point(0, 2),
                              Opacity = 0.25,
                            }
                    },
                Content = YesButtonFrame,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            }; 

            YesConfirmButtonFrame.Content = YesConfirmLabel;

            YesConfirmButtonShadows = new Shadows()
            {
                Shades = new[]
                       {
                            new Shade
                            {
                              Color=Color.Black,
                              BlurRadius = 5.0,
                              Offset = new Point(0, 2),
                              Opacity = 0.25,
                            }
                    },
                Content = YesConfirmButtonFrame,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            NoButtonFrame.Content = NoLabel;

            NoButtonShadows = new Shadows()
            {
                Shades = new[]
                       {
                            new Shade
                            {
                              Color=Color.Black,
                              BlurRadius = 5.0,
                              Offset = new Point(0, 2),
                              Opacity = 0.25,
                            }
                    },
                Content = NoButtonFrame,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Two equal star columns split the width evenly between No and a yes button. One row
            // is declared, and only the recurring case for another user also places a child in row
            // 1.
            var grid = new Grid
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width=new GridLength(1,GridUnitType.Star),
                    },
                    new ColumnDefinition()
                    {
                        Width=new GridLength(1,GridUnitType.Star),
                    }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition()
                    {
                        Height=new GridLength(1,GridUnitType.Star),
                    }
                },
                Padding = new Thickness(0, 5)
            };

            if (isCancelMembers == true)
            {
                messageLabel.Text = "Are you sure you want to cancel this user's membership subsciption?";

                string text = "It will terminate immediately and they will not be automatically refunded.";
                string text1 = "It will not renew at the end of the current subscription period.";

                // Recurring: the membership will not renew at the end of the period.
                // Non-recurring: it ends at once, with a note that there is no automatic refund.
                DiscriptionLabel.Text = IsRecurring == true ? text1 : text;

                DiscriptionLabel.IsVisible = true;

                grid.Children.Add(NoButtonShadows, 0, 0);

                // Only in this case does the immediate-cancel button enter the grid, so only this
                // layout can raise CancellationAction with true.
                if (IsRecurring)
                {
                    // Zero padding gives the longer two-line "Yes, Cancel Immediately" label more
                    // room in its half-width cell.
                    YesConfirmButtonFrame.Padding = 0;
                    YesConfirmLabel.Text = "Yes, Cancel Immediately";
                    YesLabel.Text = "Yes, Cancel At The End Of The Period";

                    grid.Children.Add(YesConfirmButtonShadows, 1, 0);
                    grid.Children.Add(YesButtonShadows, 0, 1);
                    // The end-of-period button spans both columns of row 1, beneath No and the
                    // immediate-cancel button.
                    Grid.SetColumnSpan(YesButtonShadows, 2);
                }
                else
                {
                    grid.Children.Add(YesButtonShadows, 1, 0);
                }
            }
            else
            {
                // Own membership: the same description choice as above but without the refund
                // note, and always one row of No and Yes whatever IsRecurring is.
                messageLabel.Text = "Are you sure you want to cancel this membership subsciption?";

                string text = "It will terminate immediately.";
                string text1 = "It will not renew at the end of the current subscription period.";

                DiscriptionLabel.Text = IsRecurring == true ? text1 : text;

                DiscriptionLabel.IsVisible = true;

                grid.Children.Add(NoButtonShadows, 0, 0);
                grid.Children.Add(YesButtonShadows, 1, 0);
            }

            //Gesture Event Binding

            var cancelFR = new TapGestureRecognizer();
            // Recognizers are attached to the frames, so a tap anywhere on a button's frame
            // counts, not only a tap on its label.
            cancelFR.Tapped += CancelButtonClick;
            YesButtonFrame.GestureRecognizers.Add(cancelFR);

            var confirmCancelFR = new TapGestureRecognizer();
            confirmCancelFR.Tapped += ConfirmCancelButtonClick;
            YesConfirmButtonFrame.GestureRecognizers.Add(confirmCancelFR);


            var closeFR = new TapGestureRecognizer();
            NoButtonFrame.GestureRecognizers.Add(closeFR);
            closeFR.Tapped += CloseButtonClick;

            var imgCloseTGR = new TapGestureRecognizer();
            closeImage.GestureRecognizers.Add(imgCloseTGR);
            // The close icon dismisses the popup the same way as No, without raising
            // CancellationAction.
            imgCloseTGR.Tapped += delegate (object sender, EventArgs e)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            };

            var titleStack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = {
                    messageLabel,
                    closeImage
                }
            };

            var mainStack = new StackLayout()
            {
                Padding = new Thickness(10, 20),
                Spacing = 20,
                Children = {
                    titleStack,
                    DiscriptionLabel,
                    grid,
                }
            };

            var layoutView = new ContentView()
            {
                Content = mainStack,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The white rounded card. It is then wrapped in a shadow and centred in a padded stack
            // so the shade has room on every side.
            var popup = new CustomFrameBorder()
            {
                Content = layoutView,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Radius = 10,
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                BorderWidth = 1,
                Padding = 1,
                Margin = 10,
            };

            var popupShadows = new Shadows()
            {
                Shades = new[]
                {
                    new Shade
                    {
                        Color=Color.Black,
                        BlurRadius = 20.0,
                        Offset = new Point(0, 5),
                        Opacity = 0.25,
                    }
                },
                Content = popup,
              
            };

            var finalView = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    popupShadows,
                },
                Padding = 15
            };

            Content = finalView;

        }

        void CloseButtonClick(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }

        void CancelButtonClick(object sender, EventArgs e)
        {
            // With no subscriber the tap is ignored and the popup stays open.
            if (CancellationAction != null)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // The popup is closed first and then subscribers run with false, which is the
                // end-of-period choice in the two-option layout.
                CancellationAction(null, false);
            }
        }

        void ConfirmCancelButtonClick(object sender, EventArgs e)
        {
            if (CancellationAction != null)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // True marks the immediate-cancel choice, and this is the only path that passes
                // true.
                CancellationAction(null, true);
            }
        }
    }
}
