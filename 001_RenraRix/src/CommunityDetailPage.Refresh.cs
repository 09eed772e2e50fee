/*
 * Refreshes the community detail page from the server and rebuilds its content. If no cached
 * coordinates exist, it first asks for location permission and reads the device position, and may
 * send the user to the device's location settings instead. It then builds a request with the user,
 * the community id and any known coordinates, and stores the response in the member `responce`.
 * The response is copied into the static `Settings` and `MethodExtensions` values that other
 * screens read. Finally the page either opens a booking web view or rebuilds the join tile, ads,
 * features, pinned and categorised communities and theme. The `isFromEnableLocation` flag links a
 * trip to the settings screen with the next refresh on app resume.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Finder;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Activities.Membership;
using RenraRix.Views.ActivityFinder;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        /// <summary>
        /// Callers cannot await this async void method, so exceptions in the body must be caught by
        /// the outer catch. A non-empty `JoinCommunityId` replaces the page's own `communityId` in
        /// the request.
        /// </summary>
        public async void RefreshCommunityDetail(bool isFromAppResume = false, string JoinCommunityId = "")
        {
            // A refresh on app resume is ignored unless the previous run sent the user to location
            // settings, so returning from settings retries the lookup. This return runs before the
            // try block, so the finally block does not run for it.
            if (isFromAppResume && !isFromEnableLocation)
                return;
            
            try
            {
                // The popup is shown before any await, and every later exit closes it: the
                // settings-redirect returns close it first, and so do the normal path and the
                // outer catch.
                ShowPopup(progressLoadingView, true);

                // The device lookup runs only when both cached values report null. If only one of
                // them is null, the lookup is skipped.
                if (MethodExtensions.Lat.IsNull() && MethodExtensions.Lng.IsNull())
                {
                    // The flag is cleared here so a later resume refresh is ignored, unless this
                    // run sets it again before opening settings.
                    isFromEnableLocation = false;
                    if (await MethodExtensions.AskLocationPermission())
                    {
                        try
                        {
                            GeolocationRequest request = new GeolocationRequest();
                            // On Android the request uses best accuracy with the default timeout.
                            // On other platforms the request also sets a 3-second timeout.
                            if (Device.RuntimePlatform == "Android")
                            {
                                request = new GeolocationRequest(GeolocationAccuracy.Best);
                            }
                            else
                            {
                                request = new GeolocationRequest(GeolocationAccuracy.Best, new TimeSpan(0, 0, 3));
                            }

                            var locationResponse = await Geolocation.GetLocationAsync(request);
                            // A null location leaves `UserCurrentLocation` unchanged, so the
                            // request below falls back to the cached coordinates.
                            if (locationResponse.IsNotNull())
                            {
                                Position position = new Position(locationResponse.Latitude, locationResponse.Longitude);
                                this.UserCurrentLocation = position;
                            }
                        }
                        catch (FeatureNotSupportedException ex)
                        {
                        }
                        catch (FeatureNotEnabledException ex)
                        {
                            // The popup is closed before the alert because every branch of this
                            // handler returns without fetching details.
                            ClosePopup();

                            if (Device.RuntimePlatform == "Android")
                            {
                                var result = await Application.Current.MainPage.DisplayAlert(title: null, "To continue, turn on device location, which uses Google's location service", "Ok", "Cancel");

                                // Cancelling leaves the page as it was and makes no server call.
                                if (!result)
                                {
                                    return;
                                }

                                // Setting the flag before opening settings lets the next
                                // `RefreshCommunityDetail(isFromAppResume: true)` pass the guard
                                // at the top and try again.
                                isFromEnableLocation = true;
                                DependencyService.Get<ILocSettings>().OpenSettings();
                                return;
                            }
                            else
                            {
                                var result = await Application.Current.MainPage.DisplayAlert("Set location access to While usign the app", "1) Tap on iOS Settings \n2) Tap Location \n3) Tap While Usign the App", "Settings", "Cancel");
                                if (!result)
                                {
                                    return;
                                }

                                isFromEnableLocation = true;
                                DependencyService.Get<ILocSettings>().OpenSettings();
                                return;
                            }
                        }
                        catch (PermissionException ex)
                        {
                            // After this message, execution continues and fetches details without
                            // a fresh position. The same happens for the generic error below.
                            await MethodExtensions.ErrorMessage(null, "Please give location permission");
                        }
                        catch (Exception ex)
                        {
                            await MethodExtensions.ErrorMessage(null, "Something went wrong");
                        }
                    }
                }



                // The request is built whatever the location step produced.
                BaseCommunityInput communityIdInput = new BaseCommunityInput();
                communityIdInput.Username = Settings.UserName;
                communityIdInput.UserId = Settings.CurrentCommunityCurrentMemberId;
                if (JoinCommunityId.IsNotNullOrEmpty())
                    communityIdInput.Id = JoinCommunityId;
                else
                    communityIdInput.Id = communityId;

                // A fresh position takes priority and is also cached in `MethodExtensions`. A zero
                // latitude or longitude counts as missing. For example, (51.5, 0) falls back to
                // the cached values, and if those are also zero, `Lat` and `Lng` stay unset on the
                // request.
                if (UserCurrentLocation.IsNotNull() && UserCurrentLocation.Latitude != 0 && UserCurrentLocation.Longitude != 0)
                {
                    MethodExtensions.Lat = communityIdInput.Lat = UserCurrentLocation.Latitude;
                    MethodExtensions.Lng = communityIdInput.Lng = UserCurrentLocation.Longitude;
                }
                else if (MethodExtensions.Lat != 0 && MethodExtensions.Lng != 0)
                {
                    communityIdInput.Lat = MethodExtensions.Lat;
                    communityIdInput.Lng = MethodExtensions.Lng;
                }

                communityIdInput.UserId = Settings.CurrentCommunityCurrentMemberId;
                // The result goes into the member `responce`, not a local, so other members of
                // this partial class can read the latest details.
                responce = await new CommunityServices().GetCommunityWithFeatureDetails(communityIdInput);
                // On a null response nothing on the page changes; only the popup is closed.
                if (responce.IsNotNull())
                {
                    Settings.CurrentCommunityIsDisablePrivateMessaging = responce.DisablePrivateMessaging.ToString();
                    Settings.CurrentCommunityIsHidePersonalDetails = responce.HidePersonalDetails.ToString();
                    // The member id returned here is sent as `UserId` on the next refresh.
                    Settings.CurrentCommunityCurrentMemberId = responce.MemberId;
                    Settings.PrimaryContactName = responce.PrimaryContact;
                    Settings.PrimaryContactID = responce.PrimaryContactId;
                    Settings.PaymentReceiver = responce.WhoCanRecivePayments.ToString();
                    Settings.IsAdministrator = responce.IsUserAdministrator;
                    Settings.CurrentCommunityCode = responce.CommunityCode;
                    Settings.AllowAnyonePostNews = responce.AllowAnyonePostNews;
                    Settings.CurrentCommunityName = responce.Name;
                    Settings.CurrentCommunityId = responce.RavenId;
                    Settings.CurrentCommunitySlug = responce.Slug;
                    Settings.CurrentCommunityIdWithoutCollection = responce.RavenId.StripCollectionName();
                    App.HasCommunity = true;
                    // When `Settings` is null, the strings from the previously loaded community
                    // remain in place.
                    if (responce.Settings.IsNotNull())
                    {
                        Settings.EnablePayments = responce.Settings.EnablePayments;
                        MethodExtensions.HelpguideTitleString = responce.Settings.HelpguidTitleString;
                        MethodExtensions.TeamSupportString = responce.Settings.TeamSupportTitleString;
                        MethodExtensions.TeamCategorySingleString = responce.Settings.TeamCategorySingleString;
                        MethodExtensions.TeamCategoryPluralString = responce.Settings.TeamCategoryPluralString;
                        MethodExtensions.LicenseCardsString = responce.Settings.LicenseCardsString;

                        MethodExtensions.TeamCaptainSingleString = responce.Settings.TeamCaptainSingleString;
                        MethodExtensions.TeamCaptainPluralString = responce.Settings.TeamCaptainPluralString;
                        MethodExtensions.CommunityFollowEnable = responce.Settings.EnableFollow;
                    }
                    // The promotions page is pushed without animation when at least one promotion
                    // is flagged. It opens on top of this page before the rest of the content is
                    // rebuilt.
                    if (responce.Promotions != null && responce.Promotions.Where(x => x.ShouldBePromoted).ToList().Count > 0)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new MembershipsPromotePage(responce.Promotions), false);
                    }

                    // With a booking URL, the user is taken to a web view instead. The feature and
                    // community lists are not rebuilt, and `UpdateContent` is not called.
                    if (responce.CommunityBookUrl.IsNotNullAndEmpty())
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(url: responce.CommunityBookUrl, "", false, false, FinderWebViewEntryPoint.Profile));
                    }
                    else
                    {
                        // Both stacks are cleared first so repeated refreshes do not duplicate
                        // tiles.
                        stkFeature.Children.Clear();
                        stkCommunitysList.Children.Clear();
                        networkBanner.updateBannerImage(responce.CommunityBanner, responce.CommunityLogo, responce.Theme?.BannerColor?.BackgroundColor);

                        if (responce.Name.IsNotNullOrEmpty())
                        {
                            CommunityNameLable.Text = responce.Name;
                        }

                        // `mainTitle` feeds both the button text and the description. For example,
                        // a network admin view with 12 members shows "Join Organisation" and
                        // "Organisation | 12 Members".
                        var mainTitle = "Community";
                        if (responce.IsNetworkAdmin)
                        {
                            mainTitle = "Organisation";
                            stkMember.IsVisible = false;
                        }
                        else
                        {
                            stkMember.IsVisible = true;
                        }

                        // Hiding member names overrides the earlier choice and hides `stkMember`
                        // even when the user is not a network admin.
                        if (responce.HideMemberNames.ToString().ToLower() == "true")
                        {
                            stkMember.IsVisible = false;
                        }

                        JoinCommunityButton.Text = $"Join {mainTitle}";
                        // A negative count leaves the label's previous text in place. The next
                        // line hides the label only when that text is empty.
                        if (responce.MemberCount >= 0)
                        {
                            lblCommunityDescription.Text = string.Format("{0} | {1} Members", mainTitle, responce.MemberCount.ToString());
                        }
                        lblCommunityDescription.IsVisible = lblCommunityDescription.Text.IsNotNullAndEmpty() ? true : false;

                        // The separator stays hidden unless the user is a member.
                        var separator = new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5)
                        {
                            IsVisible = false
                        };
                        // There are three cases: a pending requester, a non-member and a member.
                        // For a requester, the shared button goes into a new padded tile and its
                        // `ClassId` is set to "requester" to mark the pending state.
                        if (responce.IsUserRequester)
                        {
                            JoinCommunityButton.Text = "Awaiting Approval";

                            var stkTile = new StackLayout
                            {
                                Padding = new Xamarin.Forms.Thickness(30, 0, 30, 0),
                                Spacing = 0,
                                Children = { JoinCommunityButton }
                            };
                            JoinCommunityButton.ClassId = "requester";
                            stkFeature.Children.Add(stkTile);
                        }
                        else if (!responce.IsUserMember)
                        {
                            // Non-members see the favourite control. It is loaded with both the
                            // stripped community id and the full id.
                            communityFavoriteSubView.IsVisible = true;
                            ManuallyFavoriteInput item = new ManuallyFavoriteInput()
                            {
                                CommunityId = communityIdInput.Id.StripCollectionName(),
                                ActivityId = communityIdInput.Id,
                                UserName = Settings.UserName,
                                ActivityType = ActivityType.Community,
                                IsFav = responce.IsFavouriteCommunity,
                            };

                            communityFavoriteSubView.LoadData(item);

                            // Network admin views get an extra 10 units of bottom padding under
                            // the join button.
                            var stkTile = new StackLayout
                            {
                                Padding = responce.IsNetworkAdmin
                                        ? new Xamarin.Forms.Thickness(30, 0, 30, 10)
                                        : new Xamarin.Forms.Thickness(30, 0, 30, 0),
                                Spacing = 0,
                                Children = { JoinCommunityButton }
                            };
                            // `ClassId` packs the values as "{id}|{slug}|{code}", and `StyleId`
                            // carries the name, for whatever handles the join button.
                            JoinCommunityButton.ClassId = $"{communityIdInput.Id}|{responce.Slug}|{responce.CommunityCode}";
                            JoinCommunityButton.StyleId = responce.Name;
                            stkFeature.Children.Add(stkTile);
                        }
                        else
                        {
                            // Members get no favourite control and no join tile; the separator is
                            // shown instead.
                            communityFavoriteSubView.IsVisible = false;
                            separator.IsVisible = true;
                        }

                        stkFeature.Children.Add(separator);

                        SetAdImages(responce.DisplaySponsor);
                        // Tiles are added to `stkFeature` in the order they appear here: the join
                        // tile if any, then the separator, then the ad grid.
                        stkFeature.Children.Add(AdTileGrid);

                        // "Arrange A Match" on league and ladder pages is offered in a community
                        // with the just-play feature, under the subscription check of Just play's
                        // "Add new".
                        Settings.IsVisibleQP = responce.FeatureList.IsNotNull() && responce.FeatureList.Any(x => x.Activitytype == ActivityType.JustPlay) && SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled;
                        if (responce.FeatureList.IsNotNull())
                        {
                            // Features load only when the list is present. A null list leaves the
                            // feature area with just the tiles added above.
                            LoadFeatures(responce.FeatureList);
                        }
                        // The links section is visible only when `QuickLinks` has items.
                        stkLinks.IsVisible = responce.QuickLinks.IsNotNullAndEmpty();

                        if (responce.PinnedCommunities.IsNotNull())
                        {
                            LoadPinCommunity(responce.PinnedCommunities);
                        }


                        if (responce.CommunityCategories.IsNotNull())
                        {
                            foreach (var singleCategory in responce.CommunityCategories)
                            {
                                // The category with id "pinned" is skipped here because pinned
                                // communities are loaded separately above.
                                if (singleCategory.Id != "pinned")
                                    LoadCommunity(singleCategory);
                            }
                        }
                        if (responce.Theme.IsNotNull())
                        {
                            var backgroundColor = responce.Theme?.BannerColor?.BackgroundColor;
                            var ForgroundColor = responce.Theme?.BannerColor?.ForgroundColor;
                            // Either colour can still be null when the theme has no banner colour;
                            // `UpdateTile` receives them as they are.
                            UpdateTile(ForgroundColor, backgroundColor);
                        }


                        // This runs last, after every stack has been filled.
                        UpdateContent();
                    }
                }
                // This closes the popup on both the success path and the null-response path.
                ClosePopup();

            }
            catch (Exception ex)
            {
                // Any failure closes the popup and is handed to `ExceptionHelper`, so nothing
                // escapes the async void method.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // This runs on every exit from the try block, including the settings-redirect
                // returns, so `FavouriteActivityChanged` is always reset after a refresh attempt.
                MethodExtensions.FavouriteActivityChanged = false;
            }

        }
    }
}
