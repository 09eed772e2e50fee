/*
 * Builds a payment screen for a competition team entry and runs the three ways of settling it: by
 * card, by offline credit, or by deferring the payment. LoadPaymentView adjusts the payment model
 * according to its status and stores the resulting payment type in a field. It then draws a
 * summary grid of members and amounts and wires handlers for defer, offline, card confirm and
 * cancel. The card and offline handlers send the stored payment type to the event services and, on
 * success, pass the returned eligibility input to NavigateTo. NavigateTo either only trims the
 * navigation stack or, for "pre" payments, first joins the team or saves linked data. The defer
 * handler does its own join or save with the defer flag set, and its success paths trim the stack
 * the same way before popping back.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Activities.Events.SubView;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace RenraRix.Views.Activities.Events
{
    /// <summary>
    /// Page whose content is a fixed header, the slPayment area and a fixed footer. Only slPayment
    /// changes after construction, and it is filled once from the constructor through
    /// LoadPaymentView.
    /// </summary>
    public class EventPaymentPage : CustomContentPage
    {
        /// <summary>
        /// A single loading popup instance is shown before each service call and closed after it.
        /// The same view is reused by the defer, offline, card and NavigateTo paths.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        FooterView MyFooter = new FooterView();
        bool FirstTime = true;
        /// <summary>
        /// Set by LoadPaymentView: "post" for a future payment, "settle" for an outstanding one,
        /// otherwise the payment model's own type. The offline and card handlers send it to the
        /// server. NavigateTo switches on it, and any value other than "post", "settle", "multiple"
        /// or "pre" falls to the default case, where no navigation happens after a successful
        /// payment.
        /// </summary>
        string paymentType = string.Empty;
        /// <summary>
        /// Read by NavigateTo's "pre" branch. When it is null the member joins the team directly;
        /// otherwise this object is marked as paid and saved.
        /// </summary>
        LinkedDataPartialView LinkedDataPartialView;
        /// <summary>
        /// The only part of the page that holds payment UI. LoadPaymentView clears it and adds one
        /// framed block.
        /// </summary>
        StackLayout slPayment = new StackLayout()
        {
            Padding = 5,
            Spacing = 0,
            Margin = 10,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        /// <summary>
        /// The linked-data view arrives twice in effect: it is stored in the field for NavigateTo
        /// and passed on for the defer handler built in LoadPaymentView.
        /// </summary>
        public EventPaymentPage(CompPaymentPaygateView compPaymentPaygateView,
            EventCategoryTeamSubViewModel EventCategoryTeamSubViewModel, LinkedDataPartialView LinkedDataPartialView)
        {
            PageContent = new StackLayout()
            {
                Children = { MyHeader, slPayment, MyFooter },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            // Stored before the payment UI is built. The handlers wired in LoadPaymentView can
            // reach NavigateTo, which reads this field, only after construction finishes, so the
            // field is always set by then.
            this.LinkedDataPartialView = LinkedDataPartialView;
            LoadPaymentView(compPaymentPaygateView, EventCategoryTeamSubViewModel, LinkedDataPartialView);
        }

        /// <summary>
        /// Rebuilds the whole payment block from the model. A null model leaves slPayment empty but
        /// visible. The handlers created here capture the model, the team view model, the linked
        /// view and the PaymentDocumentIds list of this call, so each rebuild gets its own set of
        /// handlers bound to its own data.
        /// </summary>
        private void LoadPaymentView(CompPaymentPaygateView model, EventCategoryTeamSubViewModel EventCategoryTeamSubViewModel, LinkedDataPartialView LinkedDataPartialView = null)
        {
            // Clearing first means a repeated call replaces the previous block instead of stacking
            // a second one under it.
            slPayment.Children.Clear();
            slPayment.IsVisible = true;
            // Collects the ids of the payment members that carry one. Only the card confirm
            // handler uses it, as the document ids of the charge.
            List<string> PaymentDocumentIds = new List<string>();

            if (model != null)
            {
                // For a future payment a fresh payment model is built from the outer model. For
                // example, with model.Total 25.00 and members charging 15.00 and 10.00, Total
                // becomes 25.00 and Amount becomes 15.00, unless the new model's constructor
                // already set Amount above zero.
                if (model.CompetitionPaymentStatusApp == CompetitionPaymentStatus.FuturePayment)
                {
                    model.EventCompetitionPaymentModel = new EventCompetitionPaymentModel();
                    model.EventCompetitionPaymentModel.Total = model.Total;
                    // The first payment member is the source of the charge amount here, so
                    // PaymentMembers must have at least one entry when the status is
                    // FuturePayment.
                    model.EventCompetitionPaymentModel.Amount = model.EventCompetitionPaymentModel.Amount <= 0 ? model.PaymentMembers[0].Amount : model.EventCompetitionPaymentModel.Amount;
                    model.EventCompetitionPaymentModel.StripeAccountId = model.StripeAccountId;
                    // "post" later routes NavigateTo to the stack trim and pop with no join step.
                    paymentType = "post";
                }
                else if (model.CompetitionPaymentStatusApp == CompetitionPaymentStatus.PaymentOutstanding)
                {
                    // An outstanding payment charges the whole total. With a Total of 25.00,
                    // Amount is 25.00 regardless of how the members split it.
                    model.EventCompetitionPaymentModel = new EventCompetitionPaymentModel();
                    model.EventCompetitionPaymentModel.Total = model.Total;
                    model.EventCompetitionPaymentModel.Amount = model.Total;
                    model.EventCompetitionPaymentModel.StripeAccountId = model.StripeAccountId;
                    paymentType = "settle";
                }
                else if (model.EventCompetitionPaymentModel.IsNotNull())
                {
                    paymentType = model.EventCompetitionPaymentModel.PaymentType;
                }

                // The title comes from the payment model, so every branch above must leave
                // EventCompetitionPaymentModel set before this point.
                Label lblPaymentTitle = new MyLabel()
                {
                    Style = CustomStyles.MyHeaderLabelStyle,
                    Text = model.EventCompetitionPaymentModel.Title,
                    FontSize = CustomFonts.H1
                };

                // The cancel icon sits to the right of the title, because EndAndExpand pushes it
                // to the far end of the horizontal row.
                MyImage myImage = new MyImage()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = "blackcancel.png",
                    WidthRequest = 20,
                    HeightRequest = 20,

                };
                // Tapping the icon pops this page without any service call. The unsubscribe before
                // subscribing keeps the handler attached at most once.
                TapGestureRecognizer CloseTGR = new TapGestureRecognizer();
                CloseTGR.Tapped -= PaymentCloseTGR_Tapped;
                CloseTGR.Tapped += PaymentCloseTGR_Tapped;
                myImage.GestureRecognizers.Clear();
                myImage.GestureRecognizers.Add(CloseTGR);

                // Horizontal row with the title on the left and the close icon on the right, inset
                // by 20 on the left, top and right.
                StackLayout CloseButtonStackLayout = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Margin = new Thickness(20, 20, 20, 0),
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                      lblPaymentTitle,myImage
                    }
                };

                StackLayout slTeam = new StackLayout()
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    Spacing = 5
                };

                StackLayout slDay = new StackLayout()
                {
                    Padding = 10,
                    Spacing = 0,
                };

                // Three columns per member row: team count, name and amount. The star columns on
                // either side take the spare width, and the name column sizes to its text.
                Grid gridMembers = new Grid
                {
                    Padding = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}
                    }
                };
                Grid gridTeam = new Grid
                {
                    Padding = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}
                    }
                };
                // Rounded outlined frame that holds the summary grid, the defer and offline
                // options, and the card form.
                CustomFrameBorder cfbSummary = new CustomFrameBorder()
                {
                    OutlineColor = CustomColors.CustomBlackHex,
                    Padding = new Thickness(10, 15, 10, 15),
                    Radius = 20,
                    Margin = new Thickness(10, 10, 10, 0),
                    BorderWidth = 1,
                    BorderColor = Color.Black,
                    HasShadow = false,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Row index into gridMembers. After the loop it equals the number of members,
                // which is the row used for the total.
                int noOfPayment = 0;
                // When the server sends no member lines but a positive amount, one line is made
                // from the team competition name, amount and team count. The grid then shows at
                // least that row, and NoOfTeams can read its TeamCount.
                if (model.PaymentMembers.IsNullOrEmpty() && model.EventCompetitionPaymentModel.Amount > 0)
                {
                    model.PaymentMembers = new List<PaymentMember>
                    {
                        new PaymentMember() { Name =  model.EventCompetitionPaymentModel.TeamCompetitionName,
                            Amount = model.EventCompetitionPaymentModel.Amount, TeamCount = model.EventCompetitionPaymentModel.TeamCount}
                    };
                }
                // One grid row per member, added in list order.
                foreach (PaymentMember item in model.PaymentMembers)
                {
                    // Members without an id still get a row but are left out of the charge's
                    // document ids.
                    if (item.Id.IsNotNullAndEmpty())
                    {
                        PaymentDocumentIds.Add(item.Id);
                    }
                    // A row definition is added before its cells are placed, so row noOfPayment
                    // exists when the labels are added.
                    gridMembers.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // The team count cell in column 0 appears only for a positive count. For other
                    // rows that column stays empty but keeps its place.
                    if (item.TeamCount > 0)
                    {
                        MyHelveticaLabel lblTeamCount = new MyHelveticaLabel
                        {
                            Style = CustomStyles.CreateCommunityLabelStyle,
                            TextColor = Color.Black,
                            FontSize = CustomFonts.H2,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start,
                            Text = item.TeamCount.ToString(),
                            FontFamily = "Nunito-SemiBold",
                            Margin = new Thickness(5, 0, 10, 0),
                        };

                        gridMembers.Children.Add(lblTeamCount, 0, noOfPayment);
                    }

                    MyHelveticaLabel lblMemberName = new MyHelveticaLabel
                    {
                        Style = CustomStyles.CreateCommunityLabelStyle,
                        TextColor = Color.Black,
                        FontSize = CustomFonts.H2,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = item.Name,
                        FontFamily = "Nunito-SemiBold"
                    };

                    // The amount is formatted as currency with the en-GB culture, so 12.5 shows as
                    // "£12.50" whatever the device culture is.
                    MyHelveticaLabel lblAmount = new MyHelveticaLabel
                    {
                        Style = CustomStyles.CreateCommunityLabelStyle,
                        TextColor = Color.Black,
                        FontSize = CustomFonts.H2,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HorizontalTextAlignment = TextAlignment.End,
                        Text = item.Amount.ToString("C", System.Globalization.CultureInfo.CreateSpecificCulture("en-gb")),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontFamily = "Nunito-SemiBold",
                    };

                    // The name goes to column 1 and the amount to column 2 of the current row.
                    // Column 0 was filled above only when there was a team count.
                    gridMembers.Children.Add(lblMemberName, 1, noOfPayment);
                    gridMembers.Children.Add(lblAmount, 2, noOfPayment);
                    noOfPayment++;
                }

                // The total row appears only for a positive total. It is placed in the amount
                // column of the row after the last member: with two members, rows 0 and 1 hold the
                // members and row 2 holds "Total: £25.00".
                if (model.EventCompetitionPaymentModel.Total > 0)
                {
                    gridMembers.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    MyLabel lblTotal = new MyLabel
                    {
                        Style = CustomStyles.CreateCommunityMyLabelStyle,
                        TextColor = Color.Black,
                        FontSize = CustomFonts.H2,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HorizontalTextAlignment = TextAlignment.End,
                        Text = "Total: " + model.EventCompetitionPaymentModel.Total.ToString("C", System.Globalization.CultureInfo.CreateSpecificCulture("en-gb")),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(0, 10, 0, 0),
                        FontFamily = "Nunito-SemiBold",
                    };

                    gridMembers.Children.Add(lblTotal, 2, noOfPayment);
                }


                // slTeam stacks the member grid first, then the defer and offline options, then
                // the card form added further down.
                slTeam.Children.Add(gridMembers);

                // The defer option, a button followed by an "Or Pay" label, is shown only when the
                // payment model marks the payment as deferrable.
                StackLayout slDefer = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    IsVisible = model.EventCompetitionPaymentModel.IsDeferrable,
                    Children =
                    {
                        new MyButton
                        {
                            // The button names the team category the payment would be deferred to.
                            Text = "Defer payment to " + model.EventCompetitionPaymentModel.TeamCategoryName,
                            FontSize = CustomFonts.H5,
                            Style = CustomStyles.SaveButtonStyle,
                            BackgroundColor = CustomColors.ChargeGreenColor,
                            BorderColor = CustomColors.ChargeGreenColor,
                            BorderRadius = 10,
                            CornerRadius= 10,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Margin = new Thickness(0, 20, 0, 0)

                        },

                        new MyLabel
                        {
                            Style = CustomStyles.CreateCommunityMyLabelStyle,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H2,
                            Text = "Or Pay",
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            Margin = new Thickness(0, 5, 0, 10),
                            FontFamily = "Nunito-SemiBold",
                        }
                    }
                };

                // The button is fetched by position, so it must stay the first child of slDefer.
                MyButton btnDefer = (MyButton)slDefer.Children[0];
                btnDefer.Clicked += async (Object sender, EventArgs e) =>
               {
                   try
                   {
                       // For a "multiple" payment, deferring creates the teams through a
                       // multiple-team check. For any other type, the member joins the team
                       // directly or the linked data is saved, in both cases with DeferPayment
                       // set.
                       if (model.EventCompetitionPaymentModel.PaymentType == "multiple")
                       {
                           ShowPopup(ProgressLoadingView);
                           // The number of teams to create comes from the first member's
                           // TeamCount, or 0 when there is no first member or it has no count.
                           TeamEligibilityInput TeamEligibilityInput = new TeamEligibilityInput()
                           {
                               TeamTypeId = EventCategoryTeamSubViewModel.TeamTypeId,
                               TeamCategoryId = EventCategoryTeamSubViewModel.TeamCategoryId,
                               TeamId = EventCategoryTeamSubViewModel.TeamId,
                               MemberId = Settings.CurrentCommunityCurrentMemberId,
                               CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                               NumberOfTeamsToCreate=model.PaymentMembers?[0]?.TeamCount??0,
                               Flag = EventCategoryTeamSubViewModel.Flag,
                               CompetitionId = EventCategoryTeamSubViewModel.CompetitionId,
                               DeferPayment = true,
                               UserName = Settings.UserName
                           };
                           // The result counts as success only when it is non-null and IsSuccess
                           // is true; anything else shows the generic error message.
                           TeamApply teamsApply = await EventsServices.CheckMultipleCompetitionTeams(TeamEligibilityInput);
                           // The popup is closed before the result is checked, so the loader never
                           // stays up on a failed result. If the await itself throws, the catch
                           // closes it.
                           ClosePopup();
                           if (teamsApply.IsNotNull() && teamsApply.IsSuccess)
                           {
                               MethodExtensions.RefreshMyEntries = true;
                               // Trims eligibility pages from under this page before popping. For
                               // example, with a stack of [Home, EventCategoryEligibilityPage,
                               // LinkedDataTeamEligibiltyPage, EventPaymentPage], count is 4.
                               // Index 2 is removed, then with count 3 index 1 is removed, and the
                               // pop returns to Home.
                               var count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                               var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                               // Pages are compared by type name only. The count is read again
                               // after a removal because the stack has shrunk by one.
                               if (page.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                               {
                                   ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                               }
                               count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                               page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                               if (page.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                               {
                                   ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                               }

                               // The pop is started without being awaited, so the toast and the
                               // return follow at once.
                               Application.Current.MainPage.Navigation.PopAsync();
                               DependencyService.Get<IToastNotification>().ShowMessage("Teams created successfully", false);
                               return;
                           }
                           else
                           {
                               // Both arguments are null, so only the generic error text is
                               // available to the message.
                               await MethodExtensions.ErrorMessage(null, null);
                           }
                       }
                       else
                       {
                           // The single-team defer path. result starts true so that the
                           // linked-data branch depends only on a non-null response.
                           UserServices userServices = new UserServices();
                           LinkedDataPartialViewForLinkedData linkedDataPartialViewForLinkedData = null;
                           bool result = true;
                           // With no linked-data view the member joins the team directly with the
                           // defer flag set. Otherwise the linked view is flagged and saved.
                           if (LinkedDataPartialView == null)
                           {
                               ShowPopup(ProgressLoadingView);
                               TeamEligibilityInput TeamEligibilityInput = new TeamEligibilityInput()
                               {
                                   TeamTypeId = EventCategoryTeamSubViewModel.TeamTypeId,
                                   TeamCategoryId = EventCategoryTeamSubViewModel.TeamCategoryId,
                                   TeamId = EventCategoryTeamSubViewModel.TeamId,
                                   MemberId = Settings.CurrentCommunityCurrentMemberId,
                                   CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                   Flag = EventCategoryTeamSubViewModel.Flag,
                                   CompetitionId = EventCategoryTeamSubViewModel.CompetitionId,
                                   DeferPayment = true,
                                   UserName = Settings.UserName
                               };
                               linkedDataPartialViewForLinkedData = await userServices.JoinTeam(TeamEligibilityInput);
                               ClosePopup();
                               // A direct join counts as success only if the response reports
                               // ApplySuccess or JoinSuccess.
                               result = linkedDataPartialViewForLinkedData.IsNotNull() && (linkedDataPartialViewForLinkedData.ApplySuccess || linkedDataPartialViewForLinkedData.JoinSuccess);
                           }
                           else
                           {
                               ShowPopup(ProgressLoadingView);
                               // The flag is set on the shared linked view object before saving,
                               // so it stays set on that object afterwards.
                               LinkedDataPartialView.DeferPayment = true;
                               linkedDataPartialViewForLinkedData = await userServices.SaveLinkedDataForTeamEligility(LinkedDataPartialView);
                               ClosePopup();
                           }
                           // As in the paid path in NavigateTo, the direct join also requires
                           // ApplySuccess or JoinSuccess; the linked-data save needs a non-null result.
                           if (linkedDataPartialViewForLinkedData.IsNotNull() && result)
                           {
                               MethodExtensions.RefreshMyEntries = true;
                               // The same two-step trim of eligibility pages as in the
                               // multiple-team path, followed by a pop. No toast is shown on this
                               // path.
                               var count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                               var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                               if (page.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                               {
                                   ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                               }
                               count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                               page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                               if (page.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                               {
                                   ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                               }

                               Application.Current.MainPage.Navigation.PopAsync();
                           }
                           else
                           {
                               // Failure of either the join or the save lands here with the
                               // generic error message.
                               await MethodExtensions.ErrorMessage(null, null);
                           }
                       }
                   }
                   catch (Exception ex)
                   {
                       // Any exception, including one from a service call, closes the loader first
                       // so it cannot remain on screen. The exception is then passed to
                       // CommanException.
                       ClosePopup();
                       ex.CommanException();
                   }
               };

                // The offline option is shown only when offline payment is allowed and offline
                // funds are available. Its button text comes from the payment model.
                StackLayout slOffline = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    IsVisible = model.EventCompetitionPaymentModel.IsAllowedOffline && model.EventCompetitionPaymentModel.HasOfflineFunds,
                    Children =
                    {
                        new MyButton
                        {
                            Text = model.EventCompetitionPaymentModel.CreditPaymentText,
                            FontSize = CustomFonts.H5,
                            Style = CustomStyles.SaveButtonStyle,
                            BackgroundColor = CustomColors.ChargeGreenColor,
                            BorderColor = CustomColors.ChargeGreenColor,
                            BorderRadius = 10,
                            CornerRadius= 10,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Margin = new Thickness(0, 20, 0, 0)

                        },

                        new MyLabel
                        {
                            Style = CustomStyles.CreateCommunityMyLabelStyle,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H2,
                            Text = "Or Pay",
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            Margin = new Thickness(0, 5, 0, 10),
                            FontFamily = "Nunito-SemiBold",
                        }
                    }
                };

                // As with the defer button, the button is fetched by position, so it must stay the
                // first child of slOffline.
                MyButton btnOffline = (MyButton)slOffline.Children[0];
                btnOffline.Clicked += async (Object sender, EventArgs e) =>
                {
                    try
                    {
                        // The offline request carries the stored paymentType and the team
                        // identifiers. The null-conditional reads let a missing team view model
                        // send null ids instead of throwing.
                        CompetitionPaymentPaygateInput CompetitionPaymentPaygateInput = new CompetitionPaymentPaygateInput()
                        {
                            PaymentType = paymentType,
                            MemberId = Settings.CurrentCommunityCurrentMemberId,
                            TeamId = EventCategoryTeamSubViewModel?.TeamId,
                            TeamCategoryId = EventCategoryTeamSubViewModel?.TeamCategoryId,
                            TeamTypeId= EventCategoryTeamSubViewModel?.TeamTypeId,
                            CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                            CompetitionId = EventCategoryTeamSubViewModel?.CompetitionId,
                            Flag = EventCategoryTeamSubViewModel?.Flag,
                            NoOfTeams=model?.PaymentMembers?[0]?.TeamCount??0,
                            Username = Settings.UserName
                        };
                        ShowPopup(ProgressLoadingView);
                        // The response decides the outcome: a null response or any non-empty
                        // ResultMessage is treated as failure and that message is shown. Otherwise
                        // the returned eligibility input goes to NavigateTo.
                        CompetitionPaygateViewModel competitionPaygateViewModel = await EventsServices.MakeOfflinePaymentForCompTeams(CompetitionPaymentPaygateInput);
                        ClosePopup();
                        if (competitionPaygateViewModel.IsNull() || competitionPaygateViewModel.ResultMessage.IsNotNullAndEmpty())
                        {
                            await MethodExtensions.ErrorMessage(null, competitionPaygateViewModel?.ResultMessage);
                        }
                        else
                        {
                            NavigateTo(competitionPaygateViewModel.EligibilityInput);
                        }
                    }
                    catch (Exception ex)
                    {
                        ClosePopup();
                        ex.CommanException();
                    }
                };
                // Groups the two alternatives, defer and offline, so they sit together between the
                // summary grid and the card form.
                StackLayout slCardInfo = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        slDefer,
                        slOffline
                    }
                };
                slTeam.Children.Add(slCardInfo);
                // Nesting from the inside out: slTeam goes into the outlined summary frame, the
                // frame goes into slDay, and slDay goes under the title row in sl.
                cfbSummary.Content = slTeam;
                slDay.Children.Add(cfbSummary);
                StackLayout sl = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        CloseButtonStackLayout,
                        slDay
                    }
                };

                // The card fields use a numeric keyboard and length caps of 16 for the number, 2
                // each for month and year, and 3 for the code. The TabIndex order runs number,
                // month, year, code.
                MyEntry txtFormCardNo = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Card Number", Keyboard = Keyboard.Numeric,TabIndex=0,MaxLength=16 };
                MyEntry txtFormExpiryMonth = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "MM", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, TabIndex = 1,MaxLength=2 };
                MyEntry txtFormExpiryYear = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "YY", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, TabIndex = 2,MaxLength=2 };
                MyEntry txtFormCVV = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "CVC", Keyboard = Keyboard.Numeric, TabIndex = 3,MaxLength=3 };
                // The month and year fields also trim themselves to two characters as the text
                // changes, on top of MaxLength.
                txtFormExpiryMonth.TextChanged += ExpiryDate_OnTextChanged;
                txtFormExpiryYear.TextChanged += ExpiryDate_OnTextChanged;
                // One row of 50 units split 2:2:1 between month, year and code, so the code field
                // gets a fifth of the width after spacing.
                Grid gridFormExpiry = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition{Height = new GridLength(50) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    ColumnSpacing = 5,
                    RowSpacing = 0,
                    Children =
                    {
                        { txtFormExpiryMonth, 0, 0  },
                        { txtFormExpiryYear, 1, 0 },
                        { txtFormCVV , 2, 0 }
                    }
                };
                MyLabel txtFormLabel = new MyLabel { Text = "Card Details", Style = CustomStyles.MyHeaderLabelStyle, TextColor = Color.Black };
                StackLayout slForm = new StackLayout
                {
                    Padding = 0,
                    Spacing = 10,
                    Children =
                    {
                        txtFormLabel,
                        txtFormCardNo,
                        gridFormExpiry
                    }
                };
                // The card form is added after slCardInfo, so it appears below the defer and
                // offline options.
                slTeam.Children.Add(slForm);

                MyLabel lblConfirmPayment = new MyLabel()
                {
                    Style = CustomStyles.CreateCommunityMyLabelStyle,
                    TextColor = Color.White,
                    FontSize = CustomFonts.H1,
                    Text = "Confirm Payment",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // The confirm "button" is a frame wrapping a label, so tapping is handled by a
                // gesture recognizer instead of a Clicked event.
                CustomFrameBorder cfbBottomButton = new CustomFrameBorder()
                {
                    Padding = 5,
                    Radius = 20,
                    BackgroundColor = CustomColors.LightGreenColor,
                    Margin = new Thickness(30, 20, 30, 10),
                    HeightRequest = CustomStyles.SaveButtonHeight + 5,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
                    BorderColor = CustomColors.LightGreenColor,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = lblConfirmPayment
                };

                // One recognizer is attached to both the frame and its label, so a tap on either
                // runs the same single handler.
                TapGestureRecognizer confirmTGR = new TapGestureRecognizer();
                cfbBottomButton.GestureRecognizers.Add(confirmTGR);
                lblConfirmPayment.GestureRecognizers.Add(confirmTGR);

                confirmTGR.Tapped += async (Object sender, EventArgs e) =>
                {
                    try
                    {
                        // The four card fields must be non-empty; otherwise a warning alert
                        // appears and nothing is sent. The content itself is not checked here.
                        if (txtFormCardNo.Text.IsNotNullOrEmpty() && txtFormExpiryMonth.Text.IsNotNullOrEmpty() && txtFormExpiryYear.Text.IsNotNullOrEmpty() && txtFormCVV.Text.IsNotNullOrEmpty())
                        {
                            ShowPopup(ProgressLoadingView);
                            // The month and year are parsed with Convert.ToInt32, so text that is
                            // not numeric throws. The catch below then closes the loader and shows
                            // the generic error. The token is created for the payment model's
                            // Amount and account id.
                            string token = await MethodExtensions.CreateToken(txtFormCardNo.Text, Convert.ToInt32(txtFormExpiryMonth.Text), Convert.ToInt32(txtFormExpiryYear.Text), txtFormCVV.Text, model.EventCompetitionPaymentModel.Amount,model.EventCompetitionPaymentModel.StripeAccountId);
                            ClosePopup();
                            // An empty token ends the flow silently. The loader has already been
                            // closed, and any message is left to CreateToken.
                            if (token.IsNullOrEmpty())
                            {
                                return;
                            }
                            // The charge carries the token, the stored paymentType, the member
                            // document ids collected during layout, and the team identifiers.
                            // NoOfTeams comes from the first member's TeamCount, or 0.
                            CompetitionPaymentPaygateInput CompetitionPaymentPaygateInput = new CompetitionPaymentPaygateInput()
                            {
                                Token = token,
                                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                Username = Settings.UserName,
                                MemberId = Settings.CurrentCommunityCurrentMemberId,
                                NoOfTeams = model?.PaymentMembers?[0]?.TeamCount??0,
                                PaymentType = paymentType,
                                PaymentDocumentIds = PaymentDocumentIds?.ToArray(),
                                TeamId = EventCategoryTeamSubViewModel?.TeamId,
                                TeamCategoryId = EventCategoryTeamSubViewModel?.TeamCategoryId,
                                TeamTypeId = EventCategoryTeamSubViewModel?.TeamTypeId,
                                CompetitionId= EventCategoryTeamSubViewModel?.CompetitionId,
                                Flag= EventCategoryTeamSubViewModel?.Flag,
                            };
                            ShowPopup(ProgressLoadingView);
                            // As in the offline path, a null response or a non-empty ResultMessage
                            // is a failure and shows that message. Success continues in NavigateTo
                            // with the returned eligibility input.
                            CompetitionPaygateViewModel competitionPaygateViewModel = await EventsServices.MakeChargeForCompTeams(CompetitionPaymentPaygateInput);
                            ClosePopup();
                            if (competitionPaygateViewModel.IsNull() || competitionPaygateViewModel.ResultMessage.IsNotNullAndEmpty())
                            {
                                await MethodExtensions.ErrorMessage(null, competitionPaygateViewModel?.ResultMessage);
                            }
                            else
                            {
                                NavigateTo(competitionPaygateViewModel.EligibilityInput);
                            }
                        }
                        else
                        {
                            await this.DisplayAlert("Warning!!", "Please enter valid card Details.", "OK");
                        }
                    }
                    catch (Exception)
                    {
                        // Unlike the defer and offline handlers, this catch shows the generic
                        // error message rather than passing the exception to CommanException.
                        ClosePopup();
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                };

                // The Cancel button pops the page through the same handler as the close icon, so
                // both leave without any service call.
                MyButton cancelButton = new MyButton()
                {
                    Style = CustomStyles.SaveButtonStyle,
                    Text = "Cancel",
                    CornerRadius = 20,
                    HeightRequest=CustomStyles.SaveButtonHeight+5,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight+5,
                    WidthRequest = CustomStyles.LeaveAndSignUpWidth+40,
                    MinimumWidthRequest = CustomStyles.LeaveAndSignUpWidth+40,
                    BackgroundColor = CustomColors.IXVODEXDarkRed,
                    BorderColor = CustomColors.IXVODEXDarkRed,
                    Margin = new Thickness(0, 10, 0, 20),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                cancelButton.Clicked -= PaymentCloseTGR_Tapped;
                cancelButton.Clicked += PaymentCloseTGR_Tapped;
                // The confirm frame and Cancel are appended after the summary, completing sl:
                // title row, summary frame, confirm, cancel.
                sl.Children.Add(cfbBottomButton);
                sl.Children.Add(cancelButton);

                // Outer frame around the whole block, with a 20 bottom margin to separate it from
                // the footer.
                CustomFrameBorder customFrameBorder = new CustomFrameBorder()
                {
                    BorderColor = CustomColors.IXVODEXLightGrayV6,
                    BorderWidth = 2,
                    Padding = 0,
                    Radius = 10,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 0, 20),
                    HasShadow = false,
                    Content = sl
                };
                slPayment.Children.Add(customFrameBorder);

            }
        }
        /// <summary>
        /// Shared by the close icon's tap and the Cancel button. It starts the pop without awaiting
        /// it.
        /// </summary>
        private void PaymentCloseTGR_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }
        /// <summary>
        /// Keeps the month and year fields to two characters by dropping the last one. Typing a
        /// third digit turns "123" into "12". Setting Text raises TextChanged again, but the
        /// shorter text then passes the length check. A null Text throws on Length, and the empty
        /// catch swallows it.
        /// </summary>
        private void ExpiryDate_OnTextChanged(object sender, EventArgs e)
        {
            try
            {
                MyEntry s = (sender as MyEntry);
                string text = s.Text;
                if (text.Length > 2)
                {
                    text = text.Remove(text.Length - 1);
                    s.Text = text;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs after a successful card or offline payment. It is async void, so callers do not
        /// wait for it, and its own catch handles any exception through CommanException.
        /// </summary>
        async void NavigateTo(TeamEligibilityInput eligibilityInput)
        {
            try
            {
                // "post", "settle" and "multiple" payments are complete once charged, so they only
                // trim and pop. "pre" must still join the team or save linked data after payment.
                switch (paymentType)
                {
                   
                    case "post":
                    case "settle":
                    case "multiple":
                        MethodExtensions.RefreshMyEntries = true;
                        // Removes LinkedDataTeamEligibiltyPage and then
                        // EventCategoryEligibilityPage if each sits directly below this page in
                        // turn, then pops. With [Home, EventCategoryEligibilityPage,
                        // EventPaymentPage], only the second check removes a page, and the pop
                        // lands on Home.
                        var count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                        var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                        if (page.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                        {
                            ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                        }
                        count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                        page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                        if (page.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                        {
                            ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                        }

                        Application.Current.MainPage.Navigation.PopAsync();
                        // Only a multiple-team payment shows the teams-created toast. A post or
                        // settle payment pops without one.
                        if (paymentType == "multiple")
                            DependencyService.Get<IToastNotification>().ShowMessage("Teams created successfully", false);
                        break;
                    // A "pre" payment has been charged but the entry is not yet made. This branch
                    // makes it with the eligibility input returned by the payment service.
                    case "pre":
                        LinkedDataPartialViewForLinkedData linkedDataPartialViewForLinkedData = null;
                        UserServices userServices = new UserServices();

                        bool result = true;
                        // Without a linked-data view the member joins directly, and success
                        // requires ApplySuccess or JoinSuccess. With one, the view is marked as
                        // paid and saved, and any non-null response counts as success.
                        if (LinkedDataPartialView == null)
                        {
                            ShowPopup(ProgressLoadingView);
                            linkedDataPartialViewForLinkedData = await userServices.JoinTeam(eligibilityInput);
                            ClosePopup();
                            result = linkedDataPartialViewForLinkedData.IsNotNull() && (linkedDataPartialViewForLinkedData.ApplySuccess || linkedDataPartialViewForLinkedData.JoinSuccess);
                        }
                        else
                        {
                            ShowPopup(ProgressLoadingView);
                            // Sets the paid flag on the stored linked view before it is saved. The
                            // defer path sets DeferPayment on the same kind of object instead.
                            LinkedDataPartialView.UserHasPaid = true;
                            linkedDataPartialViewForLinkedData = await userServices.SaveLinkedDataForTeamEligility(LinkedDataPartialView);

                            ClosePopup();
                        }
                        // The same two-step trim and pop as the other branches, here followed by a
                        // payment-success toast.
                        if (linkedDataPartialViewForLinkedData.IsNotNull() && result)
                        {
                            MethodExtensions.RefreshMyEntries = true;
                            var count1 = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                            var page1 = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count1 - 2];
                            if (page1.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                            {
                                ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page1);
                            }
                            count1 = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                            page1 = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count1 - 2];
                            if (page1.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                            {
                                ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page1);
                            }

                            Application.Current.MainPage.Navigation.PopAsync();
                            DependencyService.Get<IToastNotification>().ShowMessage("Your payment has been successful", false);
                        }
                        else
                        {
                            // On failure, the message returned by the join or save, if any, is
                            // shown. A null response passes null, leaving only the generic text.
                            await MethodExtensions.ErrorMessage(null, linkedDataPartialViewForLinkedData?.Message);
                        }
                        break;
                    // Any other paymentType, including an empty one, leaves the user on this page
                    // after a successful payment with no message.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
    }
}
