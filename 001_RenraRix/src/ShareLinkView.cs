/*
 * Builds a white panel that shows either an invitation link or a community access code and lets
 * the user share it, copy it, or open an add-member page. The constructor nests the prebuilt
 * controls into layouts, attaches tap commands to three framed buttons, and lays them out in two
 * or three grid columns depending on the user's role and the add-member, group-play and session
 * types. setupControl must run afterwards. It stores the link, code and activity name that the tap
 * handlers and popup handler read when tapped, and it switches between the link section and the
 * code section. A popup with "Copy Link" and "Share" items is filled in the constructor, and its
 * selection is handled by Popup_ItemSlected.
 */
using RenraRix.Common;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.ViewModels;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    public class ShareLinkView : ContentView
    {


        /// <summary>
        /// Popup gets its two items from SetupPopup, and its ItemSlected event is subscribed in the
        /// constructor. It is shown from CopyToClipBoradLabel_Clicked.
        /// </summary>
        UtilityPopup Popup = new UtilityPopup();

        MyLabel lblHeadUrlsection = new MyLabel
        {
            Style = CustomStyles.MyCommentsLabelStyle,
            Text = "Share this invitation link so people can join",
            HorizontalOptions = LayoutOptions.Center
        };
        /// <summary>
        /// Gets its text only in setupControl's member branch, where it shows the community access
        /// code.
        /// </summary>
        MyLabel lblCommunityCode = new MyLabel
        {
            Style = CustomStyles.MyHeaderLabelStyle,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(30, 00, 30, 00),
        };

        MyLabel lblNote1 = new MyLabel
        {
            Text = "People can enter this on their web or",
            Style = CustomStyles.MyCommentsLabelStyle,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        MyLabel lblNote2 = new MyLabel
        {
            Text = "app dashboard to join your community",
            Style = CustomStyles.MyCommentsLabelStyle,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        MyLabel lblNote3 = new MyLabel
        {
            Text = "OR",
            Style = CustomStyles.MyCommentsLabelStyle,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };

        /// <summary>
        /// Disabled, so the link is displayed but cannot be edited. Its text is set only by
        /// setupControl's link branch.
        /// </summary>
        MyEntry txtmemberUrl = new MyEntry
        {
            Style = CustomStyles.MyNewEntryStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            bgColor = Color.White,
            IsEnabled = false
        };

        Button CopyToClipBoradLabel = new Button
        {
            Text = "Share invitation link",
            Style = CustomStyles.ShareButtonStyle,
            BorderRadius = 3,
            Margin = new Thickness(30, 10, 30, 00)
        };

        StackLayout BluebgTextLayout = new StackLayout()
        { BackgroundColor = Color.White, Padding = new Thickness(30, 00, 30, 00) };
        /// <summary>
        /// Starts hidden and wraps the URL entry. setupControl makes it visible only when
        /// isFromMember is false.
        /// </summary>
        CustomFrameBorder Blueborderframe = new CustomFrameBorder()
        {
            HasShadow = false,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.White,
            Radius = 5,
            Padding = 0,
            IsClippedToBounds = true,
            BorderColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            BorderWidth = 3,
            IsVisible = false
        };

        StackLayout WhiteEntryContainerLayout = new StackLayout()
        {
            BackgroundColor = Color.White,
            Padding = new Thickness(30, 5, 30, 5)
        };

        Frame CommunityCodeframe = new Frame()
        {
            HasShadow = false,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            CornerRadius = 5f,
            Padding = 3,
        };

        /// <summary>
        /// Hidden until setupControl's member branch shows it together with CommunityCodeframe.
        /// </summary>
        StackLayout CommunityCodeLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            Padding = new Thickness(30, 5, 30, 5),
            IsVisible = false
        };

        /// <summary>
        /// Hidden at first. setupControl shows it only in member mode, below the access code.
        /// </summary>
        StackLayout NoteSectionLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = 3,
            IsVisible = false,
            Spacing = 5
        };

        Frame shareframe = new Frame()
        {
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = 0,
            IsClippedToBounds = true,
            HeightRequest = 45,
            CornerRadius = 5f,
            HasShadow = false
        };
        Frame addMemberframe = new Frame()
        {
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = 0,
            IsClippedToBounds = true,
            HeightRequest = 45,
            CornerRadius = 5f,
            HasShadow = false
        };

        MyImage shareimg = new MyImage
        {
            TintColor=CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            Source = CustomImages.ShareLinkIconImageSource,
            HeightRequest = 25,
            WidthRequest = 25,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        MyImage addMemberimg = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            Source = CustomImages.AddParticipantsImageSource,
            HeightRequest = 25,
            WidthRequest = 25,
            Margin = 5,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        MyLabel sharelbl = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Share link",
        };

        MyLabel addmemberlbl = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Add Member",
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            Margin = new Thickness(0, 0, 5, 0)
        };
        Frame copyframe = new Frame()
        {
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = 0,
            IsClippedToBounds = true,
            HeightRequest = 45,
            CornerRadius = 5f,
            HasShadow = false
        };
        MyImage copyimg = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            Source = CustomImages.CopyLinkIconImageSource,
            HeightRequest = 25,
            WidthRequest = 25,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        MyLabel copylbl = new MyLabel()
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Copy link",
        };

        /// <summary>
        /// Starts with two equal star columns for the share and copy frames. The constructor adds a
        /// third column when the add-member frame is shown, so each frame then takes a third of the
        /// width.
        /// </summary>
        Grid sharecopygrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = new Thickness(15, 00, 15, 05),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 20,
            RowSpacing = 0
        };

        /// <summary>
        /// The group-play arguments serve only two purposes: they decide whether the add-member
        /// frame appears, and they are forwarded unchanged to AddMemberPage.
        /// </summary>
        public ShareLinkView(AddMemberType addMemberType = AddMemberType.MAP, string groupPlayManagerId = null, GpType gpType = GpType.Other, string groupPlayId = null, string groupPlayDate=null, SessionType sessionType=SessionType.Other)
        {
            // Both the URL frame and the code frame always sit inside BluebgTextLayout.
            // setupControl decides which one is visible, so neither is added or removed later.
            CommunityCodeframe.Content = CommunityCodeLayout;
            Blueborderframe.Content = WhiteEntryContainerLayout;
            BluebgTextLayout.Children.Add(Blueborderframe);
            BluebgTextLayout.Children.Add(CommunityCodeframe);
            WhiteEntryContainerLayout.Children.Add(txtmemberUrl);
            CommunityCodeLayout.Children.Add(lblCommunityCode);
            NoteSectionLayout.Children.Add(lblNote1);
            NoteSectionLayout.Children.Add(lblNote2);
            var addmemberstack = new StackLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Padding = 0, Spacing = 5,Orientation=StackOrientation.Horizontal };
            addmemberstack.Children.Add(addMemberimg);
            addmemberstack.Children.Add(addmemberlbl);
            addMemberframe.Content = addmemberstack;
            // A tap pushes AddMemberPage with two empty strings between the add-member type and
            // the forwarded group-play values. The task is not awaited, so the catch only sees
            // exceptions thrown before PushAsync returns.
            addMemberframe.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    try
                    {
                        Navigation.PushAsync(new AddMemberPage(addMemberType, "", "", groupPlayManagerId, gpType, groupPlayId, groupPlayDate));
                    }
                    catch (Exception)
                    {
                        // Unable to push page
                    }
                })
            });
            var sharestack = new StackLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Padding =0, Spacing = 5, Orientation = StackOrientation.Horizontal };
            sharestack.Children.Add(shareimg);
            sharestack.Children.Add(sharelbl);
            shareframe.Content = sharestack;
            shareframe.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    try
                    {
                        string shareText;
                        if (string.IsNullOrEmpty(_ActivityName))
                        {
                            shareText= "I'm inviting you to join " + Helpers.Settings.CurrentCommunityName + ". Click here to sign up (" + _Url + ")";
                        }
                        else
                        {
                            shareText = "I'm inviting you to join " + Helpers.Settings.CurrentCommunityName + " / "+ _ActivityName+". Click here to sign up (" + _Url + ")";
                        }
                        
                        // The platform share service is resolved through DependencyService on each
                        // tap. Any exception it throws is swallowed by the surrounding catch.
                        DependencyService.Get<IShareable>().ShareLink(shareText);
                    }
                    catch (Exception)
                    {
                    }
                })
            });
            var copystack = new StackLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Padding = 0, Spacing = 5, Orientation = StackOrientation.Horizontal };
            copystack.Children.Add(copyimg);
            copystack.Children.Add(copylbl);
            copyframe.Content = copystack;
            copyframe.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    try
                    {
                        // The copy happens before the alert. If MainPage is not a NavigationPage,
                        // or its current page is not a CustomContentPage, the cast throws after
                        // the URL is already on the clipboard, and the exception is swallowed
                        // without showing the alert.
                        DependencyService.Get<IClipboardService>().CopyToClipboard(_Url);
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Copied to clipboard", "OK");
                    }
                    catch (Exception)
                    {
                    }
                })
            });

            // Users who are neither administrator nor organiser always get the two-column share
            // and copy layout, whatever the add-member arguments are.
            if(Helpers.Settings.IsAdministrator || Helpers.Settings.IsAdministratorOrOrganiser)
            {
                // Add Member is offered for MAP, or for GroupPlay when either the group-play type
                // or the session type is one of the listed ones. For example, GroupPlay with
                // GpType.Other and SessionType.AdditionalPlayer still passes, because the session
                // type alone satisfies the inner condition.
                if ((addMemberType == AddMemberType.GroupPlay && (gpType == GpType.Availability || gpType == GpType.Players || gpType==GpType.Reschedule
                    || sessionType==SessionType.Availability|| sessionType== SessionType.Players || sessionType == SessionType.AdditionalPlayer || sessionType == SessionType.AdditionalPlayerAvailability)) || addMemberType==AddMemberType.MAP)
                {
                    // The third column must exist before a child is placed in column 2. The frames
                    // then take columns 0 to 2 in the order add member, share, copy.
                    sharecopygrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    sharecopygrid.Children.Add(addMemberframe, 0, 0);
                    sharecopygrid.Children.Add(shareframe, 1, 0);
                    sharecopygrid.Children.Add(copyframe, 2, 0);
                }
                else
                {
                    // In this branch addMemberFrame is never attached, so its tap command can
                    // never fire.
                    sharecopygrid.Children.Add(shareframe, 0, 0);
                    sharecopygrid.Children.Add(copyframe, 1, 0);
                }
            }
            else
            {
                sharecopygrid.Children.Add(shareframe, 0, 0);
                sharecopygrid.Children.Add(copyframe, 1, 0);
            }        
           

            // Top-to-bottom order of the panel: the heading, the link or code block, the notes,
            // then the button grid.
            var wrapperStackLayout = new StackLayout();
            wrapperStackLayout.Children.Add(lblHeadUrlsection);
            wrapperStackLayout.Children.Add(BluebgTextLayout);
            wrapperStackLayout.Children.Add(NoteSectionLayout);
            wrapperStackLayout.Children.Add(sharecopygrid);
            wrapperStackLayout.Padding = 5;
            wrapperStackLayout.Spacing = 10;
            wrapperStackLayout.BackgroundColor = Color.White;

            // Both handlers read _Url and _ActivityName, which stay empty strings until
            // setupControl assigns them.
            CopyToClipBoradLabel.Clicked += CopyToClipBoradLabel_Clicked;
            Popup.ItemSlected += Popup_ItemSlected;
            var main = new StackLayout();
            main.Children.Add(wrapperStackLayout);
            main.BackgroundColor = Color.White;

            var layout = new ContentView
            {
                Content = main,
                Padding = 0,
                BackgroundColor = CustomColors.CustomCellDividerHex
            };
            // SetupPopup fills the popup's items here, so the popup already has both entries
            // whenever CopyToClipBoradLabel_Clicked shows it.
            SetupPopup();
            Content = layout;
        }

        /// <summary>
        /// These start as empty strings. setupControl may overwrite _CommunityCode and
        /// _ActivityName with null through its defaults, and the share code tests _ActivityName
        /// with IsNullOrEmpty, so null and empty behave the same.
        /// </summary>
        string _Url = "";
        string _CommunityCode = "";
        bool _isFromMember;
        string _ActivityName = "";
        /// <summary>
        /// isFromMember chooses between two modes. Member mode shows the access code, the notes and
        /// a changed heading. Link mode shows the URL entry and hides the heading. The member
        /// branch never sets lblHeadUrlsection.IsVisible back to true, so after a link-mode call
        /// the heading stays hidden even if member mode is chosen next.
        /// </summary>
        public void setupControl(string url, bool isFromMember = false, string CommunityCode = null,string ActivityName=null)
        {
            _Url = url;
            _CommunityCode = CommunityCode;
            _isFromMember = isFromMember;
            _ActivityName = ActivityName;
            if (_isFromMember)
            {
                // If no CommunityCode is passed, the label receives null and shows no text.
                lblCommunityCode.Text = _CommunityCode;
                lblHeadUrlsection.Text = "Your community access code";
                CommunityCodeLayout.IsVisible = true;
                CommunityCodeframe.IsVisible = true;
                WhiteEntryContainerLayout.IsVisible = false;
                Blueborderframe.IsVisible = false;
                NoteSectionLayout.IsVisible = true;
            }
            else
            {
                CommunityCodeLayout.IsVisible = false;
                CommunityCodeframe.IsVisible = false;
                lblHeadUrlsection.IsVisible = false;
                // The URL is copied into the entry only in link mode. In member mode, _Url is
                // still stored and used by share and copy.
                txtmemberUrl.Text = _Url;
                WhiteEntryContainerLayout.IsVisible = true;
                Blueborderframe.IsVisible = true;
                NoteSectionLayout.IsVisible = false;
            }

        }

        /// <summary>
        /// The two titles are the exact strings that Popup_ItemSlected compares against. Renaming
        /// an item here without changing that comparison makes the selection do nothing.
        /// </summary>
        public void SetupPopup()
        {
            var items = new System.Collections.Generic.List<UtilityPopupViewModel>
            {
                new UtilityPopupViewModel
                {
                    ItemTitle = "Copy Link",
                    ItemIcon=CustomImages.CopylinkImageSource,
                },
                new UtilityPopupViewModel
                {
                    ItemTitle = "Share",
                    ItemIcon=CustomImages.ShareSocialImageSource,
                }
                
            };
            // DataBindings is assigned before Bind is called, so Bind works with these two items.
            Popup.DataBindings = items;
            Popup.Bind();
        }

        /// <summary>
        /// Displays the popup on the current page of the NavigationPage with Easing.CubicIn. Any
        /// cast failure, as in the tap handlers, is swallowed, so the popup simply does not appear.
        /// </summary>
        private void CopyToClipBoradLabel_Clicked(object sender, EventArgs e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(Popup, 0, 0, true, Easing.CubicIn);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// e is matched by exact, case-sensitive comparison with the item titles. Any other value
        /// falls through both branches and does nothing.
        /// </summary>
        public void Popup_ItemSlected(object sender, string e)
        {
            try
            {
                if (e == "Copy Link")
                {
                    // Same copy-then-alert sequence as the copy frame's tap command, with the same
                    // cast of the main page.
                    DependencyService.Get<IClipboardService>().CopyToClipboard(_Url);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Copied to clipboard", "OK");
                }
                else if (e == "Share")
                {
                    // Unlike the share frame's tap text, this version appends the URL without
                    // parentheses. For example, "Click here to sign up " is followed directly by
                    // the URL.
                    string shareText = "";
                    if (string.IsNullOrEmpty(_ActivityName))
                    {
                        shareText = "I'm inviting you to join " + Helpers.Settings.CurrentCommunityName + ". Click here to sign up " + _Url;
                    }
                    else
                    {
                        shareText = "I'm inviting you to join " + Helpers.Settings.CurrentCommunityName + " / " + _ActivityName + ". Click here to sign up " + _Url;
                    }
                    DependencyService.Get<IShareable>().ShareLink(shareText);
                }


            }
            catch (Exception)
            {
            }
        }
    }

}
