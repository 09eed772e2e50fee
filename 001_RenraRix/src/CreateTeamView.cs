/*
 * Builds a Xamarin.Forms form for creating a team: a team name, either a multi-select captain
 * picker or a typed captain name and email to invite, a club/category picker, and an optional logo
 * from the camera or gallery. The constructor creates every control, wires the event handlers and
 * composes the layout. OnLoad must run after _ClubData and _AllMembers are set, because it is the
 * only place the two pickers get their items. Save validates, packs the control values into a
 * CreateTeamInputModel, calls TeamServices.CreateTeam behind a loading popup, and on "Success"
 * clears the form and raises RefreshTeam. Cancel raises CancelClick, or pops the navigation stack
 * when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.Pickers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class CreateTeamView : ContentView
    {
        /// <summary>
        /// Raised with true after a successful create, with the save button as sender; it is
        /// null-checked before it is invoked.
        /// </summary>
        public EventHandler<bool> RefreshTeam;
        /// <summary>
        /// When a handler is attached, Cancel raises this instead of popping the navigation stack.
        /// </summary>
        public EventHandler<bool> CancelClick;

        /// <summary>
        /// Filled by OnLoad with the title and value of the category whose name is "general",
        /// ignoring case.
        /// </summary>
        ListData SetClub = new ListData();
        /// <summary>
        /// Read only inside OnLoad, so changing it later has no effect on the club picker until
        /// OnLoad runs again.
        /// </summary>
        public List<TeamCategory> _ClubData { get; set; }
        /// <summary>
        /// Each item's Text and Value are copied into the captain picker's MultiSelectList items by
        /// OnLoad.
        /// </summary>
        public IList<SelectListItem> _AllMembers { get; set; }

        /// <summary>
        /// grdInviteCaptain starts hidden and is shown only while the invite checkbox is checked.
        /// </summary>
        Grid ButtonGrid, AddMemberDetailGrid, grdInviteCaptain, grdOptionalTeamClubDetails, grdOptionalTeamVenueDetails, grdOptionalTeamVenueNote, grdOptionalTeamVenueGenderDetail;
        StackLayout VanueStack;
        MyEntry txtTeamNameName, txtCaptainName, txtCaptainEamil;
        Image MoreDetailIconExpand;
        MyLabel DeatilLabel, UploadTeamLogo;
        Image ProfileImage;
        StackLayout ProfilePictureView, ImagesView;
        MyButton SaveButton, CancelButton;
        Controls.CheckBox chkInviteCaptain;
        StackLayout chkManageInTMLayout, chkcaptainlayout;
        CustomMultiItemListPicker drpCaptainPicker;
        CustomListPicker drpClubNamesPicker;
        LoadingView ProgressLoadingView;
        /// <summary>
        /// Replaced as a whole by the list passed to MultiItemSelected and sent as Captains on
        /// save; it starts empty, so an empty list is sent if no captain was picked.
        /// </summary>
        List<string> SelectedCaptainsId = new List<string>();
        BoxView IconView;
        /// <summary>
        /// Set by ValidateForm to the message of the first failed check and shown in the warning
        /// alert.
        /// </summary>
        string msg;

        /// <summary>
        /// An async void event handler, so every exception is caught here and shown as an error
        /// message instead of escaping to the UI thread.
        /// </summary>
        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                CreateTeamObj createTeamObj = new CreateTeamObj();
                
                // When validation fails, nothing is sent and msg from ValidateForm is shown
                // instead.
                var IsValid = ValidateForm();
                if (IsValid)
                {

                    // The club value is the category name, because OnLoad sets Value = Name, not
                    // the Id; with no selection, null is sent.
                    var club = (drpClubNamesPicker.SelectedItem != null) ? drpClubNamesPicker.SelectedItem.Value : null;
                    // An empty logo string is sent as null, so a form without a logo sends no
                    // attachment.
                    var _AttachFileString = (!string.IsNullOrEmpty(ProfileImageString)) ? ProfileImageString : null;
                    // Both the picker's captain ids and the typed captain fields are sent;
                    // InviteCaptain carries the checkbox state, and CreateTeamManager is always
                    // true.
                    createTeamObj.CreateTeamDetail = new CreateTeamInputModel()
                    {
                        CommunityId = Settings.CurrentCommunityId,
                        CurrentUser = Settings.UserName,
                        Name = txtTeamNameName.Text,
                        CreateTeamManager = true,
                        InviteCaptain = chkInviteCaptain.Checked,
                        Captain = txtCaptainName.Text,
                        CaptainEmail = txtCaptainEamil.Text,
                        Captains = SelectedCaptainsId,
                        TeamCategory = club,
                        AttachFile = _AttachFileString
                    };
                    TeamServices teamServi = new TeamServices();
                    string successMsgFromApiCall = "";

                    (((NavigationPage)App.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(ProgressLoadingView);
                    // The finally block closes the loading popup even when CreateTeam throws; that
                    // exception then reaches the outer catch.
                    try
                    {
                        successMsgFromApiCall = await teamServi.CreateTeam(createTeamObj);
                    }
                    finally
                    {
                        (((NavigationPage)App.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();
                    }

                    // Only the exact string "Success" counts as success; any other returned string
                    // is shown as-is as the error message.
                    if (successMsgFromApiCall == "Success")
                    {
                        // ClearForm resets only the text fields and the checkbox; the picker
                        // selections, SelectedCaptainsId and the logo stay as they were.
                        ClearForm();
                        if (MethodExtensions.IsNotNull(RefreshTeam))
                            RefreshTeam(sender, true);
                    }
                    else
                        await MethodExtensions.ErrorMessage(null, successMsgFromApiCall);
                }
                else
                    await (((NavigationPage)App.Current.MainPage).CurrentPage as CustomContentPage).DisplayAlert("Warning!", msg, "Cancel");
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, ex.Message);
            }
        }

        /// <summary>
        /// Fills both pickers from the data properties; a null collection leaves its picker
        /// unchanged, and an empty one gives an empty picker.
        /// </summary>
        public void OnLoad()
        {
            if (this._ClubData != null)
            {
                List<ListData> data = new List<ListData>();

                foreach (TeamCategory add in _ClubData)
                {
                    // An item is kept if either Name or Id is non-empty, so a category with only
                    // an Id adds an entry whose title and value are null.
                    if (!string.IsNullOrEmpty(add.Name) || !string.IsNullOrEmpty(add.Id))
                    {
                        data.Add(new ListData() { Title = add.Name, Value = add.Name });

                        // Matches ignoring case, so "General" or "GENERAL" both match; if several
                        // categories match, the last one wins.
                        if (add.Name?.ToLower() == "general")
                        {
                            SetClub.Title = add.Name;
                            SetClub.Value = add.Name;
                        }
                    }
                }

                drpClubNamesPicker.ItemSource(data);
            }

            if (_AllMembers != null)
            {
                List<MultiSelectList> memberData = new List<MultiSelectList>();

                foreach (var member in _AllMembers)
                {
                    memberData.Add(new MultiSelectList()
                    {
                        Title = member.Text,
                        Value = member.Value
                    });
                }
                drpCaptainPicker.ItemSource(memberData);
            }
        }
        public string ProfileImageString { get; set; }
        /// <summary>
        /// Stores IsEditTeam, creates every control, subscribes the handlers and builds the layout;
        /// the pickers stay empty until OnLoad is called.
        /// </summary>
        public CreateTeamView(bool IsEditTeam)
        {
            ButtonGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                ColumnSpacing = 10,
                RowSpacing = 0,
                Padding = 0
            };

            AddMemberDetailGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 10
            };

            grdInviteCaptain = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 5,
                IsVisible = false
            };

            grdOptionalTeamClubDetails = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 10
            };

            grdOptionalTeamVenueDetails = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 10
            };

            grdOptionalTeamVenueNote = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 10
            };

            grdOptionalTeamVenueGenderDetail = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) } },
                ColumnSpacing = 0,
                RowSpacing = 10
            };

            VanueStack = new StackLayout()
            {
                Padding = 0,
                Spacing = 10
            };

            // generating all the form control
            txtTeamNameName = new MyEntry() { Style = CustomStyles.MyEntryStyle, Placeholder = "Team name" };
            // The captain wording comes from MethodExtensions.TeamCaptainSingleString, with "'s
            // Name" and "'s Email" added to make the placeholders.
            txtCaptainName = new MyEntry() { Style = CustomStyles.MyEntryStyle, Placeholder = MethodExtensions.TeamCaptainSingleString + "'s Name" };
            txtCaptainEamil = new MyEntry() { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Email, Placeholder = MethodExtensions.TeamCaptainSingleString + "'s Email" };

            MoreDetailIconExpand = new Image() { Source = CustomImages.DownArrowImageSource, Style = CustomStyles.ExpandIconViewStyle, HorizontalOptions = LayoutOptions.End };

            DeatilLabel = new MyLabel() { Text = "More Details", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            UploadTeamLogo = new MyLabel() { Text = "Upload Team Logo", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            ProfileImage = new Image()
            {
                HeightRequest = 35,
                MinimumHeightRequest = 35,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
            };

            ProfilePictureView = new StackLayout()
            {
                Padding = 10,
                Spacing = 10,
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };

            ImagesView = new StackLayout
            {
                Padding = 0,
                Spacing = 0
            };

            SaveButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Save" };
            CancelButton = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
            chkInviteCaptain = new Controls.CheckBox() { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "Invite " + MethodExtensions.TeamCaptainSingleString };

            chkManageInTMLayout = new StackLayout() { Padding = 0, Spacing = 5 };

            chkcaptainlayout = new StackLayout() { Padding = 4, Spacing = 5 };
            drpCaptainPicker = new CustomMultiItemListPicker("Select " + MethodExtensions.TeamCaptainPluralString, true, true, MethodExtensions.TeamCaptainPluralString);
            drpClubNamesPicker = new CustomListPicker("Select Organisation / Club");
            ProgressLoadingView = new LoadingView("Loading");
            IconView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle, BackgroundColor = CustomColors.CustomGreenColorHex };
            EmailBehav = new EmailValidatorBehavior();

            #region "Yes No Component"

            _IsEditTeam = IsEditTeam;
            List<ListData> lstValues = new List<ListData>()
            {
                new ListData(){Title= "Male", Value= "Male"},
                new ListData(){Title= "Female", Value= "Female"},
                new ListData(){Title= "Mixed", Value= "Mixed"},
            };

            #endregion

            SaveButton.Clicked += SaveButton_Clicked;
            CancelButton.Clicked += CancelButton_Clicked;
            chkInviteCaptain.CheckedChanged += chkInviteCaptainhanged;
            // Choosing any captain other than "Unassigned" hides the invite checkbox and unchecks
            // it, so ValidateForm no longer asks for invite details; choosing "Unassigned" shows
            // the checkbox again.
            drpCaptainPicker.ItemSelected += (sender, e) =>
            {
                if (drpCaptainPicker.SelectedItem.Title != "Unassigned")
                {
                    chkcaptainlayout.IsVisible = false;
                    chkInviteCaptain.Checked = false;
                }
                else {
                    chkcaptainlayout.IsVisible = true;
                }
            };
            // The event argument is the list of selected ids, which replaces the earlier
            // selection.
            drpCaptainPicker.MultiItemSelected += (sender, e) => {
                SelectedCaptainsId = e;
            };
            // ValidateForm reads this behavior's IsValid on every save, whether or not the invite
            // checkbox is checked.
            txtCaptainEamil.Behaviors.Add(EmailBehav);
            #region "Adding Controls"

            #region "MoreDetailGrid"

            StackLayout MoreDetailLayout = new StackLayout()
            {
                Spacing = 0,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                Children = { DeatilLabel, MoreDetailIconExpand },
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The same recognizer is added to both the row and the arrow icon, so tapping either
            // one toggles the details section.
            TapGestureRecognizer tapDetailGesture = new TapGestureRecognizer();
            tapDetailGesture.Tapped += MoreDetailLabel_Tapped;
            MoreDetailLayout.GestureRecognizers.Add(tapDetailGesture);
            MoreDetailIconExpand.GestureRecognizers.Add(tapDetailGesture);
            #endregion

            // The checkbox sits inside its own layout so the captain picker handler can hide it as
            // a unit.
            chkcaptainlayout.Children.Add(chkInviteCaptain);

            // Captain name goes in row 0 and email in row 1 of the single-column invite grid.
            grdInviteCaptain.Children.Add(txtCaptainName, 0, 0);
            grdInviteCaptain.Children.Add(txtCaptainEamil, 0, 1);

            #region "Details Stack"

            VanueStack.Children.Add(grdOptionalTeamClubDetails);

            // Tapping the label starts the async void logo flow; the lambda does not wait for it
            // to finish.
            VanueStack.Children.Add(UploadTeamLogo);
            TapGestureRecognizer tapUploadTeamLogoLabelGesture = new TapGestureRecognizer();
            tapUploadTeamLogoLabelGesture.Tapped += (sender, e) => UploadTeamLogoClicked();
            UploadTeamLogo.GestureRecognizers.Add(tapUploadTeamLogoLabelGesture);

            ProfilePictureView.Children.Add(ImagesView);

            VanueStack.Children.Add(ProfilePictureView);

            #endregion

            var details = new StackLayout()
            {
                Padding = 0,
                Spacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    VanueStack,
                }
            };
            #region "Main StackLayout"

            // Vertical order of the form: team name, captain picker, invite checkbox, invite
            // fields, club picker, then the collapsible details.
            var mycontent = new StackLayout()
            {
                Padding = 0,
                Spacing = 5,
                Children = {
                    txtTeamNameName,
                    drpCaptainPicker,
                    chkcaptainlayout,
                    grdInviteCaptain,
                    drpClubNamesPicker,
                    details
                        }
            };


            #endregion
            // Two equal star columns put Save on the left and Cancel on the right at equal widths.
            ButtonGrid.Children.Add(SaveButton, 0, 0);
            ButtonGrid.Children.Add(CancelButton, 1, 0);

            var _MainContent = new StackLayout
            {
                Padding = 0,
                Spacing = 5,
                Children = {

                    mycontent,
                    new SeparatorView(),
                    ButtonGrid,
                },
                BackgroundColor = Color.White
            };
            #endregion

            this.Content = _MainContent;
        }

        /// <summary>
        /// Reads the whole media stream into a byte array, asks the platform IImageResizer from
        /// DependencyService for a 400 by 400 version, and shows it as the preview. It returns
        /// false when the resizer returns null or when any step throws; callers then show the "too
        /// large" message.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            try
            {
                var xstream = result.GetStream();

                byte[] data;
                using (MemoryStream xmemorySteam = new MemoryStream())
                {
                    xstream.CopyTo(xmemorySteam);
                    data = xmemorySteam.ToArray();
                }

                var resizer = DependencyService.Get<IImageResizer>();
                byte[] resizedImage = resizer.ResizeImage(data, 400, 400);
                if (resizedImage == null)
                {
                    return false;
                }
                // Clearing first keeps exactly one preview image, even after repeated picks.
                ImagesView.Children.Clear();
                ProfilePictureView.IsVisible = true;
                ImagesView.Children.Add(ProfileImage);
                // The factory makes a new MemoryStream over the resized bytes every time the
                // source is loaded, so the image can be read again.
                ProfileImage.Source = ImageSource.FromStream(() => new MemoryStream(resizedImage));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Created in the constructor and attached to the captain email entry.
        /// </summary>
        public EmailValidatorBehavior EmailBehav;

        RenraRix.Common.TeamCategory TC;

        bool _IsEditTeam;

        /// <summary>
        /// Keeps the typed invite fields and the captain picker mutually exclusive: checking the
        /// box shows the fields and hides the picker, and unchecking does the reverse.
        /// </summary>
        void chkInviteCaptainhanged(object sender, EventArgs e)
        {
            if (chkInviteCaptain.Checked)
            {
                grdInviteCaptain.IsVisible = true;
                drpCaptainPicker.IsVisible = false;
            }
            else
            {
                grdInviteCaptain.IsVisible = false;
                drpCaptainPicker.IsVisible = true;
            }
        }
        /// <summary>
        /// Asks for permissions, lets the user choose camera or gallery, then loads the photo,
        /// shows the preview and stores the logo string; any exception outside the posted lambdas
        /// is swallowed.
        /// </summary>
        async void UploadTeamLogoClicked()
        {
            try
            {
                // Permissions are requested first, then their actual status is read back, because
                // the user may deny either one.
                await MethodExtensions.AskStorageAndCamera();
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                // The flow goes on if either permission is granted; each branch then checks its
                // own permission and warns if that one is missing.
                if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                {
                    string action = "";
                    // If the action sheet throws, action stays empty and matches neither option,
                    // so nothing happens; choosing "Cancel" likewise matches neither.
                    try
                    {
                        action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, new string[] { "From Camera", "From Gallery" });
                    }
                    catch (Exception) { }
                    if (action == "From Camera")
                    {
                        if (status == PermissionStatus.Granted)
                        {
                            try
                            {
                                // The work is posted to the main thread, so the surrounding try
                                // covers only the posting and not exceptions thrown later inside
                                // the lambda.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                // Quality 70 and no album or metadata saving are passed to the
                                // media plugin along with the fixed directory and file name.
                                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                                    {
                                        Directory = "Sample",
                                        Name = "test.jpg",
                                        CompressionQuality = 70,
                                        SaveToAlbum = false,
                                        SaveMetaData = false
                                    });

                                // A null file means the user cancelled the camera, so nothing
                                // changes.
                                if (file == null)
                                        return;
                                    else
                                    {
                                        if (!AddImage(file))
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                        }
                                        else
                                        {
                                            // The logo string is set only after the preview
                                            // succeeded, so a failed image keeps any earlier
                                            // ProfileImageString.
                                            ProfileImageString = MediaUtility.ConvertMediaToBase64String(file);
                                        }
                                    }
                                });
                            }
                            catch (Exception) { }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                        }
                    }
                    else if (action == "From Gallery")
                    {
                        if (statusStorage == PermissionStatus.Granted)
                        {
                            try
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!CrossMedia.Current.IsPickPhotoSupported)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                    // Get image from gallery
                                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                                    {
                                        SaveMetaData = false,
                                        RotateImage = false,
                                    });

                                    // A null file means the picker was cancelled; the previous
                                    // logo and preview are kept.
                                    if (file == null)
                                        return;
                                    else
                                    {
                                        if (!AddImage(file))
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                        }
                                        else
                                        {
                                            // As in the camera branch, the base64 string comes
                                            // from the original picked file, not from the resized
                                            // preview bytes.
                                            ProfileImageString = MediaUtility.ConvertMediaToBase64String(file);
                                        }
                                    }
                                });
                            }
                            catch (Exception) { }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Toggles the details section and shows the arrow for the new state: if the section is
        /// visible now, it is about to collapse, so the down arrow is set.
        /// </summary>
        void MoreDetailLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (VanueStack.IsVisible)
                {
                    MoreDetailIconExpand.Source = CustomImages.DownArrowImageSource;
                }
                else
                {
                    MoreDetailIconExpand.Source = CustomImages.UpArrowImageSource;
                }
                VanueStack.IsVisible = !VanueStack.IsVisible;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Resets the typed fields and the checkbox so the form can be reused after a successful
        /// create.
        /// </summary>
        public void ClearForm()
        {
            txtTeamNameName.Text = "";
            txtCaptainName.Text = "";
            txtCaptainEamil.Text = "";
            chkInviteCaptain.Checked = false;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which sets msg and returns false. For
        /// example, an empty team name gives "Please, Enter Team name." whatever the other fields
        /// hold.
        /// </summary>
        bool ValidateForm()
        {
            var Choice = false;

            //check for required fields
            if (String.IsNullOrEmpty(txtTeamNameName.Text))
            {
                msg = "Please, Enter Team name.";
                return Choice;
            }
            if (chkInviteCaptain.Checked)
            {
                // Both empty strings and a null entry text are rejected here.
                if ((String.IsNullOrEmpty(txtCaptainName.Text) || String.IsNullOrEmpty(txtCaptainEamil.Text)))
                {
                    msg = "Please, Enter " + MethodExtensions.TeamCaptainSingleString + " Details.";
                    return Choice;
                }
            }

            // This check runs even when inviting is off, so the result depends on what the email
            // behavior reports for the email field's current text.
            if (!EmailBehav.IsValid)
            {
                msg = "Please Enter Valid Email.";
                return Choice;
            }

            return Choice = true;
        }

        /// <summary>
        /// PopAsync is not awaited, so the handler returns before the navigation finishes.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            if (MethodExtensions.IsNull(CancelClick))
                Navigation.PopAsync();
            else
                CancelClick(this, true);
        }
    }
}
