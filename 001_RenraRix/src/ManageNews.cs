/*
 * Implements a page for composing a news post in the current community: a title and body editor, a
 * send-notification checkbox, a list of attached photos or videos, and a single-choice list of
 * community groups. On construction it lays out the controls and calls loadManageNewsData, which
 * fetches the groups and fills MemberGridView with checkboxes. The checkbox handlers keep
 * selectedMember and SelectedCommunityGroupsDetails in step. Attach Media runs
 * AddNewsImages_Clicked, then AttachFile, then AddImage, which adds a row to SelectedImagesLayout;
 * a file is appended to SelectedMediaList only when AddImage succeeds, so the two lists share
 * indices. Save builds a model from these fields, validates it, and then SaveNewsItemV1 posts it
 * with the attached files as one multipart request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Net.Http;
using System.IO;
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.Common.Helpers;
using System.Net.Http.Headers;
using Xamarin.Forms.PancakeView;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Pages;
using RenraRix.ViewModels.Pickers;
using RenraRix.Helpers;
using RenraRix.Models;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix
{
	/// <summary>
	/// Page derived from CustomContentPage; the constructor assigns its layout to PageContent and
	/// then calls UpdateContent.
	/// </summary>
	public class ManageNews : CustomContentPage
	{
        /// <summary>
        /// Number of distinct member ids across the selected groups. It is recomputed on a save
        /// only when at least one group is selected, and it picks which toast, if any, follows a
        /// successful save with notifications on.
        /// </summary>
        public int TotalMembers { get; set; }
        /// <summary>
        /// Number of attached videos; raised when a video is accepted and lowered when its row is
        /// removed. While it is 1, AddNewsImages_Clicked refuses every further item, so nothing can
        /// be attached after a video until that video is removed.
        /// </summary>
        private int VideoCount = 0;
        /// <summary>
        /// Index handed to the next remove button. It is incremented as each row is created and
        /// decremented on each removal, so it stays equal to the number of rows. Example: add three
        /// items and remove one, and it is 2, the position the next row will take.
        /// </summary>
        private int MediaCount = 0;
        /// <summary>
        /// Holds the string returned by ValidateNewsViewInput; any value other than "Success" is
        /// shown to the user as the warning text.
        /// </summary>
        string errorMessage = "";

        /// <summary>
        /// Popup shown while the groups load and while a post is being saved.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");

        MyEntry NewsTitle = new MyEntry { Placeholder = "Title", Style = CustomStyles.MyEntryStyle };
        /// <summary>
        /// The editor starts with CustomStrings.NewsBody as its actual text, not just as
        /// placeholder; SaveButton_Clicked treats that exact text as an empty body.
        /// </summary>
        MyEditor NewsBody = new MyEditor { Text = CustomStrings.NewsBody, Placeholder = CustomStrings.NewsBody, Style = CustomStyles.MyEditorStyle };
        /// <summary>
        /// The constructor sets this to checked, so notifications are on unless the user clears the
        /// box.
        /// </summary>
        CheckBox SendNotification = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "Send a notification" };
        /// <summary>
        /// Every string in this list is copied into the model's AttachedFiles on save; the picked
        /// media files themselves travel separately through SelectedMediaList.
        /// </summary>
        public List<string> ImageString = new List<string>();
        /// <summary>
        /// Values (ClassId) of the checked group checkboxes; the first entry becomes
        /// MembershipProductId on save.
        /// </summary>
        private List<string> selectedMember = new List<string>();
        /// <summary>
        /// Details of the checked groups, matched by GroupName against the checkbox value; their
        /// members are counted on save for the toast message.
        /// </summary>
        public List<GroupListItem> SelectedCommunityGroupsDetails = new List<GroupListItem>();

        /// <summary>
        /// Single-column grid that loadManageNewsData clears and refills with one checkbox per
        /// community group.
        /// </summary>
        private Grid MemberGridView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)},
            },
            RowDefinitions =
            {
                new RowDefinition{Height = new GridLength (1, GridUnitType.Auto) } ,
            },
            RowSpacing = 5,
            ColumnSpacing = 0,
            Padding = 10,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
        };

        Frame Memberframe = new Frame { HasShadow = false, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, CornerRadius =10, Padding =0 };
        /// <summary>
        /// Holds one row grid per attached item in attach order; row i pairs with
        /// SelectedMediaList[i], and its remove button carries i as CommandParameter.
        /// </summary>
        StackLayout SelectedImagesLayout = new StackLayout { Padding = 0,Spacing = 0 };
        /// <summary>
        /// Date and time picker rows, hidden until AddDiary_CheckedChanged receives a true value.
        /// </summary>
        Grid DiaryDateTimeGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            IsVisible = false,
        };
        /// <summary>
        /// Same four-column pattern as the other form rows: a 5-unit icon strip, a 10-unit gap, the
        /// control, and a 10-unit right margin.
        /// </summary>
        Grid SendNotificationGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
        };

        CustomDatePicker OnDatePicker = new CustomDatePicker("Select Date", false, "dd/MM/yyyy", "-");
        CustomTimePicker AtTimePicker = new CustomTimePicker("Select Time");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");

        /// <summary>
        /// Media files to upload. They stay index-aligned with SelectedImagesLayout because a file
        /// is added only after AddImage has added its row, and the remove command deletes both at
        /// the same index.
        /// </summary>
        List<Plugin.Media.Abstractions.MediaFile> SelectedMediaList = new List<MediaFile>();

        public string newsbody = "";
        FooterView MyFooter = new FooterView();
        HeaderWithLableView headerview = new HeaderWithLableView();
        public ManageNews ()
		{
            // The header label combines the stored current community name with a fixed suffix.
            headerview.HeaderlblText.Text = $"{Settings.CurrentCommunityName} - Create Post";
            Grid TitleGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                    {
                     new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                    }
            };

            // The title goes in row 0. The body editor spans rows 1 and 2 of column 2 (left 2,
            // right 3, top 1, bottom 3), with an auto-height strip beside each of those rows in
            // column 0.
            TitleGrid.Children.Add(new BoxView { Style = CustomStyles.FormsIconViewStyle }, 0, 0);
            TitleGrid.Children.Add(NewsTitle, 2, 0);
            TitleGrid.Children.Add(new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle }, 0, 1);
            TitleGrid.Children.Add(new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle }, 0, 2);
            TitleGrid.Children.Add(NewsBody, 2, 3, 1, 3);

            SendNotificationGrid.Children.Add(new BoxView { Style = CustomStyles.FormsIconViewStyle }, 0, 0);
            SendNotificationGrid.Children.Add(SendNotification, 2, 0);
            SendNotification.Checked = true;
            DiaryDateTimeGrid.Children.Add(new BoxView { Style = CustomStyles.FormsIconViewStyle }, 0, 0);
            DiaryDateTimeGrid.Children.Add(OnDatePicker, 2, 0);
            DiaryDateTimeGrid.Children.Add(new BoxView { Style = CustomStyles.FormsIconViewStyle }, 0, 1);
            DiaryDateTimeGrid.Children.Add(AtTimePicker, 2, 1);


            Grid MemberTitleGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HeightRequest = 40,
                Padding = new Thickness(10, 0, 10, 0)
            };

            // Caption row placed above the framed group checkbox list.
            MemberTitleGrid.Children.Add(new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "GROUPS" }, 0, 0);

            MyButton SaveButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Save" };
            SaveButton.Clicked += SaveButton_Clicked;
            MyButton CancelButton = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
            CancelButton.Clicked += CancelButton_Clicked;

            var SaveAndCancelButtonGrid = new Grid
            {
                ColumnDefinitions =
                    {
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                       new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                ColumnSpacing = 10,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 10, 10)
            };

            SaveAndCancelButtonGrid.Children.Add(SaveButton, 0, 0);
            SaveAndCancelButtonGrid.Children.Add(CancelButton, 1, 0);



            var AddPaymentRequestGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            AddPaymentRequestGrid.Children.Add(new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle }, 0, 0);
            AddPaymentRequestGrid.Children.Add(SaveAndCancelButtonGrid, 1, 0);


            // Starts the attach flow in AddNewsImages_Clicked.
            MyButton AddMediaButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Attach Media" };
            AddMediaButton.Clicked += AddNewsImages_Clicked;

            Grid AddMediaGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            AddMediaGrid.Children.Add(new BoxView { Style = CustomStyles.FormsIconViewStyle }, 0, 0);
            AddMediaGrid.Children.Add(AddMediaButton, 2, 0);


            Memberframe.Content = MemberGridView;
            StackLayout NewsTitleBodyStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0, Children = { MemberTitleGrid, Memberframe }
            };

             // Scrolling body, from top to bottom: header label, title and body, notification
             // option, attach button, attached media rows, group list, then the save and cancel
             // buttons.
             ScrollView sv = new ScrollView
            {
                Content = new StackLayout
                    {
                    Children = 
                        {
                            headerview,
                            TitleGrid,
                            SendNotificationGrid,
                            new SeparatorWithBox(),
                            AddMediaGrid,
                            SelectedImagesLayout,
                            new SeparatorWithBox(),
                            NewsTitleBodyStackLayout,
                            AddPaymentRequestGrid,
                        },
                    Spacing = 0
                    }
            };
            NewsBody.Unfocused += (sender, e) => { };
            NewsBody.Focused += (sender, e) => { };
             ContentView ContentSV= new ContentView { Content = sv,VerticalOptions=LayoutOptions.FillAndExpand,HorizontalOptions=LayoutOptions.FillAndExpand };
            // The fixed header and footer stay outside the scroll view, and PageContent is set
            // before UpdateContent is called.
            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    ContentSV,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            Content.SizeChanged += (sender, e) => 
            { 
            
            };
            // Called without await, so the constructor returns and the page can show while the
            // groups load; the method itself shows and closes the loading popup.
            loadManageNewsData();
        }

        /// <summary>
        /// Shows the date and time rows only while the event's value is true.
        /// </summary>
        private void AddDiary_CheckedChanged(object sender, EventArgs<bool> e)
        {
            if (e.Value)
            {
                DiaryDateTimeGrid.IsVisible = true;
            }
            else
            {
                DiaryDateTimeGrid.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection each time the page leaves the screen.
            GC.Collect();
        }

        /// <summary>
        /// Entry point for Attach Media. It asks whether to attach an image or a video and from
        /// which source, checks camera permission, then hands the choice to AttachFile as type 1
        /// for an image or type 2 for a video.
        /// </summary>
        private async void AddNewsImages_Clicked(object sender, EventArgs e)
        {

            await MethodExtensions.AskStorageAndCamera();
            // An attached video blocks every further item, images included. Images that are
            // already attached do not stop a video from being added.
            if (VideoCount == 1)
            {
                await MethodExtensions.ErrorMessage(null, "You can not upload more than one item with a video");
                return;
            }

            string action = await DisplayActionSheet("Choose", "Cancel", null, "Upload Image", "Upload Video");
            if (action == "Upload Image")
            {
                // If the user cancels this sheet, action becomes the cancel text or null, and
                // AttachFile then matches neither source and does nothing.
                action = await DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");

                // Camera permission is checked even when the source is the gallery, so gallery
                // picks need it too. A status of Unknown shows no message and attaches nothing;
                // any other status that is not Granted shows the warning.
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status == PermissionStatus.Granted)
                {
                    // AttachFile is async void and is not awaited, so this handler returns before
                    // the media has been picked.
                    AttachFile(action, 1);
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
                else if (status == PermissionStatus.Denied)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
            else if (action == "Upload Video")
            {
                if (SelectedImagesLayout.Children.Count > 0 && VideoCount == 1)
                {
                    await MethodExtensions.ErrorMessage(null, "You can not upload more than one item with a video");
                    return;
                }

                action = await DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");

                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status == PermissionStatus.Granted)
                {
                    AttachFile(action, 2);
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
                else if (status == PermissionStatus.Denied)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
        }

        /// <summary>
        /// Picks or captures one item for the given source and type (1 image, 2 video) and passes
        /// it to AddImage. The file joins SelectedMediaList only if AddImage returns true, and an
        /// accepted video also raises VideoCount.
        /// </summary>
        private async void AttachFile(string action, int type)
        {
            try
            {
                // All permissions are requested up front, whatever the source. The storage result
                // gates the gallery branch, the camera result gates the camera branch, and the
                // microphone result gates video capture on platforms other than Android.
                var isStorageAndCameraPermission = await MethodExtensions.AskStorageAndCamera();

                bool isCameraPermissionstatus = await MethodExtensions.AskCameraPermission();
                var micStatus = await MethodExtensions.AskMicPermission();
                await CrossMedia.Current.Initialize();
                MediaFile result = null;

                if (action == "From Camera")
                {
                    if (isCameraPermissionstatus)
                    {
                        if (type == 1)
                        {


                            // The capture runs in a lambda queued on the main thread. AttachFile
                            // returns before the capture finishes, so the outer catch does not
                            // cover it.
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                    return;
                                }
                                // The photo is compressed at quality 70 and is not saved to the
                                // album or with metadata.
                                result = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                                {
                                    Directory = "Sample",
                                    Name = "test.jpg",
                                    CompressionQuality = 70,
                                    SaveToAlbum = false,
                                    SaveMetaData = false,
                                });

                                if (result != null)
                                {
                                    if (AddImage(result, type))
                                        SelectedMediaList.Add(result);
                                }
                            });
                        }
                        else if (type == 2)
                        {
                            // Video capture needs microphone permission, except on Android, where
                            // it goes ahead regardless.
                            if (micStatus == true || DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                 {
                                     try
                                     {
                                         if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                                         {
                                             await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                             return;
                                         }
                                         await CrossMedia.Current.Initialize();
                                         // Asks for a rear-camera, high-quality recording with
                                         // compression 50 and a desired length of 30 seconds.
                                         result = await CrossMedia.Current.TakeVideoAsync(new Plugin.Media.Abstractions.StoreVideoOptions
                                         {
                                             DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                                             Quality = Plugin.Media.Abstractions.VideoQuality.High,
                                             CompressionQuality = 50,
                                             DesiredLength = new TimeSpan(0, 0, 0, 30, 0)
                                         });
                                         // Only a video that AddImage accepts is recorded;
                                         // VideoCount reaching 1 then blocks further attachments.
                                         if (result != null && AddImage(result, type))
                                         {
                                             SelectedMediaList.Add(result);
                                             VideoCount++;
                                         }
                                     }
                                     catch (Exception ex)
                                     {
                                         // Errors during video capture are shown to the user with
                                         // their message and stack trace.
                                         await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", ex.Message + ex.StackTrace, "Ok");
                                     }
                                 });
                            }
                            else
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Microphone", "Ok");
                                return;
                            }
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                        return;
                    }
                }
                else if (action == "From Gallery")
                {
                    await MethodExtensions.AskStorageAndCamera();
                    // Gallery picks depend on the storage-and-camera result obtained at the top of
                    // this method.
                    if (isStorageAndCameraPermission)
                    {
                        if (type == 1)
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                 {
                                     if (!CrossMedia.Current.IsPickPhotoSupported)
                                     {
                                         await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                         return;
                                     }
                                     // Picked photos are neither rotated nor kept with metadata.
                                     result = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions() { SaveMetaData = false, RotateImage = false });
                                     if (result != null && AddImage(result, type))
                                     {
                                         SelectedMediaList.Add(result);
                                     }
                                 });
                        }
                        else if (type == 2)
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                                 {
                                     if (!CrossMedia.Current.IsPickVideoSupported)
                                     {
                                         await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                         return;
                                     }
                                     result = await CrossMedia.Current.PickVideoAsync();
                                     if (result != null && AddImage(result, type))
                                     {
                                         SelectedMediaList.Add(result);
                                         VideoCount++;
                                     }
                                 });
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not permission to access Storage", "Ok");
                        return;
                    }


                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the row for one picked file, adds it to SelectedImagesLayout and returns true.
        /// Images (FileType 1) are resized to 400 by 400 for the thumbnail and rejected with a
        /// message if the resizer returns null; videos get a play icon instead. Any exception
        /// returns false before a row is added.
        /// </summary>
        private bool AddImage(Plugin.Media.Abstractions.MediaFile result, int FileType)
        {
            try
            {
                // Reads the whole file into memory; the bytes are used only to make the image
                // thumbnail.
                Stream imageStream = result.GetStream();

                byte[] inputBytes;

                using (var memoryStream = new MemoryStream())
                {
                    imageStream.CopyTo(memoryStream);
                    inputBytes = memoryStream.ToArray();
                }


                // The resizer is the platform implementation registered with DependencyService.
                var resizer = DependencyService.Get<IImageResizer>();

                byte[] resizedImage= null;
                if (FileType == 1)
                {
                    resizedImage = resizer.ResizeImage(inputBytes, 400, 400);
                    if (resizedImage == null)
                    {
                        // The alert is not awaited; returning false here makes the caller skip the
                        // file.
                        DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                        return false;
                    }
                }

                // Row layout: a 5-unit strip, a gap, a 50-unit thumbnail, a gap, and a 100-unit
                // remove button.
                Grid MediaGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) },
                    },
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                BoxView BlankBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                Image MediaIcon = new Image
                {
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Aspect = Aspect.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                };
                // Removes row x and the media file at the same index, then lowers the index of
                // every later row so each CommandParameter still equals its position. Example:
                // with rows 0, 1 and 2, removing 1 leaves the rows that held 0 and 2, and the 2
                // becomes 1. Removing a video lowers VideoCount, so new media can be attached
                // again.
                var RemoveCommand = new Command((object x) =>
                {
                    SelectedImagesLayout.Children.RemoveAt(Convert.ToInt32(x));
                    SelectedMediaList.RemoveAt(Convert.ToInt32(x));
                  
                    foreach (Grid g in SelectedImagesLayout.Children)
                    {
                        // The remove button is the last child of each row because AddImage adds it
                        // last; this cast depends on that order.
                        MyButton OldMediaButton = (MyButton)g.Children.ToList()[g.Children.Count - 1];
                        if (Convert.ToInt32(OldMediaButton.CommandParameter) > Convert.ToInt32(x))
                        {
                            OldMediaButton.CommandParameter = Convert.ToInt32(OldMediaButton.CommandParameter) - 1;
                        }
                    }
                    if (FileType == 2)
                        VideoCount--;
                    MediaCount--;
                });
                // Postfix increment: this row takes the current count as its index, and the count
                // then includes it. Example: the first item gets 0 and leaves MediaCount at 1.
                MyButton RemoveMediaButton = new MyButton { Text = "Remove", CommandParameter = MediaCount++, Command = RemoveCommand, Style = CustomStyles.DeleteButtonStyle, };

                MediaGrid.Children.Add(BlankBoxView, 0, 0);
                if (FileType == 1)
                    MediaIcon.Source = ImageSource.FromStream(() => new MemoryStream(resizedImage));
                else if (FileType == 2)
                {
                    MediaIcon.BackgroundColor = CustomColors.CustomBlackHex;
                    MediaIcon.Source = CustomImages.PlayImageSource;
                    MediaIcon.Aspect = Aspect.AspectFit;
                }
                MediaGrid.Children.Add(MediaIcon, 2, 0);
                MediaGrid.Children.Add(RemoveMediaButton, 4, 0);
                SelectedImagesLayout.Children.Add(MediaGrid);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Leaves the page without saving.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Builds the post model from the form and the current settings, then validates it. If it
        /// is valid, the method saves it behind the loading popup, closes the page, and shows a
        /// toast when notifications were requested.
        /// </summary>
        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            EditNewsViewInputForMobile Model = new EditNewsViewInputForMobile();

            foreach (string Images in ImageString)
            {
                Model.AttachedFiles.Add(Images);
            }
            // Text equal to the editor's initial text counts as no body.
            if (NewsBody.Text != CustomStrings.NewsBody)
            {
                Model.Body = NewsBody.Text.ToString();
            }
            else
            {
                Model.Body = string.Empty;
            }

            Model.SendNotification = SendNotification.Checked;
            Model.CommentNotification = true;
            // First checked group value, or null when no group is checked.
            Model.MembershipProductId = selectedMember.FirstOrDefault();
            // Counts distinct member ids across all selected groups. Example: one group with
            // members a and b plus another with b and c gives 3. When no group is selected,
            // TotalMembers keeps its previous value.
            if (SelectedCommunityGroupsDetails.Count > 0)
            {
                List<string> TotalIDs = new List<string>();

                foreach (var m in SelectedCommunityGroupsDetails)
                {
                    if (m.SendMessageMembers != null)
                    {
                        foreach (PaymentRequestMember database in m.SendMessageMembers)
                        {
                            if (!TotalIDs.Contains(database.MemberId))
                                TotalIDs.Add(database.MemberId);
                        }
                    }
                }
                TotalMembers = TotalIDs.Count;

            }

            Model.Title = NewsTitle.Text;
            // Id is the part of the community id after its first '/'; with no '/', IndexOf gives
            // -1 and the whole id is used. Example: "communities/7" yields "7".
            Model.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
            Model.InnerId = "";
            Model.Username = Settings.UserName;
            Model.Slug = Settings.CurrentCommunitySlug;
            // The full, unsplit community id goes out as RavenId alongside the split Id.
            Model.RavenId = Settings.CurrentCommunityId;

            DateTime.Compare(OnDatePicker.OldDate,OnDatePicker.SelectedDate);

           
             errorMessage = "";
            errorMessage = EditCreateNewsUtility.ValidateNewsViewInput(Model);
            // Only the exact string "Success" counts as valid; any other value is the message to
            // show.
            if (errorMessage == "Success")
            {
                ShowPopup(ProgressLoadingView, true);
                bool Result = await SaveNewsItemV1(Model);
                ClosePopup();
                if (Result == true)
                {
                    // The page is closed through the application's main-page navigation before the
                    // toast appears.
                    await Application.Current.MainPage.Navigation.PopAsync();

                    if (Model.SendNotification == true)
                    {
                        string msg = null;

                        // More than one recipient shows the count, exactly one shows a shorter
                        // message, and zero recipients shows no toast.
                        if (TotalMembers > 1)
                        {
                            msg = $"Your message has been sent to {TotalMembers.ToString()} recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(msg, false);
                        }
                        else if (TotalMembers == 1)
                        {
                            msg = $"Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(msg, false);
                        }
                    }

                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }
            }
            else
            {
                await DisplayAlert("Warning", errorMessage, "Cancel");
            }


        }
        /// <summary>
        /// Posts the model and the files in SelectedMediaList as one multipart request and returns
        /// the Result flag parsed from the reply. Any exception, including a reply that does not
        /// parse, makes it return false.
        /// </summary>
        public async Task<bool> SaveNewsItemV1(EditNewsViewInputForMobile input)
        {
            try
            {
                NewsModels objnewsresult = new NewsModels();

                objnewsresult.NewsModel = input;

                // A new client is made for each save, with a 10-minute timeout and the base
                // address taken from ServiceHelper.
                var httpClient = new HttpClient();
                httpClient.Timeout = new TimeSpan(0, 10, 0);
                httpClient.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Multipart body built with a fixed boundary string.
                MultipartFormDataContent formData = new MultipartFormDataContent("---8d0f01e6b3b5dafaaadaad");
                foreach (MediaFile media in SelectedMediaList)
                {
                    // Files with a null stream are left out of the upload.
                    if (media != null && media.GetStream() != null)
                    {
                        Stream mediaStream = media.GetStream();


                        using (var memoryStream = new MemoryStream())
                        {
                            mediaStream.CopyTo(memoryStream);

                            // Each file is buffered fully in memory and sent as an octet-stream
                            // part named "file", with the file name taken from its local path.
                            var byteArrayContent = new ByteArrayContent(memoryStream.ToArray());
                            byteArrayContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                            byteArrayContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                            { Name = "file", FileName = Path.GetFileName(media.Path) };

                            formData.Add(byteArrayContent);
                        }
                    }
                }
                try
                {
                    // The model, wrapped in NewsModels, is sent as a JSON part named "Data" after
                    // all the file parts.
                    string jData = JsonConvert.SerializeObject(objnewsresult);
                    var stringContent = new StringContent(jData, Encoding.UTF8, "application/json");
                    formData.Add(stringContent, "Data");
                    // The path is relative to the base address set above.
                    var response = await httpClient.PostAsync("SaveNewsItem/CommentNewsV1", formData);
                    LoggerHelper.ServiceLog(response.RequestMessage.RequestUri.AbsoluteUri, jData);
                    // The reply body is read and parsed whatever the status code; if it
                    // deserializes to null, reading Result throws and the catch returns false.
                    string responseResult = response.Content.ReadAsStringAsync().Result;
                    LoggerHelper.Log(responseResult);
                    CommentResultData1 dynObj = Newtonsoft.Json.JsonConvert.DeserializeObject<CommentResultData1>(responseResult);
                    return dynObj.Result;
                  
                }
                catch (Exception ex)
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the community's groups and rebuilds MemberGridView with one checkbox per group,
        /// with the all-members group checked by default. Any failure, including one thrown by the
        /// fetch, ends in the generic error message.
        /// </summary>
        public async void loadManageNewsData()
        {
            try
            {
                NewsServices newsServices = new NewsServices();

                EditNewsInputModel details = new EditNewsInputModel();
                // Same id split as in SaveButton_Clicked: the part after the first '/'.
                details.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                details.InnerName = Settings.CurrentCommunityName;
                details.Username = Settings.UserName;
                details.RavenId = Settings.CurrentCommunityId;
                details.Slug = Settings.CurrentCommunitySlug;

                EditNewsView res = new EditNewsView();
                // The loading popup is closed once the fetch ends, whether or not it succeeded.
                // An exception then goes on to the error message.
                ShowPopup(ProgressLoadingView, true);
                try
                {
                    res = await newsServices.GetEditNewsOtherDetails(details);
                }
                finally
                {
                    ClosePopup();
                }
                // If no groups come back, the grid keeps whatever it already held.
                if (res.CommunityGroups.Count > 0)
                {
                    MemberGridView.Children.Clear();
                    int rowIndex = 0;
                    foreach (SelectListItem s in res.CommunityGroups)
                    {
                        // ClassId carries the group value; it is what selectedMember stores and
                        // what is matched against GroupName.
                        CheckBox box = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = s.Text, ClassId = s.Value };
                        box.CheckedChanged += (sender, e) =>
                        {
                            var selected = ((CheckBox)sender).ClassId;
                            // Checking a box records it and then unchecks every other box, so the
                            // groups act as a single choice.
                            if (e.Value)
                            {
                                selectedMember.Add(((CheckBox)sender).ClassId);
                                // Group details are matched case-insensitively on GroupName; a
                                // value with no matching details still goes into selectedMember.
                                var currentItem = res.CommunityGroupsDetails.FirstOrDefault(x => x.GroupName.ToLower() == ((CheckBox)sender).ClassId.ToLower());
                                if (currentItem != null)
                                    SelectedCommunityGroupsDetails.Add(currentItem);
                                // All is used only to visit every child; the predicate always
                                // returns true, so no child is skipped. Every child is a checkbox
                                // because the grid was cleared and then refilled only with
                                // checkboxes.
                                MemberGridView.Children.All(arg =>
                                {
                                    var chkbox = arg as CheckBox;
                                    if (chkbox.ClassId != selected)
                                        chkbox.Checked = false;
                                    return true;
                                });
                            }
                            else
                            {
                                // Unchecking, including the programmatic uncheck above, removes
                                // the value and its matching details.
                                selectedMember.Remove(((CheckBox)sender).ClassId);
                                var currentItem = SelectedCommunityGroupsDetails.FirstOrDefault(x => x.GroupName.ToLower() == ((CheckBox)sender).ClassId.ToLower());
                                if (currentItem != null)
                                    SelectedCommunityGroupsDetails.Remove(currentItem);
                            }
                        };
                        // The group whose value matches the all-members text, compared
                        // case-insensitively, starts checked. The handler is already attached, so
                        // any CheckedChanged this assignment raises updates the selection lists.
                        if (s.Value.ToLower() == CustomStrings.AllMembers_Group_Text.ToLower())
                            box.Checked = true;
                        else
                            box.Checked = false;

                        // Each box takes its own row, in the order the service returned the
                        // groups.
                        MemberGridView.Children.Add(box, 0, rowIndex);
                        rowIndex++;
                    }
                }

            }
            catch (Exception ex)
            {

                await MethodExtensions.ErrorMessage();
            }
        }
    }
}
