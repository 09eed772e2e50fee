/*
 * Handles the user actions on a league match result view: the Duckworth Lewis calculation,
 * attaching or removing a match card image, starting a fixture payment, help popups, a finished
 * download and choosing the match date. The Duckworth Lewis handler calls StoreDLData, then checks
 * the home and away suspension lists and the batting-first checkboxes, stopping at the first
 * failed check with a warning. Once every check passes, it sends the team that batted first as
 * team1 to the service and shows the returned target. The match card handlers only record their
 * outcome in shared state (SelectedMediaFile, ImageString, resizedImage, IsDeleteMatchCard); by
 * their toast messages, the actual upload or removal happens when the match is saved. The download
 * branch opens a progress popup that Downloader_OnFileDownloaded later closes, and
 * DatePicker_DateSelected keeps DefaultDate as the last accepted date.
 */
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Linq;
using RenraRix.Common;
using RenraRix.ViewModels.PopupLayoutModel;
using System.Text.RegularExpressions;
using RenraRix.Helpers;

using Newtonsoft.Json;
using RenraRix.Controls;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.IO;
namespace RenraRix
{
	public partial class AddTeamLeagueMatchResult : ContentView
	{
        #region "Events"
        /// <summary>
        /// Runs a fixed sequence of checks, and the first one that fails shows a single warning and
        /// returns, so at most one alert appears per click. The service is called only after every
        /// check has passed. Any exception thrown along the way, including a FormatException from
        /// Convert on a non-numeric field, ends in the generic ErrorMessage in the outer catch.
        /// </summary>
        private async void CalculateDLButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Called before any check, so every check below reads HomeTeamSuspensionScore and
                // AwayTeamSuspensionScore as they stand after this call.
                StoreDLData();

                // When either team has suspension entries, one batting-first box must be checked.
                // This check and the one below together require exactly one box to be checked.
                if (HomeTeamSuspensionScore.Count != 0 || AwayTeamSuspensionScore.Count != 0)
                {
                    if (!HomeTeamBatFirstCheckbox.Checked && !AwayTeamBatFirstCheckbox.Checked)
                    {
                        // The main page is cast to NavigationPage and its current page to
                        // CustomContentPage throughout this file. If either cast fails it throws
                        // InvalidCastException, which the surrounding catch handles.
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                        DisplayAlert("Warning", "You must set which team batted first", "OK");
                        return;
                    }
                }
                // Both boxes checked is rejected, because the service input below needs a single
                // first-batting team.
                if (HomeTeamSuspensionScore.Count != 0 || AwayTeamSuspensionScore.Count != 0)
                {
                    if (HomeTeamBatFirstCheckbox.Checked && AwayTeamBatFirstCheckbox.Checked)
                    {
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                        DisplayAlert("Warning", "Both teams have been set as batting first", "OK");
                        return;
                    }
                }

                // With both lists empty the first two checks were skipped, so this check is what
                // stops a click when no suspension data has been entered.
                if (HomeTeamSuspensionScore.Count == 0 && AwayTeamSuspensionScore.Count == 0)
                {
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                    DisplayAlert("Warning", "You must enter some suspension information to " +
                    "calculate Duckworth Lewis", "OK");
                    return;
                }
                // The first-innings total comes from the entry of the team marked as batting
                // first: Participant1Entry for the home team and Participant2Entry for the away
                // team.
                if (HomeTeamBatFirstCheckbox.Checked && string.IsNullOrEmpty(Participant1Entry.Text))
                {
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                     DisplayAlert("Warning", "You must enter the run total for the 1st innings", "OK");
                    return;
                }
                if (AwayTeamBatFirstCheckbox.Checked && string.IsNullOrEmpty(Participant2Entry.Text))
                {
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                     DisplayAlert("Warning", "You must enter the run total for the 1st innings", "OK");
                    return;
                }

                // Entry 0 is checked here on its own, because the loop below starts at index 1 so
                // that it can compare each entry with the one before it.
                if (HomeTeamSuspensionScore != null)
                {
                    if (HomeTeamSuspensionScore.Count != 0)
                    {
                        // OversLeft, Runs and WicketsLeft each produce the same message when
                        // empty, so the user is not told which field is missing.
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[0].OversLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[0].Runs))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[0].WicketsLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        // Only values above 9 are rejected. For example "10" warns and "9" passes.
                        // A non-numeric string makes Convert.ToInt32 throw, and that ends in the
                        // generic error rather than this warning.
                        if (HomeTeamSuspensionScore != null && HomeTeamSuspensionScore.Count != 0 &&
                       !string.IsNullOrEmpty(HomeTeamSuspensionScore[0].WicketsLeft) &&
                       Convert.ToInt32(HomeTeamSuspensionScore[0].WicketsLeft) > 9)
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                          DisplayAlert("Warning", "You must enter wickets left less than or " +
                             "equal 9", "OK");
                            return;
                        }
                    }
                }

                if (HomeTeamSuspensionScore != null && HomeTeamSuspensionScore.Count > 0)
                {
                    // Each later entry gets the same empty-field and wicket-limit checks as entry
                    // 0, and is then compared with entry i-1.
                    for (int i = 1; i < HomeTeamSuspensionScore.Count; i++)
                    {
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[i].OversLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[i].Runs))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(HomeTeamSuspensionScore[i].WicketsLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (HomeTeamSuspensionScore != null && HomeTeamSuspensionScore.Count != 0 &&
                     !string.IsNullOrEmpty(HomeTeamSuspensionScore[i].WicketsLeft) &&
                     Convert.ToInt32(HomeTeamSuspensionScore[i].WicketsLeft) > 9)
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                           DisplayAlert("Warning", "You must enter wickets left less than or " +
                              "equal 9", "OK");
                            return;
                        }
                        double oversleftvalue = Convert.ToDouble(HomeTeamSuspensionScore[i].OversLeft);
                        double previousoversleftvalue = Convert.ToDouble(HomeTeamSuspensionScore[i - 1].OversLeft);
                        if (oversleftvalue > previousoversleftvalue)
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You have a Start suspension entry with a " +
                             "greater number of overs than its preceding Stop entry.This must be" +
                             " equal or less", "OK");
                            return;
                        }
                        // Entries are paired as (0,1), (2,3) and so on. By the warning text, an
                        // even index is a Stop entry and the following odd index is its Start
                        // entry. Wickets must match only inside a pair: entry 1 is compared with
                        // entry 0, but entry 2 is not compared with entry 1 for wickets.
                        if (i % 2 != 0)
                        {
                            int currentwicketleftvalue = Convert.ToInt32(HomeTeamSuspensionScore[i].WicketsLeft);
                            int previouswicketleftvalue = Convert.ToInt32(HomeTeamSuspensionScore[i - 1].
                                WicketsLeft);

                            if (currentwicketleftvalue != previouswicketleftvalue)
                            {
                                await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).
                                    CurrentPage)).
                                DisplayAlert("Warning", "The number of wickets in a Start suspension entry" +
                                    " must equal the number of wickets in its preceding Stop " +
                                    "suspension entry", "OK");
                                return;
                            }
                        }
                    }
                }

                // The away list gets the same first-entry checks as the home list.
                if (AwayTeamSuspensionScore != null && AwayTeamSuspensionScore.Count != 0)
                {
                    if (string.IsNullOrEmpty(AwayTeamSuspensionScore[0].OversLeft))
                    {
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                        DisplayAlert("Warning", "You must enter suspension information to" +
                            " calculate Duckworth Lewis", "OK");
                        return;
                    }
                    if (string.IsNullOrEmpty(AwayTeamSuspensionScore[0].Runs))
                    {
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                        DisplayAlert("Warning", "You must enter suspension information to" +
                            " calculate Duckworth Lewis", "OK");
                        return;
                    }
                    if (string.IsNullOrEmpty(AwayTeamSuspensionScore[0].WicketsLeft))
                    {
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                        DisplayAlert("Warning", "You must enter suspension information to" +
                            " calculate Duckworth Lewis", "OK");
                        return;
                    }
                    if (AwayTeamSuspensionScore != null && AwayTeamSuspensionScore.Count != 0 &&
                   !string.IsNullOrEmpty(AwayTeamSuspensionScore[0].WicketsLeft) &&
                   Convert.ToInt32(AwayTeamSuspensionScore[0].WicketsLeft) > 9)
                    {
                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                       DisplayAlert("Warning", "You must enter wickets left less than or" +
                       " equal 9", "OK");
                        return;
                    }
                }

                // The away list follows the same loop rules as the home list: fields present, at
                // most 9 wickets, overs never increasing, and equal wickets within each Stop/Start
                // pair.
                if (AwayTeamSuspensionScore != null && AwayTeamSuspensionScore.Count > 0)
                {
                    for (int i = 1; i < AwayTeamSuspensionScore.Count; i++)
                    {
                        if (string.IsNullOrEmpty(AwayTeamSuspensionScore[i].OversLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(AwayTeamSuspensionScore[i].Runs))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (string.IsNullOrEmpty(AwayTeamSuspensionScore[i].WicketsLeft))
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                             DisplayAlert("Warning", "You must enter suspension information to " +
                                "calculate Duckworth Lewis", "OK");
                            return;
                        }
                        if (AwayTeamSuspensionScore != null && AwayTeamSuspensionScore.Count != 0 &&
                    !string.IsNullOrEmpty(AwayTeamSuspensionScore[i].WicketsLeft) &&
                    Convert.ToInt32(AwayTeamSuspensionScore[i].WicketsLeft) > 9)
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                           DisplayAlert("Warning", "You must enter wickets left less than or " +
                              "equal 9", "OK");
                            return;
                        }
                        double oversleftvalue = Convert.ToDouble(AwayTeamSuspensionScore[i].OversLeft);
                        double previousoversleftvalue = Convert.ToDouble(AwayTeamSuspensionScore[i - 1].
                            OversLeft);
                        if (oversleftvalue > previousoversleftvalue)
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).
                                CurrentPage)).
                             DisplayAlert("Warning", "You have a Start suspension entry with a " +
                             "greater number of overs than its preceding Stop entry.This must be" +
                             " equal or less", "OK");
                            return;
                        }
                        if (i % 2 != 0)
                        {
                            int currentwicketleftvalue = Convert.ToInt32(AwayTeamSuspensionScore[i].
                                WicketsLeft);
                            int previouswicketleftvalue = Convert.ToInt32(AwayTeamSuspensionScore[i - 1].
                                WicketsLeft);

                            if (currentwicketleftvalue != previouswicketleftvalue)
                            {
                                await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).
                                    CurrentPage)).
                                DisplayAlert("Warning", "The number of wickets in a Start suspension entry" +
                                    " must equal the number of wickets in its preceding Stop " +
                                    "suspension entry", "OK");
                                return;
                            }
                        }
                    }
                }

                // By this point at least one list has entries, so exactly one checkbox is checked.
                // The else branch is therefore the away-team-batted-first case.
                PlayerLeagueServices serviceProvider = new PlayerLeagueServices();
                DLCalculationInput inputData = new DLCalculationInput();
                if (HomeTeamBatFirstCheckbox.Checked)
                {
                    // Each list is serialized as a JSON array string. team1 is always the
                    // first-batting team and team2 the other team, whichever is home.
                    inputData.team1Data = JsonConvert.SerializeObject(HomeTeamSuspensionScore);
                    inputData.team2Data = JsonConvert.SerializeObject(AwayTeamSuspensionScore);
                    inputData.team1Score = Participant1Entry.Text;

                }
                else
                {
                    inputData.team1Data = JsonConvert.SerializeObject(AwayTeamSuspensionScore);
                    inputData.team2Data = JsonConvert.SerializeObject(HomeTeamSuspensionScore);
                    inputData.team1Score = Participant2Entry.Text;
                }
                ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                    ShowPopup(ProgressLoadingView);
               // The loading popup is shown before the await and closed right after it returns.
               string result = await serviceProvider.DLCalculation(inputData);
                ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).ClosePopup();
                // The service signals failure with the text "error", compared case-insensitively.
                // Any other text is taken as the target score and shown as it is.
                if (!result.ToLower().Equals("error"))
                {
                    DLTargetScoreValueLabel.Text = result;
                    // The toast comes from the platform implementation of IToastNotification
                    // resolved through DependencyService.
                    DependencyService.Get<IToastNotification>().ShowMessage("Target score updated", true);
                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage();
            }
        }
        /// <summary>
        /// Asks for the camera and storage permissions, then reads both statuses. If either one is
        /// granted, the user chooses a source. Each branch then checks the permission it needs, so
        /// a user with only storage access can still pick "From Camera" and get the camera
        /// permission warning.
        /// </summary>
        private async Task ImageUploadClicked()
        {
            try
            {
                await MethodExtensions.AskStorageAndCamera();
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                {
                    string action = "";
                    try
                    {
                       // The action sheet returns the text of the button pressed. Cancel, or a
                       // swallowed exception that leaves action empty, matches neither branch
                       // below, so nothing happens.
                       action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                    }
                    catch (Exception ex)
                    {
                        // Intentionally eat exception for cases it fails to get message
                    }
                    // These comparisons must match the button texts passed to DisplayActionSheet
                    // exactly.
                    if (action == "From Camera")
                    {
                        if (status == PermissionStatus.Granted)
                        {
                            try
                            {
                                // BeginInvokeOnMainThread queues the lambda and returns at once.
                                // ImageUploadClicked therefore completes before the photo is
                                // taken, and this try only covers the queuing, not exceptions
                                // raised inside the lambda.
                                Device.BeginInvokeOnMainThread(async () =>
                                {

                                    if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                                    {
                                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                                        DisplayAlert("Warning","Camera Not Available", "Ok");
                                        return;
                                    }
                                    // The photo is compressed at quality 70 and not saved to the
                                    // album or with metadata. A null result means no photo came
                                    // back, and the lambda ends without a message.
                                    var result = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                                    {
                                        Directory = "Sample",
                                        Name = "test.jpg",
                                        CompressionQuality = 70,
                                        SaveToAlbum = false,
                                        SaveMetaData = false
                                    });

                                    if (result == null)
                                    {
                                        return;
                                    }
                                    // AddImage returns false both when the resizer gives null and
                                    // when any exception occurs, and either case shows the size
                                    // message.
                                    var fileAdded = AddImage(result);
                                    if (!fileAdded)
                                    {
                                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                                        DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                    }
                                    else
                                    {
                                        // Only a successful resize stores the file. The camera
                                        // path also keeps its Base64 text in ImageString for the
                                        // later save.
                                        SelectedMediaFile = result;
                                        ImageString = MediaUtility.ConvertMediaToBase64String(SelectedMediaFile);
                                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be uploaded when you save the match", true);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                return;
                            }
                        }
                        else
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                            DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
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
                                    // The gallery path mirrors the camera path, using
                                    // PickPhotoAsync without rotation or metadata.
                                    var media = Plugin.Media.CrossMedia.Current;
                                    if (!media.IsPickPhotoSupported)
                                    {
                                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                                        DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                    var result = await media.PickPhotoAsync(new PickMediaOptions
                                    {
                                        SaveMetaData = false,
                                        RotateImage = false
                                    });
                                    if (result == null)
                                    {
                                        return;
                                    }
                                    var fileAdded = AddImage(result);
                                    if (!fileAdded)
                                    {
                                        await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                                        DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                    }
                                    else
                                    {
                                        // The gallery path stores SelectedMediaFile only, leaving
                                        // ImageString as it was.
                                        SelectedMediaFile = result;
                                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be uploaded when you save the match", true);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                return;
                            }
                        }
                        else
                        {
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).
                                CurrentPage)).
                             DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");

                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // Reached when neither permission is granted. A camera status of Unknown shows
                    // no message.
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                    DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Copies the whole picked stream into memory, passes the bytes to the platform
        /// IImageResizer with 400 and 400, and keeps the output in the resizedImage field. It
        /// returns true only when that output is non-null, and returns false on any exception.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            try
            {
                var stream = result.GetStream();
                byte[] imageData;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    imageData = memoryStream.ToArray();
                }
                IImageResizer imageResizer = DependencyService.Get<IImageResizer>();
                resizedImage = imageResizer.ResizeImage(imageData, 400, 400);
                if (resizedImage == null)
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// The button's current text selects the mode, compared in lower case: "upload match card"
        /// starts image selection, and "view match card" opens the display page. Any other text
        /// offers an action sheet built from the attachment state.
        /// </summary>
        private async void UploadMatchCardButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (uploadMatchCardButton.Text.ToLower().Equals("upload match card"))
                {
                    await ImageUploadClicked();
                    return;
                }
                else if (uploadMatchCardButton.Text.ToLower().Equals("view match card"))
                {
                    // Reads Model.Match.MatchCardAttachment.Url directly. A null attachment
                    // throws, and the outer catch returns silently.
                    await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                    return;
                }
                string result;
                // The download option is offered only when the attachment has a non-empty URL.
                // View, upload and delete are always offered.
                if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
                {
                    result = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card", "Download Match Card");
                }
                else
                {
                    result = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card");
                }
                // The null-conditional leaves url null when there is no attachment. Only the
                // download branch uses it, and that branch is offered only when the URL is set.
                string url = Model.Match.MatchCardAttachment?.Url;
                if (result == "View Match Card")
                {
                    try
                    {
                        // A null attachment here throws, and the exception is passed to
                        // CommanException instead of ending silently.
                        await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                        return;
                    }
                    catch (Exception ex)
                    {
                        ex.CommanException();
                        return;
                    }
                }
                else if (result == "Upload Again")
                {
                    await ImageUploadClicked();
                    return;
                }
                else if (result == "Delete Match Card")
                {
                    // Only YES changes state: it sets IsDeleteMatchCard and hides the button, and
                    // the toast tells the user the removal happens when the match is saved. NO
                    // returns with nothing changed.
                    if (await((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).
                               DisplayAlert("Alert", "Are you sure you want to remove this match card?", "YES", "NO"))
                    {
                        IsDeleteMatchCard = true;
                        uploadMatchCardButton.IsVisible = false;
                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be removed when you save the match", true);
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (result == "Download Match Card")
                {
                    // The progress popup opened here is closed in Downloader_OnFileDownloaded.
                    // DownloadFile is not awaited, so this handler returns while the download
                    // runs.
                    await MethodExtensions.AskStorageAndCamera();
                    ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).ShowPopup(ProgressLoadingView);
                    downloader.DownloadFile(url, "Synorex");
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }
        /// <summary>
        /// Acts only when the selected value equals the first member of the home or away team. It
        /// opens the payment page unless both home and away payments exist and are marked received.
        /// Because &amp;&amp; binds tighter than ||, the condition is true when FixturePayment is
        /// null, or when either side's payment is missing or not received. For example, home
        /// received and away missing opens the page.
        /// </summary>
        private void TeamPaymentPicker_ItemSelected(object sender, ListData e)
        {

            try
            {
                if ((e.Value == Model.Match.Home.Members[0]) || e.Value == Model.Match.Away.Members[0])
                {
                    if (Model.Match.FixturePayment == null || Model.Match.FixturePayment.HomePayment == null ||
                    (Model.Match.FixturePayment.HomePayment != null &&
                    Model.Match.FixturePayment.HomePayment.IsPaymentReceived == false) ||
                    (Model.Match.FixturePayment != null && Model.Match.FixturePayment.AwayPayment == null ||
                    (Model.Match.FixturePayment.AwayPayment != null &&
                    Model.Match.FixturePayment.AwayPayment.IsPaymentReceived == false)))
                    {
                        try
                        {
                            // A null Amount becomes 0. CurrentMatchDateForMobile is formatted with
                            // the invariant culture as dd/MM/yyyy, padding day and month to two
                            // digits, and falls back to "01/01/0001" when PlayedOn is null.
                            ProcessPayGateInputForFixtures paymentInput = new ProcessPayGateInputForFixtures()
                            {
                                MerchantId = Model.MatchPayments.PaymentRecipientId,
                                MerchantPaymentTag = Model.MatchPayments.PaymentTag,
                                Amount = Model.MatchPayments.Amount != null ? Model.MatchPayments.Amount.Value : 0,
                                StripePublishableKey = Model.StripePublishableKey,
                                FixtureId = Model.Match.Id,
                                MemberBalanceForMerchant = Model.MemberBalanceForMerchant,
                                PaymentRecipientId = Model.MatchPayments.PaymentRecipientId,
                                EnablePayGateFixture = Model.MatchPayments != null ? Model.MatchPayments.EnablePayGateForFixtures : false,
                                CurrentMatchDate = "/Date(1532585143)/",
                                CurrentMatchDateForMobile = Model.Match.PlayedOn != null ? Model.Match.PlayedOn.Value.
                                    ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : "01/01/0001",
                                MatchParticipantId = e.Value,
                                FixtureActivityType = Model.ActivityType,
                                Id = Settings.CurrentCommunityIdWithoutCollection,
                                InnerId = Model.ActivityId,
                                InnerName = Model.ActivityName,
                                MemberId = Settings.CurrentCommunityCurrentMemberId,
                                Username = Settings.UserName,
                            };
                            // The display model reuses the merchant, amount, balance and event
                            // name from paymentInput. GetValueOrDefault turns a null PlayedOn into
                            // DateTime.MinValue. The page push that follows is not awaited, so the
                            // finally block runs right after it.
                            MakePaymentModel model = new MakePaymentModel()
                            {
                                RoutInfo = "FixturePayment",
                                MerchantId = paymentInput.MerchantId,
                                ChargeAmount = paymentInput.Amount,
                                CurrentBalance = paymentInput.MemberBalanceForMerchant,
                                EventName = paymentInput.InnerName,
                                EventDate = Model.Match.PlayedOn.GetValueOrDefault()
                            };
                            ((NavigationPage)Application.Current.MainPage).Navigation.
                            PushAsync(new MakePayment(model, null, null, false, null, false, null,
                                    false, null, paymentInput, isFromTeamHub));
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Runs on every path, including non-matching picks and exceptions, so the picker
                // is left with no selection after each pick.
                teamPaymentPicker.ClearSelection();
            }
        }
        /// <summary>
        /// The help text is stored in the ClassId of the tapped StackLayout. An empty value shows
        /// nothing. A sender that is not a StackLayout gives null from the as-cast, and the ClassId
        /// access then throws into the catch.
        /// </summary>
        private void TgrHelpText_Tapped(object sender, EventArgs e)
        {
            try
            {
                string helpText = string.Empty;
                helpText = (sender as StackLayout).ClassId;
                if (helpText.IsNullOrEmpty())
                {
                    return;
                }
                // The text is set on the shared popupview before it is shown, so each tap replaces
                // the previous help text.
                popupview.HelpLabel.Text = helpText;
                ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).ShowPopup(popupview, 0, 0, true);
            }
            catch (Exception ex)
            {
                // Intentionally eaten for showing help text only
            }
        }
        #endregion "Events"

        /// <summary>
        /// Closes the progress popup opened by the download branch, then reports the result from
        /// e.FileSaved. Exceptions are passed to CommanException.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).ClosePopup();
                if (e.FileSaved)
                {
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).DisplayAlert("", "Downloaded successfully", "Ok");
                }
                else
                {
                    await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).DisplayAlert("", "Download Failed", "Cancel");
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// When fixtures are locked after the play-by date, a date later than EndDate is rolled
        /// back to the previous DefaultDate and the league or tournament message is shown.
        /// DefaultDate moves to the picked date only when it is accepted.
        /// </summary>
        private async void DatePicker_DateSelected(object sender, DateTime e)
        {
            try
            {
                // The limit applies only when fixture locking is on and EndDate has a value.
                // Otherwise any picked date is accepted.
                if (Model.LockFixturesAfterPlayByDate)
                {
                    if (Model.EndDate != null)
                    {
                        // Only the date parts are compared, so the time of EndDate is ignored. A
                        // date on the EndDate day is accepted, and the next day is rejected.
                        if (e.Date > Model.EndDate.Value.Date)
                        {
                            // The picker is reset to the last accepted date before the alert
                            // appears. The league message is used when Model.League is set, and
                            // the tournament message otherwise.
                            DatePicker.SetDate(DefaultDate);
                            string message = Model.League != null ? Model.LeagueMessage : Model.TournamentMessage;
                            await ((CustomContentPage)(((NavigationPage)Application.Current.MainPage).CurrentPage)).DisplayAlert("Warning", message, "OK");
                            return;
                        }
                    }
                }
                DefaultDate = e.Date;
            }
            catch (Exception ex)
            {
                // Intentionally eaten for keeping the current selected date stored
            }
        }
    }
}
