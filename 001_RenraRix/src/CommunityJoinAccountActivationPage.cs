/*
 * Lets the signed-in user join a community either as themselves or by taking over one of the
 * inactive member records passed in. The constructor puts two page-defined fields (date of birth
 * and email) at the front of model.UserDataForApp and builds the layout. LoadData then fills
 * slExistingMembers with one InActiveMemberSubView per inactive child or standard member. The
 * current choice lives in currentMember: Settings.UserName means the user's own radio button, and
 * any other value is the string a subview reported, matched against each child's ClassId. Search
 * replaces the model from MemberServices and reloads the list, and Continue either starts the
 * linked-data flow for the user's own account or validates and overrides the chosen member first.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace RenraRix
{
    /// <summary>
    /// Needs the inactive-member lookup result and the pinned community it belongs to; all controls
    /// are built and wired in the constructor, and the handlers below only swap, recolour or reload
    /// them.
    /// </summary>
    public class CommunityJoinAccountActivationPage : CustomContentPage
    {
        private HeaderView myHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        private HeaderWithLableView labelHeaderView = new HeaderWithLableView();
        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        private MyLabel lblJoinHeader;
        private MyLabel lblMemberName;
        private MyLabel lblMemberEmailAddress;
        private MyLabel lblSearchHeaderText;
        private MyLabel lblFooterHelpText;
        private MyImage imgEditName;
        private MyImage imgCloseEditName;
        private MyImage imgSaveMemberName;
        private MyImage imgSearch;
        private MyEntry entMemberName;
        private MyEntry entMemberSearch;
        private Xamarin.Forms.Grid gridMemberDetail;
        private Xamarin.Forms.Grid SearchView;
        private Xamarin.Forms.Grid gridButton;
        private StackLayout slExistingMembers;
        private MyButton btnContinue;
        private RoundRadioButton rrbCurrentMember;
        private TapGestureRecognizer tgrEditName = new TapGestureRecognizer();
        private TapGestureRecognizer tgrCloseEditName = new TapGestureRecognizer();
        private TapGestureRecognizer tgrMemberSearch = new TapGestureRecognizer();
        /// <summary>
        /// Replaced by the constructor argument, and again by each successful search; LoadData and
        /// BtnContinue_Clicked always read whichever instance is current.
        /// </summary>
        private CheckUserInActiveInput model = new CheckUserInActiveInput();
        /// <summary>
        /// Expression-bodied, so each read builds a new Command around Searched; the constructor
        /// reads it once to set the search entry's ReturnCommand.
        /// </summary>
        private Command _searchCommand => new Command(Searched);
        /// <summary>
        /// Selection marker shared by the radio handlers and Continue: equal to Settings.UserName
        /// while the user's own radio is chosen, otherwise the identifier the selected subview sent
        /// through CheckChanged.
        /// </summary>
        private string currentMember = Settings.UserName;
        /// <summary>
        /// Both constant names are used to insert, strip and restore the page-added fields, so the
        /// inserts in the constructor and the filters in search and Continue must use the same
        /// values.
        /// </summary>
        public const string ChildDOBFieldName = "ChildDOB";
        public const string StandardMemberEmailAddressFieldName = "StandardMemberEmailAddress";
        /// <summary>
        /// Supplies the CommunityId for searches and the Id, code, name and follower flag for
        /// navigation after Continue.
        /// </summary>
        private MyPinnedCommunityDetailForApp community;
        public CommunityJoinAccountActivationPage(CheckUserInActiveInput userInActiveInput, MyPinnedCommunityDetailForApp community)
        {
            try
            {
                // Every later read of the inactive lists, the field list, Name, UserName and
                // CommunityType goes through this model.
                this.model = userInActiveInput;
                this.community = community;
                // A date field that must not be null; it is prepended so that each subview gets it
                // together with the community's own fields.
                var ChildDOBField = new UserDataFieldForMobile
                {
                    CanEdit = true,
                    Validation = new List<UserDataFieldValidation>()
                        {
                            new UserDataFieldValidation()
                            {
                                CheckIsNotNull = true,
                                DisplayValidationText = false,
                                OperatorValue = null,
                                ValidationText = "Invalid date of birth"
                            }
                        },
                    FieldName = ChildDOBFieldName,//"ChildDOB",
                    Label = "Enter Date of Birth",
                    DataType = "date"
                };
                // Same shape as the date field but a string type, used to collect an email address
                // for the chosen account.
                var StandardMemberEmailAddressField = new UserDataFieldForMobile
                {
                    CanEdit = true,
                    Validation = new List<UserDataFieldValidation>()
                        {
                            new UserDataFieldValidation()
                            {
                                CheckIsNotNull = true,
                                DisplayValidationText = false,
                                OperatorValue   = null,
                                ValidationText = "Invalid email address"
                            }
                        },
                    FieldName = StandardMemberEmailAddressFieldName,//"StandardMemberEmailAddress",
                    Label = "Enter email address for this account",
                    DataType = "string"
                };
                // Insert at 0 and then 1 keeps the order date of birth, then email, ahead of every
                // field from the input; UserDataForApp must already be a list here, otherwise the
                // catch runs and PageContent is never set.
                model.UserDataForApp.Insert(0, ChildDOBField);
                model.UserDataForApp.Insert(1, StandardMemberEmailAddressField);

                lblJoinHeader = new MyLabel
                {
                    Text = "You are joining as",
                    Style = CustomStyles.MyLabelStyle,
                };

                lblMemberName = new MyLabel
                {
                    Style = CustomStyles.MyHeaderLabelStyle,
                };

                lblMemberEmailAddress = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle
                };

                lblSearchHeaderText = new MyLabel
                {
                    Text = "Check to see existing members (you may have already been added).",
                    Style = CustomStyles.MyLabelStyle,
                    Margin = new Thickness(10, 0, 10, 5)
                };

                lblFooterHelpText = new MyLabel
                {
                    Text = "You can select one of these existing members. We`ll link your currently logged in account to the selected member.\nIf there are already members with your name you can edit your name at the top of this form to prevent duplicate names appearing in the community.",
                    Style = CustomStyles.MyLabelStyle,
                    Margin = new Thickness(10, 0, 10, 5)
                };

                imgEditName = new MyImage
                {
                    Source = CustomImages.edit_teamImageImageSource,
                    WidthRequest = 25,
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    TintColor = Color.Black
                };

                imgCloseEditName = new MyImage
                {
                    Source = CustomImages.BlackCrossImageSource,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    TintColor = Color.Black
                };

                imgSaveMemberName = new MyImage
                {
                    Source = CustomImages.GreenCheckImageSource,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsVisible = false
                };

                imgSearch = new MyImage
                {
                    Style = CustomStyles.NewSearchButtonStyle,
                    Source = CustomImages.NewSearchIconImageSource,
                    TintColor = CustomColors.GrayLabelColor,
                    HeightRequest = CustomStyles.SearchViewHeight - 15,
                    WidthRequest = CustomStyles.SearchViewHeight - 15,
                    Margin = new Thickness(10, 0, 0, 0),
                };

                entMemberName = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                };

                entMemberSearch = new MyEntry
                {
                    Style = CustomStyles.SearchEntryStyle,
                    bgColor = Color.White,
                    TextColor = CustomColors.GrayLabelColor,
                    Radius = 0,
                    Margin = DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(10, 0, 0, 0) : 0,
                    ReturnType = ReturnType.Search
                };

                // Columns are 25 for the radio, a star column for text, a 1-unit spacer and 25 for
                // the edit or close icon; the tap handlers swap controls in the cells (1,1) and
                // (3,1).
                gridMemberDetail = new Xamarin.Forms.Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(25, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength(25, GridUnitType.Absolute)}
                    },
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                    },
                    RowSpacing = 5,
                    ColumnSpacing = 10,
                    Padding = new Thickness(10, 5, 10, 5),
                };

                // The entry takes the remaining width and the icon column sizes to the icon, which
                // acts as both search and clear button.
                SearchView = new Xamarin.Forms.Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                    },
                    Padding = 0,
                    ColumnSpacing = 0,
                    MinimumHeightRequest = CustomStyles.SearchViewHeight,
                    HeightRequest = CustomStyles.SearchViewHeight
                };

                // Three equal columns with Continue placed only in the middle one, so the button
                // is centred at one third of the width.
                gridButton = new Xamarin.Forms.Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 5,
                    Padding = 5,
                    HeightRequest = CustomStyles.SaveButtonHeight,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight
                };

                slExistingMembers = new StackLayout
                {
                    Padding = 10,
                    Spacing = 5
                };

                btnContinue = new MyButton
                {
                    Style = CustomStyles.CancelButtonStyle,
                    Text = "Continue",
                    FontSize = CustomFonts.H7
                };

                // Radio for joining under the user's own account; it starts checked to match the
                // starting value of currentMember.
                rrbCurrentMember = new RoundRadioButton("", 17);

                // One value feeds three places: the shown name, the text pre-filled for editing,
                // and the search entry's placeholder.
                lblMemberName.Text = entMemberName.Text = entMemberSearch.Placeholder = model.Name;
                lblMemberEmailAddress.Text = model.UserName;
                rrbCurrentMember.Checked = true;

                labelHeaderView.HeaderlblText.Text = "Join Community";
                labelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;

                tgrEditName.Tapped += TgrEditName_Tapped;
                tgrCloseEditName.Tapped += TgrCloseEditName_Tapped;
                tgrMemberSearch.Tapped += TgrMemberSearch_Tapped;
                // Unchecking only matters through SubView_CheckChanged; this handler reacts only
                // to the radio becoming checked.
                rrbCurrentMember.CheckChanged += RrbCurrentMember_CheckChanged;


                imgEditName.GestureRecognizers.Add(tgrEditName);
                imgCloseEditName.GestureRecognizers.Add(tgrCloseEditName);

                // Column 1 is the middle of the three equal columns.
                gridButton.Children.Add(btnContinue, 1, 0);
                btnContinue.Clicked += BtnContinue_Clicked;

                // Any edit turns the clear icon back into a search icon, so the next tap searches
                // the new text instead of clearing it.
                entMemberSearch.TextChanged += EntMemberSearch_TextChanged;
                gridMemberDetail.Children.Add(lblJoinHeader, 1, 0);
                gridMemberDetail.Children.Add(rrbCurrentMember, 0, 1);
                gridMemberDetail.Children.Add(lblMemberName, 1, 1);
                gridMemberDetail.Children.Add(imgEditName, 3, 1);
                // The email sits under the name in the text column, on the row after the name.
                gridMemberDetail.Children.Add(lblMemberEmailAddress, 1, 2);
                SearchView.Children.Add(entMemberSearch, 0, 0);
                SearchView.Children.Add(imgSearch, 1, 0);
                imgSearch.GestureRecognizers.Add(tgrMemberSearch);
                // Pressing the keyboard's search key takes the same path as tapping the icon.
                entMemberSearch.ReturnCommand = _searchCommand;

                var mainLayout = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 5, 10, 5),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = SearchView,
                    BorderWidth = 3,
                    Radius = 12,
                    BorderColor = CustomColors.IXVODEXLightSkinColor,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(10, 0, 10, 0),
                    IsClippedToBounds = true

                };

                var SearchSImageLayout = new StackLayout()
                {
                    Children = { lblSearchHeaderText, mainLayout },
                    Padding = new Thickness(0, 10, 0, 0),
                    Spacing = 0,
                    BackgroundColor = Color.White
                };

                var MyMemberLayout = new StackLayout()
                {
                    Children = { gridMemberDetail, SearchSImageLayout }
                };

                var scroll = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            labelHeaderView,
                            MyMemberLayout,
                            slExistingMembers,
                            lblFooterHelpText,
                        },
                        Spacing = 0,
                        Padding = 0
                    }
                };

                var content = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        myHeader,
                        scroll,
                        gridButton
                    }
                };

                PageContent = content;

                UpdateContent();
                // Fills the member list from the model the constructor just set up.
                LoadData();
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }


        /// <summary>
        /// Rebuilds the list of inactive members from the current model; the constructor calls it
        /// and so does each successful search.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Cleared first so a reload after a search replaces the rows instead of adding to
                // them.
                slExistingMembers.Children.Clear();
                if (model.IsNotNull())
                {
                    // Shown only when there is a model; the finally block closes the popup in
                    // every case, including when nothing was shown.
                    ShowPopup(ProgressLoadingView, true);
                    if (model.InActiveChildMember.IsNotNullAndEmpty())
                    {
                        foreach (var childMember in model.InActiveChildMember)
                        {
                            var sl = new InActiveMemberSubView();
                            // The true flag marks child members; every subview receives the same
                            // shared field list, which includes the two page-added fields at the
                            // front.
                            sl.LoadData(childMember, model.UserDataForApp, model.ListOfValidLists, true);
                            sl.CheckChanged += SubView_CheckChanged;
                            slExistingMembers.Children.Add(sl);
                        }
                    }

                    if (model.InActiveStandardMember.IsNotNullAndEmpty())
                    {
                        foreach (var adultMember in model.InActiveStandardMember)
                        {
                            var sl = new InActiveMemberSubView();
                            sl.CheckChanged += SubView_CheckChanged;
                            // False marks standard members; they use the same field list and
                            // valid-list data as the children.
                            sl.LoadData(adultMember, model.UserDataForApp, model.ListOfValidLists, false);
                            slExistingMembers.Children.Add(sl);
                        }
                    }
                }

                // With no rows, a message cell is added; it is not an InActiveMemberSubView, so
                // the later lookups by ClassId that use "as" find nothing usable in it.
                if (slExistingMembers.Children.IsNullOrEmpty())
                {
                    slExistingMembers.Children.Add(new MessageInnerCell("Users not found"));
                }
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Puts the editable entry and a close icon in the cells of the name label and edit icon;
        /// the entry keeps whatever text it last had.
        /// </summary>
        private void TgrEditName_Tapped(object sender, EventArgs e)
        {
            try
            {
                gridMemberDetail.Children.Remove(lblMemberName);
                gridMemberDetail.Children.Remove(imgEditName);
                gridMemberDetail.Children.Add(entMemberName, 1, 1);
                gridMemberDetail.Children.Add(imgCloseEditName, 3, 1);
                imgSaveMemberName.IsVisible = true;
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Reverses the edit swap, bringing back the label and edit icon in the same cells;
        /// lblMemberName.Text is not changed here.
        /// </summary>
        private void TgrCloseEditName_Tapped(object sender, EventArgs e)
        {
            try
            {
                imgSaveMemberName.IsVisible = false;
                gridMemberDetail.Children.Remove(entMemberName);
                gridMemberDetail.Children.Remove(imgCloseEditName);
                gridMemberDetail.Children.Add(lblMemberName, 1, 1);
                gridMemberDetail.Children.Add(imgEditName, 3, 1);
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// The icon works as a toggle. With the search icon showing, a tap switches it to a cross
        /// and searches the typed text. With the cross showing, a tap switches it back, empties the
        /// entry and searches with an empty name.
        /// </summary>
        private async void TgrMemberSearch_Tapped(object sender, EventArgs e)
        {
            try
            {

                if (imgSearch.Source == CustomImages.NewSearchIconImageSource)
                {
                    imgSearch.Source = CustomImages.CrossImageSource;
                }
                else
                {
                    imgSearch.Source = CustomImages.NewSearchIconImageSource;
                    entMemberSearch.Text = string.Empty;
                }

                var input = new CheckUserInActiveInput();
                // Only CommunityId and Name are set on the new input; the rest of the model comes
                // back in the result.
                input.CommunityId = community.Id.StripCollectionName();
                // Trims the text and writes it back to both the entry and the request; for
                // example, "  Sam " is sent and shown as "Sam".
                entMemberSearch.Text = input.Name = (entMemberSearch.Text ?? string.Empty).Trim();
                // The loading popup covers only the service call; the result is checked after it
                // closes.
                ShowPopup(ProgressLoadingView, true);
                var result = await MemberServices.UserActivationMemberSearch(input);
                ClosePopup();

                if (result.IsNotNull())
                {
                    // Search results replace the whole model, so LoadData rebuilds the member list
                    // from the new InActive lists. The page-added fields are carried over to the
                    // same leading positions.
                    var staticFields = model.UserDataForApp.Where(x => x.FieldName == ChildDOBFieldName || x.FieldName == StandardMemberEmailAddressFieldName).ToList();
                    model = result;
                    // Example: if the old list was [DOB, Email, A, B] and the result's list is
                    // [C], the new list becomes [DOB, Email, C], in the order the two fields had
                    // in the old list.
                    for (int i = 0; i < staticFields.Count; i++)
                    {
                        model.UserDataForApp.Insert(i, staticFields[i]);
                    }
                    LoadData();
                    return;
                }
                // A null result leaves the model and the shown list as they were.
                await MethodExtensions.ErrorMessage(null);
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Public entry for the keyboard's return command; the tap handler does not read its sender
        /// or arguments, so nulls are passed.
        /// </summary>
        public void Searched()
        {
            TgrMemberSearch_Tapped(null, null);
        }

        /// <summary>
        /// e is the identifier of the subview that was just selected. The first choice of a subview
        /// unchecks the user's own radio; a later choice clears the previous subview. Example:
        /// choosing A sets currentMember to "A", and choosing B then clears A and sets "B".
        /// </summary>
        private void SubView_CheckChanged(object sender, string e)
        {
            try
            {
                if (currentMember.Equals(Settings.UserName))
                {
                    // RrbCurrentMember_CheckChanged returns at once for false, so unchecking here
                    // does not reset currentMember before the next line sets it.
                    rrbCurrentMember.Checked = false;
                    currentMember = e;
                }
                else
                {
                    // Finds the previously selected subview by ClassId. If a search reloaded the
                    // list and that member is gone, sl is null and there is nothing to clear.
                    var sl = slExistingMembers.Children.FirstOrDefault(x => x.ClassId == currentMember) as InActiveMemberSubView;
                    if (sl != null)
                    {
                        sl.rrbMember.Checked = false;
                        // Gives the deselected row the default colour and disables its extra
                        // details; the newly chosen row's look is left to the subview.
                        sl.frmMainLayout.BackgroundColor = sl.slMain.BackgroundColor = CustomColors.IXVODEXLightSkinColorV3;
                        sl.UserOtherDetails.IsEnabled = false;
                    }
                    currentMember = e;
                }

            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Handles only the checked case: it clears any selected subview and returns the marker to
        /// the user's own name.
        /// </summary>
        private void RrbCurrentMember_CheckChanged(object sender, bool e)
        {
            try
            {
                if (!e)
                {
                    return;
                }
                // Clears whichever inactive member was selected. When currentMember is still the
                // user's own name no subview matches and there is nothing to clear.
                var sl = slExistingMembers.Children.FirstOrDefault(x => x.ClassId == currentMember) as InActiveMemberSubView;
                if (sl != null)
                {
                    sl.rrbMember.Checked = false;
                    sl.frmMainLayout.BackgroundColor = sl.slMain.BackgroundColor = CustomColors.IXVODEXLightSkinColorV3;
                    sl.UserOtherDetails.IsEnabled = false;
                }
                currentMember = Settings.UserName;
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// With the user's own account chosen, it goes straight to the linked-data flow in join
        /// mode. Otherwise it collects the chosen subview's values, has the server check the
        /// community fields, asks the server to link the account to that member, and then goes on
        /// without join mode.
        /// </summary>
        private async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (currentMember == Settings.UserName)
                {
                    // The true flag lets GoToLinkedDataSetPage fall through to JoinCommunity when
                    // the community has no linked-data fields.
                    GoToLinkedDataSetPage(null, community, true);
                }
                else
                {
                    var sl = (InActiveMemberSubView)slExistingMembers.Children.FirstOrDefault(x => x.ClassId == currentMember);
                    // When GetUserValue returns false, nothing further happens on this page.
                    if (!sl.GetUserValue())
                    {
                        return;
                    }
                    var userDetails = new InActiveMemberDetails();
                    userDetails.UserLinkedDataId = sl.memberDetails.UserLinkedDataId;
                    userDetails.UserDataForApp = sl.userData;
                    // The two page-added fields are removed before the server check and kept aside
                    // on the next line so they can be put back for the subview.
                    userDetails.UserDataForApp = userDetails.UserDataForApp.Where(x => x.FieldName != ChildDOBFieldName && x.FieldName != StandardMemberEmailAddressFieldName).ToList();
                    var usersStaticField = sl.userData.Where(x => x.FieldName == ChildDOBFieldName || x.FieldName == StandardMemberEmailAddressFieldName).ToList();
                    // With no community fields left to check, the server call is skipped and the
                    // data is treated as valid.
                    if (userDetails.UserDataForApp.IsNullOrEmpty())
                    {
                        userDetails.IsAllDataValid = true;
                    }
                    else
                    {
                        ShowPopup(ProgressLoadingView, true);
                        userDetails = await MemberServices.CheckSelectedMemberValidate(userDetails);
                        ClosePopup();
                    }

                    if (userDetails.IsNotNull())
                    {
                        if (userDetails.IsAllDataValid)
                        {
                            // Links the chosen member record to the signed-in user name, with the
                            // member's user id, linked-data set id and the model's CommunityType.
                            var result = await MemberServices.SelectedMemberOverride(new MemberOverrideInput
                            {
                                SelectedMemberUserId = sl.memberDetails.UserId,
                                CurrentUserName = Settings.UserName,
                                ExistingUserLinkedDataSetId = sl.memberDetails.UserLinkedDataId,
                                CommunityType = model.CommunityType
                            });

                            if (result)
                            {
                                // False for IsFromJoinCommunity: after an override, a community
                                // with no linked-data fields opens its detail page instead of
                                // sending a membership request.
                                GoToLinkedDataSetPage(null, community, false);
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage(null);
                            }
                        }
                        else
                        {
                            DependencyService.Get<IToastNotification>().ShowMessage("Please add correct detail to adopt this account", false);
                            // Puts the date and email fields back in front of the server-returned
                            // fields. Their index order follows their order in sl.userData. The
                            // same subview is reloaded, keeping its child or standard mode, so the
                            // user can correct the values.
                            userDetails.UserDataForApp.Insert(0, usersStaticField[0]);
                            userDetails.UserDataForApp.Insert(1, usersStaticField[1]);
                            sl.LoadData(null, userDetails.UserDataForApp, null, sl.isChild);
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null);
                    }
                }


            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null);
                _ = ex;
            }
        }

        /// <summary>
        /// Picks the next step after joining. Followers go straight to the community page.
        /// Otherwise the community's linked-data fields are fetched: if there are any,
        /// LinkedDataViewPage opens; if not, join mode sends a membership request and other calls
        /// open the community detail page.
        /// </summary>
        private async void GoToLinkedDataSetPage(MyCommunityDetailForApp MyCommunity, MyPinnedCommunityDetailForApp pinnedCommunity = null, bool IsFromJoinCommunity = false)
        {
            try
            {
                CommunityServices communityServices = new CommunityServices();
                // Reset first because only the pinned-community branch sets it, so a value left
                // from earlier cannot apply when MyCommunity is passed in.
                Settings.IsCommunityFollower = false;
                if (MyCommunity.IsNull() && pinnedCommunity.IsNotNull())
                {
                    MyCommunity = new MyCommunityDetailForApp();
                    MyCommunity.Id = pinnedCommunity.Id;
                    MyCommunity.CommunityCode = pinnedCommunity.CommunityCode;
                    MyCommunity.Name = pinnedCommunity.Name;
                    // A null IsFollowerForAppOnly counts as not a follower.
                    Settings.IsCommunityFollower = pinnedCommunity.IsFollowerForAppOnly.HasValue ? pinnedCommunity.IsFollowerForAppOnly.Value : false;
                }
                if (Settings.IsCommunityFollower)
                {
                    MethodExtensions.OpenCommunityDetailPage(MyCommunity.Id, MyCommunity.Name, "", "", "", false);
                    return;
                }

                LinkedDataPartialView inputModel = new LinkedDataPartialView()
                {
                    Username = Helpers.Settings.UserName,
                    CommunityCode = MyCommunity.CommunityCode,
                    CurrentViewString = "CommunityDashboardView",
                    IsModal = true,
                    CommunityId = MyCommunity.Id.StripCollectionName()
                };
                UserServices US = new UserServices();
                // The popup is shown on whatever page is on top of the NavigationPage, not
                // necessarily this one.
                var CurrentNavigationPage = (Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                CurrentNavigationPage.ShowPopup(ProgressLoadingView, true);
                inputModel = await US.GetLinkedDatabyCommunityCode(inputModel);
                CurrentNavigationPage.ClosePopup();
                // A null response from the linked-data call ends the method without navigating.
                if (inputModel != null)
                {
                    if (inputModel.UserDataForMobile != null && inputModel.UserDataForMobile.Count > 0)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new LinkedDataViewPage(MyCommunity.Id.StripCollectionName(), MyCommunity.CommunityCode, inputModel, null, false, IsFromJoinCommunity));
                    }
                    else
                    {
                        if (IsFromJoinCommunity)
                        {
                            JoinCommunity(pinnedCommunity);
                        }
                        else
                        {
                            try
                            {
                                MethodExtensions.OpenCommunityDetailPage(MyCommunity.Id, MyCommunity.Name, "", "", "", false);
                                return;
                            }
                            catch (Exception ex)
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _ = ex;
                // Only this page's popup is closed here, after an error anywhere above.
                ClosePopup();
                await MethodExtensions.ErrorMessage(null);
            }
        }


        /// <summary>
        /// Sends a membership request for the signed-in user. "success" is compared
        /// case-insensitively and then splits on IsRequester: true means approval is pending and
        /// this page is popped, otherwise a join message and the community page follow.
        /// "LinkedDataPopup" leads to the linked-data page; any other message is passed to the
        /// error display.
        /// </summary>
        private async void JoinCommunity(MyPinnedCommunityDetailForApp community)
        {
            try
            {
                MembershipRequestInput inputModel = new MembershipRequestInput()
                {
                    UserName = Helpers.Settings.UserName,
                    CommunityId = community.Id,
                    Slug = community.Slug,
                    CommunityCode = community.CommunityCode,
                    AppFlag = ServiceHelper.AppName
                };
                MemberServices MS = new MemberServices();
                var CurrentNavigationPage = (Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                CurrentNavigationPage.ShowPopup(ProgressLoadingView, true);
                MembershipRequestOutput outputModel = await MS.RequestMembership(inputModel);
                CurrentNavigationPage.ClosePopup();
                if (outputModel != null && outputModel.Message.ToLower().Equals("success"))
                {
                    if (outputModel.IsRequester == true)
                    {
                        // This alert is not awaited, so the pop on the next line runs without
                        // waiting for it to be dismissed.
                        DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                        Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        try
                        {
                            await ((Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage).DisplayAlert("Information", CustomStrings.CommunityJoinMessage + community.Name, "OK");
                            MethodExtensions.OpenCommunityDetailPage(community.Id, community?.Name, "", "", "", false);
                        }
                        catch (Exception ex)
                        {
                            return;
                        }
                    }
                    return;
                }
                else if (outputModel.IsNotNull() && (outputModel.Message == "LinkedDataPopup"))
                {
                    // The default IsFromJoinCommunity of false means that path ends on the
                    // community page and does not call JoinCommunity again.
                    GoToLinkedDataSetPage(null, community);
                    return;
                }

                // Also reached when outputModel is null, in which case the ?. passes a null
                // message.
                await MethodExtensions.ErrorMessage(null, outputModel?.Message);
            }
            catch (Exception ex)
            {
                _ = ex;
                await MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Changes the icon only when it shows the cross left by a search; otherwise typing leaves
        /// the icon as it is.
        /// </summary>
        private void EntMemberSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (imgSearch.Source == CustomImages.CrossImageSource)
            {
                imgSearch.Source = CustomImages.NewSearchIconImageSource;
            }
        }
    }
}
