/*
 * Holds the score card's state and its event handlers, and decides who may edit the score, date
 * and time. Picker handlers save a new home participant and pass the reloaded result up through
 * ReloadResult. They also load venue notes, lock the score entries for walkovers and open fixture
 * payments. The match card button picks, shows, marks for deletion or downloads the card photo.
 * SelectedMediaFile and IsDeleteMatchCard are only set here and wait for the match save. Any
 * download must be started after the loading popup is shown, since its completion handler closes
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.League;
using RenraRix.ViewModels.Pickers;
using Xamarin.Essentials;
using Xamarin.Forms;
using ListData = RenraRix.ViewModels.Pickers.ListData;

namespace RenraRix
{
    public partial class ScoreCard : ContentView
    {
        /// <summary>
        /// Static, because the field initializers of the team titles read them before the
        /// constructor sets them.
        /// </summary>
        static string homeTeam;
        static string awayTeam;

        /// <summary>
        /// Static like the same texts of the other result views, so they are shared by every
        /// instance.
        /// </summary>
        private static string HomeWinText { get; set; }
        private static string AwayWinText { get; set; }
        private static string HomeWalkOverText { get; set; }
        private static string AwayWalkOverText { get; set; }
        /// <summary>
        /// InvoluntaryWalkoverText counts as a walkover when entries are locked, but it colours
        /// neither team title.
        /// </summary>
        private static string InvoluntaryWalkoverText { get; set; }

        /// <summary>
        /// Raised only after saving a new home participant, and only with a non-null result.
        /// </summary>
        public event EventHandler<MatchResultView> ReloadResult;

        /// <summary>
        /// Passed on to the payment page when a fixture payment is opened.
        /// </summary>
        bool isFromTeamHub;
        /// <summary>
        /// Entries are re-enabled for a non-walkover result only when this is true.
        /// </summary>
        bool IsAuthorise;
        bool IsAdmin;
        bool IsFixedPairings;
        bool IsOrganizer;
        bool HomeParticipantIsHomeTeam;
        List<int> OneZeroHomeAwayTeamIndex;
        List<int> TwoZeroHomeTeamTeamIndex;
        TeamCategory TeamCategory1;
        TeamCategory TeamCategory2;

        ContentView PageScrollView;
        StackLayout MainSection;
        StackLayout RubberSection;
        StackLayout ResultSection;
        StackLayout HomeTeamListEntry;
        StackLayout AwayTeamListEntry;

        /// <summary>
        /// These eight entries, with the score component entries, are the ones
        /// WinnerTypePicker_IteamChanged clears and locks.
        /// </summary>
        MyEntry HomeTeamRubberEntry;
        MyEntry AwayTeamRubberEntry;
        MyEntry HomeTeamSetsEntry;
        MyEntry AwayTeamSetsEntry;
        MyEntry HomeTeamGamesEntry;
        MyEntry AwayTeamGamesEntry;
        MyEntry ManualScore1Entry;
        MyEntry ManualScore2Entry;
        MyLabel RubberResult;
        MyLabel SetsResult;
        MyLabel GamesResult;
        MyEditor Notes_Entry;

        /// <summary>
        /// Set only after AddImage accepts the photo; it is held until the match is saved.
        /// </summary>
        public MediaFile SelectedMediaFile { get; set; }
        public bool IsHomeAwayValueChange { get; set; }
        /// <summary>
        /// Set only after the user confirms deletion; the button is hidden at the same time.
        /// </summary>
        public bool IsDeleteMatchCard { get; set; }
        public DateTime DefaultDate { get; set; }

        /// <summary>
        /// Lays the saved rubbers, totals and result into the sections the constructor built. Then,
        /// like the other result views, one toast: a passed entry date first, else an unmet payment
        /// rule.
        /// </summary>
        public void OnAppearing()
        {
            CreateRubber(true);
            CalculateResult(true);

            // The else-if chain shows at most one toast, and each branch also needs its message to
            // be non-empty. Both payment branches show the same PaymentMessage; the
            // either-participant case is only checked when the each-participant rule holds.
            if (Model.IsEntryDatePassed && Model.DatePassedMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.DatePassedMessage, false);
            }
            else if (!Model.IsPaymentRuleSatisfiedForEachParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);
            }
            else if (!Model.IsPaymentRuleSatisfiedForEitherParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);
            }
        }

        public bool CanEditScore()
        {
            // Either a missing edit right or a read-only card is enough to refuse.
            if (!Model.CurrentUserCanEditResult || Model.ReadOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A user who may edit results but not dates can still set a date while none is recorded.
        /// </summary>
        public bool CanEditDate()
        {
            bool edit = Model.CurrentUserCanEditResult;
            // For example, with result editing allowed but date editing not: a recorded PlayedOn
            // gives false and a null one gives true. Without result editing the answer is false
            // whatever the date right.
            if (Model.CurrentUserCanEditDate == false && Model.CurrentUserCanEditResult == true)
            {
                if (Model.Match.PlayedOn != null)
                    edit = false;
            }
            return edit;
        }

        public bool CanEditTime()
        {
            bool edit = Model.CurrentUserCanEditResult;
            // The same rule as CanEditDate, applied to the time.
            if (Model.CurrentUserCanEditDate == false && Model.CurrentUserCanEditResult == true)
            {
                if (Model.Match.PlayedOn != null)
                    edit = false;
            }
            return edit;
        }

        async void LicenceCardTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pushed without animation; only the match id and the community id are passed.
            await Application.Current.MainPage.Navigation.PushAsync(new LicenceCardDisplayPage(null, null, Model.Match.Id, Settings.CurrentCommunityIdWithoutCollection, null), false);
        }

        /// <summary>
        /// Changing the home participant saves it at once; the reloaded result goes to ReloadResult
        /// so the host rebuilds the card. A null result leaves the card as it is.
        /// </summary>
        async void drpSelectHomeTeam_IteamChanged(object sender, ListData e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                // The value sent is the home team picker's newly selected participant, saved
                // through the LeagueViewModel the view is bound to.
                var result = await ((LeagueViewModel)BindingContext).SaveHomeParticipantAndReloadResult(Model, drpSelectHomeTeam.SelectedItem.Value);

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // The popup is already closed here, so a null result just ends the handler with
                // the card unchanged.
                if (result == null)
                {
                    return;
                }
                ReloadResult?.Invoke(this, result);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Shows the notes of the chosen venue. The constructor also calls it, with null sender and
        /// arguments, before the page is pushed, so the popup is closed on the page it was shown
        /// on.
        /// </summary>
        async void drpSelectHomeVenue_IteamChanged(object sender, ListData e)
        {
            try
            {
                // Id is the part of the community id after its first "/": for example
                // "communities/42" gives "42". With no "/", IndexOf gives -1, so the whole id is
                // used.
                var input = new VenueNotesInput
                {
                    Username = Settings.UserName,
                    RavenId = Settings.CurrentCommunityId,
                    Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                    Slug = Settings.CurrentCommunitySlug,
                    ParticipantId = drpSelectHomeTeam.SelectedItem.Value,
                    MatchId = Model.Match.Id,
                    VenueId = drpSelectHomeVenue.SelectedItem.Value,
                    InnerId = Model.ActivityId,
                    ActivityTypeName = Model.ActivityType
                };

                var page = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                page.ShowPopup(ProgressLoadingView, true);
                var response = await new PlayerLeagueServices().GetVenueNote(input);
                page.ClosePopup();

                // The reply is shown as it comes back; any exception is swallowed, so a failed
                // call leaves the old note in place.
                txtvenueNote.Text = response;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marks the chosen winner's title. Walkovers carry no played score, so the totals, points
        /// and score components are cleared and locked, as the constructor locks them for a saved
        /// walkover; any other result unlocks them for users who may edit the score.
        /// </summary>
        void WinnerTypePicker_IteamChanged(object sender, ListData e)
        {
            try
            {
                var value = WinnerTypePicker.SelectedItem?.Value;
                // Both titles are reset first so that only the current winner stays highlighted.
                HomeTitle.TextColor = CustomColors.CustomLabelColor;
                AwayTitle.TextColor = CustomColors.CustomLabelColor;
                if (value == HomeWinText || value == HomeWalkOverText)
                {
                    HomeTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (value == AwayWinText || value == AwayWalkOverText)
                {
                    AwayTitle.TextColor = CustomColors.CustomLightRedHex;
                }

                // The three walkover kinds lock the score; wins and any other value leave it
                // editable for authorised users.
                bool isWalkOver = value == HomeWalkOverText || value == AwayWalkOverText || value == InvoluntaryWalkoverText;
                var entries = new List<Entry> { HomeTeamRubberEntry, AwayTeamRubberEntry, HomeTeamSetsEntry, AwayTeamSetsEntry, HomeTeamGamesEntry, AwayTeamGamesEntry, ManualScore1Entry, ManualScore2Entry };
                // Score components are ContentViews in the grid; only those whose Content is an
                // Entry are added.
                entries.AddRange(ScoreComponentsGridLayout.Children.OfType<ContentView>().Select(c => c.Content).OfType<Entry>());
                foreach (var entry in entries)
                {
                    if (isWalkOver)
                    {
                        // Text is cleared only for a walkover; switching to another result keeps
                        // what was typed.
                        entry.Text = "";
                    }
                    // For example, IsAuthorise true with a home win enables the entries, and the
                    // same user with a home walkover gets them disabled.
                    entry.IsEnabled = IsAuthorise && !isWalkOver;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Opens the fixture payment for the side whose first member was picked, unless both sides
        /// have paid. The selection is cleared in every case so the same side can be picked again.
        /// </summary>
        private void TeamPaymentPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                // Only the first member of either side counts as picking that side; any other
                // value opens nothing.
                if (e.Value == Model.Match.Home.Members[0] || e.Value == Model.Match.Away.Members[0])
                {
                    // Payment is skipped only when FixturePayment exists and both its home and
                    // away payments are received; any missing part counts as unpaid.
                    if (!(Model.Match.FixturePayment != null && Model.Match.FixturePayment.HomePayment != null && Model.Match.FixturePayment.HomePayment.IsPaymentReceived && Model.Match.FixturePayment.AwayPayment != null && Model.Match.FixturePayment.AwayPayment.IsPaymentReceived))
                    {
                        // A missing amount becomes 0, and a match with no PlayedOn sends
                        // "01/01/0001" as its mobile date string, in the dd/MM/yyyy form used for
                        // real dates.
                        var paymentInput = new ProcessPayGateInputForFixtures()
                        {
                            MerchantId = Model.MatchPayments.PaymentRecipientId,
                            MerchantPaymentTag = Model.MatchPayments.PaymentTag,
                            Amount = Model.MatchPayments.Amount.GetValueOrDefault(),
                            StripePublishableKey = Model.StripePublishableKey,
                            FixtureId = Model.Match.Id,
                            MemberBalanceForMerchant = Model.MemberBalanceForMerchant,
                            PaymentRecipientId = Model.MatchPayments.PaymentRecipientId,
                            EnablePayGateFixture = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures,
                            CurrentMatchDate = "/Date(1532585143)/",
                            CurrentMatchDateForMobile = Model.Match.PlayedOn.IsNotNull() ? Model.Match.PlayedOn.Value.ToString("dd/MM/yyyy") : "01/01/0001",
                            MatchParticipantId = e.Value,
                            Id = Settings.CurrentCommunityIdWithoutCollection,
                            InnerId = Model.ActivityId,
                            InnerName = Model.ActivityName,
                            FixtureActivityType = Model.ActivityType,
                            MemberId = Settings.CurrentCommunityCurrentMemberId,
                            Username = Settings.UserName
                        };

                        // Carries the same merchant, amount and balance to the payment page;
                        // EventDate is DateTime's default when no date is played.
                        var model = new MakePaymentModel()
                        {
                            RoutInfo = "FixturePayment",
                            MerchantId = paymentInput.MerchantId,
                            ChargeAmount = paymentInput.Amount,
                            CurrentBalance = paymentInput.MemberBalanceForMerchant,
                            EventName = paymentInput.InnerName,
                            EventDate = Model.Match.PlayedOn.GetValueOrDefault()
                        };

                        // Not awaited, since the handler is synchronous, so the finally block
                        // clears the picker as soon as the push starts.
                        Application.Current.MainPage.Navigation.PushAsync(new MakePayment(model, null, null, false, null, false, null, false, null, paymentInput, isFromTeamHub));
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, including exceptions and paid fixtures, so the next pick of
                // the same side raises the event again.
                teamPaymentPicker.ClearSelection(null);
            }
        }

        /// <summary>
        /// The button caption sets the mode: "Upload match card" picks a photo, "View match card"
        /// opens it, "Actions" offers view, upload again, delete and download.
        /// </summary>
        private async void UploadMatchCardButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The caption is lower-cased before comparing, so its casing does not change the
                // mode.
                if (uploadMatchCardButton.Text.ToLower().Equals("upload match card"))
                {
                    await ImageUploadClicked();
                    return;
                }
                else if (uploadMatchCardButton.Text.ToLower().Equals("view match card"))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                    return;
                }

                string action = "";
                // Download is offered only when the attachment exists with a non-empty Url;
                // otherwise the sheet has three choices.
                if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
                {
                    action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card", "Download Match Card");
                }
                else
                {
                    action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card");
                }

                // Cancel, or dismissing the sheet, matches no branch, so nothing happens.
                if (action == "View Match Card")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                }
                else if (action == "Upload Again")
                {
                    await ImageUploadClicked();
                }
                else if (action == "Delete Match Card")
                {
                    var isConfirmed = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Alert", "Are you sure you want to remove this match card?", "YES", "NO");
                    if (isConfirmed)
                    {
                        // The card is removed on the next save, which sends IsDeleteMatchCard.
                        IsDeleteMatchCard = true;
                        // Hiding the button stops further actions on a card that is already marked
                        // for removal.
                        uploadMatchCardButton.IsVisible = false;
                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be removed when you save the match", true);
                    }
                }
                else if (action == "Download Match Card")
                {
                    // Permissions are asked for before the popup and the download start.
                    await MethodExtensions.AskStorageAndCamera();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                    // Downloader_OnFileDownloaded closes the popup.
                    downloader.DownloadFile(Model.Match.MatchCardAttachment.Url, "Synorex");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Takes or picks the match card photo; it is only held here and goes up with the save.
        /// </summary>
        private async Task ImageUploadClicked()
        {
            try
            {
                // The request comes first; the checks that follow read what the user actually
                // granted.
                await MethodExtensions.AskStorageAndCamera();

                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                var page = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                // Either permission is enough to offer the sheet; the choice is then checked
                // against its own permission.
                if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                {
                    string action = "";
                    // A failing action sheet leaves action empty, which matches no branch below.
                    try
                    {
                        action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                    }
                    catch (Exception)
                    {
                    }

                    if (action == "From Camera" && status != PermissionStatus.Granted)
                    {
                        await page.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                    }
                    else if (action == "From Gallery" && statusStorage != PermissionStatus.Granted)
                    {
                        await page.DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                    }
                    else if (action == "From Camera" || action == "From Gallery")
                    {
                        // Camera needs both a camera and take-photo support; gallery needs pick
                        // support. Both failures show the same message.
                        if (action == "From Camera" ? (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) : !CrossMedia.Current.IsPickPhotoSupported)
                        {
                            await page.DisplayAlert("Warning", "Camera Not Available", "Ok");
                            return;
                        }

                        // Camera shots are saved at quality 70 and not into the album; picked
                        // photos are not rotated.
                        var file = action == "From Camera"
                            ? await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "Sample", Name = "test.jpg", CompressionQuality = 70, SaveToAlbum = false, SaveMetaData = false })
                            : await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { SaveMetaData = false, RotateImage = false });
                        // A cancelled capture or pick gives null and leaves any earlier photo in
                        // place.
                        if (file == null)
                        {
                            return;
                        }

                        // Any rejection by AddImage is reported as a file that is too large.
                        if (!AddImage(file))
                        {
                            await page.DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                        }
                        else
                        {
                            SelectedMediaFile = file;
                            DependencyService.Get<IToastNotification>().ShowMessage("Match card will be uploaded when you save the match", true);
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await page.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// False when the photo cannot be read or resized to 400 by 400; the caller reports that as
        /// a file too large.
        /// </summary>
        private bool AddImage(MediaFile file)
        {
            try
            {
                byte[] bytes;
                // The whole photo is copied into memory, and both streams are closed before the
                // resize.
                using (var stream = file.GetStream())
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    bytes = memoryStream.ToArray();
                }
                // Only whether resizing gives a result matters here; the caller keeps the original
                // file.
                return DependencyService.Get<IImageResizer>().ResizeImage(bytes, 400, 400) != null;
            }
            catch (Exception)
            {
                // A read or resize error also counts as rejection.
                return false;
            }
        }

        /// <summary>
        /// Ends the download started from the Actions sheet, closing the popup that was shown
        /// before DownloadFile.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // FileSaved alone picks which message is shown.
                if (e.FileSaved)
                {
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("", "Downloaded successfully", "Ok");
                }
                else
                {
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("", "Download Failed", "Cancel");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
