// Backend stand-in: the routes of 004's UserServices (and the profile save NewUserDetail posts itself).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Accounts ("Users": user name, password, profile, subscription flags), their devices
    /// ("UserDevices"), favourites and follows, and linked data: the fields a community asks for
    /// ("LinkedDataSets") and each user's values ("UserLinkedData"); team entries ("TeamEntries")
    /// for teams of the "Teams" collection. Every reply is { "Result": ... }.
    /// </summary>
    public class UserServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "User/Login", Login);
            routes.Post(RouteTable.ServicePath + "User/GetDetailForRegistration", GetDetailForRegistration);
            routes.Post(RouteTable.ServicePath + "User/Registration", Registration);
            routes.Post(RouteTable.ServicePath + "User/RegistrationWithProfilePhoto", Registration);
            routes.Post(RouteTable.ServicePath + "User/ForgotPassword", ForgotPassword);
            routes.Post(RouteTable.ServicePath + "User/ChangePassword", ChangePassword);
            routes.Post(RouteTable.ServicePath + "User/GetUserProfileDetail_V1", GetUserProfileDetail_V1);
            routes.Post(RouteTable.ServicePath + "User/EditUserProfile_V1", EditUserProfile_V1);
            routes.Post(RouteTable.ServicePath + "User/GetLinkedDatabyCommunityType", GetLinkedDatabyCommunityType);
            routes.Post(RouteTable.ServicePath + "User/GetLinkedDatabyCommunityCode", GetLinkedDatabyCommunityCode);
            routes.Post(RouteTable.ServicePath + "User/ValidateLinkedData", ValidateLinkedData);
            routes.Post(RouteTable.ServicePath + "User/CheckLinkedDataForEligibility", ValidateLinkedData);
            routes.Post(RouteTable.ServicePath + "User/SaveLinkedData", SaveLinkedData);
            routes.Post(RouteTable.ServicePath + "User/SaveLinkedDataForTeamEligility", SaveLinkedDataForTeamEligility);
            routes.Post(RouteTable.ServicePath + "User/JoinTeam", JoinTeam);
            routes.Post(RouteTable.ServicePath + "User/ManuallyFavorite", ManuallyFavorite);
            routes.Post(RouteTable.ServicePath + "User/FollowActivity", FollowActivity);
            routes.Post(RouteTable.ServicePath + "User/DeleteAccount", DeleteAccount);
            routes.Post(RouteTable.ServicePath + "User/RemoveDeviceEntry", RemoveDeviceEntry);
            routes.Post(RouteTable.ServicePath + "User/UpdatePrivacyPolicy", UpdatePrivacyPolicy);
        }

        /// <summary>
        /// Refuses an unknown user or a wrong password (a linked account also takes its holder's,
        /// which the app keeps after a switch); otherwise remembers the device and answers with
        /// what the app stores (name, photo, expiry, privacy consent, subscription).
        /// </summary>
        static JsonNode Login(RouteRequest request)
        {
            var input = request.Input("LoginData");
            var user = User(request.Store, input.Str("UserName"));
            var holder = User(request.Store, user?.Str("ParentUserName"));
            if (user == null || (user.Str("Password") != input.Str("Password") && holder?.Str("Password") != input.Str("Password")))
            {
                return Result(Errors("Username or password is incorrect"));
            }
            RememberDevice(request.Store, user.Str("UserName"), input);
            return Result(LoginView(request, user, input.Str("ApplicationID")));
        }

        static JsonNode GetDetailForRegistration(RouteRequest request)
        {
            var config = request.Store.Find("AppConfigs", "AppName", request.Body.Str("AppName"));
            if (config == null)
            {
                return Result(Errors("Unknown application"));
            }
            return Result(new JsonObject
            {
                ["PrivacyPolicyUrl"] = config.Str("PrivacyPolicyUrl"),
                ["PrivacyPolicyLink"] = config.Str("PrivacyPolicyUrl"),
                ["PrivacyPolicyMessage"] = config.Str("PrivacyPolicyLabel"),
                ["MarketingOptInMessage"] = config.Str("MarketingOptInMessage"),
                ["GoogleLocationApiKey"] = config.Str("GoogleLocationApiKey"),
                ["Errors"] = new JsonArray()
            });
        }

        /// <summary>
        /// Creates the account (a photo sent beside it is kept as a data URL) and signs it in.
        /// </summary>
        static JsonNode Registration(RouteRequest request)
        {
            var input = request.Input("RegisterUserDetail");
            var userName = input.Str("UserName");
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrEmpty(input.Str("Password")))
            {
                return Result(Errors("Please insert email address and password"));
            }
            if (User(request.Store, userName) != null)
            {
                return Result(Errors("This email address is already registered"));
            }
            var name = string.IsNullOrWhiteSpace(input.Str("FirstName")) ? input.Str("Name") : (input.Str("FirstName") + " " + input.Str("SecondName")).Trim();
            var user = request.Store.Insert("Users", new JsonObject
            {
                ["UserId"] = request.Store.NewId("users"),
                ["UserName"] = userName.Trim(),
                ["Password"] = input.Str("Password"),
                ["Name"] = name,
                ["EmailAddress"] = userName.Trim(),
                ["PhoneNumber"] = input.Str("PhoneNumber"),
                ["DateOfBirth"] = input.Str("DateOfBirth"),
                ["Gender"] = input.Str("Gender"),
                ["Country"] = input.Str("Country"),
                ["County"] = input.Str("County"),
                ["PostCode"] = input.Str("PostCode"),
                ["MarketingOptin"] = input.Bool("MarketingOptin"),
                ["EmailNotify"] = input.Bool("EventsNotifications") || input["MessagesRead"].Bool("AppEmailNotifications"),
                ["PrivacyOptin"] = input.Bool("PrivacyOptin"),
                ["IsExpire"] = false,
                ["HasUpgradedFeature"] = false,
                ["EnableFreeTeamScoreEntry"] = false
            });
            foreach (var file in request.Files)
            {
                user["ProfilePhotoUrl"] = NewsServicesRoutes.DataUrl(file, out _);
            }
            RememberDevice(request.Store, userName, input);
            return Result(LoginView(request, user, input.Str("ApplicationID")));
        }

        static JsonNode ForgotPassword(RouteRequest request)
        {
            var input = request.Input("ForgotPasswordDetails");
            var user = User(request.Store, input.Str("UserName"));
            if (user == null)
            {
                return Result("This email address is not registered");
            }
            request.Store.Insert("PasswordResets", new JsonObject { ["Token"] = request.Store.NewId("reset"), ["UserName"] = user.Str("UserName") });
            return Result("Success");
        }

        static JsonNode ChangePassword(RouteRequest request)
        {
            var input = request.Input("ChangePasswordDetails");
            var user = User(request.Store, input.Str("CurrentUser"));
            if (user == null)
            {
                return Result("User not found");
            }
            if (user.Str("Password") != input.Str("OldPassword"))
            {
                return Result("Your current password is incorrect");
            }
            if (string.IsNullOrEmpty(input.Str("NewPassword")) || input.Str("NewPassword") != input.Str("ConfirmNewPassword"))
            {
                return Result("Password and confirm password are not matched");
            }
            user["Password"] = input.Str("NewPassword");
            return Result("Success");
        }

        static JsonNode GetUserProfileDetail_V1(RouteRequest request)
        {
            var user = User(request.Store, request.Body.Str("UserName"));
            if (user == null)
            {
                return Result(null);
            }
            var config = request.Store.All("AppConfigs").FirstOrDefault();
            var details = new JsonObject
            {
                ["Username"] = user.Str("UserName"),
                ["Name"] = user.Str("Name"),
                ["EmailAddress"] = user.Str("EmailAddress"),
                ["PhoneNumber"] = user.Str("PhoneNumber"),
                ["DateOfBirth"] = user.Str("DateOfBirth"),
                ["Gender"] = user.Str("Gender"),
                ["GenderChoices"] = new JsonArray(new[] { "Male", "Female", "Other" }.Select(g => (JsonNode)new JsonObject { ["Text"] = g, ["Value"] = g }).ToArray()),
                ["Country"] = user.Str("Country"),
                ["County"] = user.Str("County"),
                ["Borough"] = user.Str("Borough"),
                ["PostCode"] = user.Str("PostCode"),
                ["Location"] = user.Str("Location"),
                ["ProfilePhoto"] = Photo(request, user),
                ["MarketingOptin"] = user.Bool("MarketingOptin"),
                ["MarketingOptInMessage"] = config?.Str("MarketingOptInMessage"),
                ["EmailNotify"] = user.Bool("EmailNotify"),
                ["EmailOptInMessage"] = config?.Str("EmailOptInMessage"),
                ["LinkedDataDisplayNames"] = new JsonArray(request.Store.Where("UserLinkedData", d => Store.Same(d.Str("UserName"), user.Str("UserName")))
                    .Select(d => request.Store.Find("LinkedDataSets", "LinkedDataId", d.Str("LinkedDataId")))
                    .Where(s => s != null)
                    .Select(s => (JsonNode)new JsonObject { ["Id"] = s.Str("CommunityType"), ["Name"] = s.Str("Name") }).ToArray())
            };
            return Result(new JsonObject
            {
                ["LicenceCardString"] = "Licence cards",
                ["AccountString"] = "Account",
                ["UserLicenceCards"] = new JsonArray(),
                ["UserDetails"] = details
            });
        }

        /// <summary>
        /// Saves the profile form (keys it leaves out stay; the birth date is kept as the profile
        /// shows it, "dd MMM yyyy"; a photo sent with it is kept as a data URL); an email address
        /// of another account is refused.
        /// </summary>
        static JsonNode EditUserProfile_V1(RouteRequest request)
        {
            var input = request.Input("EditUserProfileDetail");
            var user = User(request.Store, input.Str("CurrentUserName"));
            if (user == null)
            {
                return Result("User not found");
            }
            var email = input.Str("EmailAddress");
            if (request.Store.Where("Users", u => u != user && (Store.Same(u.Str("EmailAddress"), email) || Store.Same(u.Str("UserName"), email))).Any())
            {
                return Result("This email address is already used by another account");
            }
            foreach (var key in new[] { "Name", "EmailAddress", "PhoneNumber", "DateOfBirth", "Gender", "Country", "County", "PostCode", "Location" }.Where(k => input[k] != null))
            {
                user[key] = input.Str(key);
            }
            if (DateTime.TryParseExact(input.Str("DateOfBirth"), "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out var born))
            {
                user["DateOfBirth"] = born.ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
            }
            foreach (var file in request.Files)
            {
                user["ProfilePhotoUrl"] = NewsServicesRoutes.DataUrl(file, out _);
            }
            user["MarketingOptin"] = input.Bool("MarketingOptin");
            user["EmailNotify"] = input.Bool("EmailNotify");
            return Result("Success");
        }

        static JsonNode GetLinkedDatabyCommunityType(RouteRequest request)
        {
            var input = request.Input("UserDetailsInput");
            var set = request.Store.Find("LinkedDataSets", "CommunityType", input.Str("Type"));
            return Result(set == null ? null : LinkedDataView(request.Store, set, input.Str("Username")));
        }

        /// <summary>
        /// The fields the community of the code (else of the id) asks for, while the user has not
        /// given a required one; a community without linked data asks for none.
        /// </summary>
        static JsonNode GetLinkedDatabyCommunityCode(RouteRequest request)
        {
            var input = request.Input("LinkedDataPartialView");
            var set = LinkedDataSet(request.Store, input);
            if (set == null || !MissingLinkedData(request.Store, set.Str("CommunityId"), input.Str("Username")))
            {
                return Result(new JsonObject { ["Username"] = input.Str("Username"), ["CommunityCode"] = input.Str("CommunityCode"), ["UserDataForMobile"] = new JsonArray() });
            }
            return Result(LinkedDataView(request.Store, set, input.Str("Username")));
        }

        /// <summary>
        /// Marks each field valid when it is filled or optional and its value fits its type.
        /// </summary>
        static JsonNode ValidateLinkedData(RouteRequest request)
        {
            var input = request.Input("validCheckModel");
            var fields = (input?["UserDataForMobile"] as JsonArray)?.DeepClone().AsArray() ?? new JsonArray();
            var formValid = true;
            foreach (var field in fields)
            {
                formValid &= Validate(field);
            }
            // The shown fields take the values the form sends in ListOfFieldsValue.
            var shown = (input?["UserDataToDisplayForMobile"] as JsonArray)?.DeepClone().AsArray() ?? new JsonArray();
            var values = (input?["ListOfFieldsValue"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();
            foreach (var field in shown)
            {
                var sent = values.FirstOrDefault(v => v.Str("Text") == field.Str("FieldName"));
                if (sent != null)
                {
                    field["UsersValue"] = sent.Str("Value");
                }
                formValid &= Validate(field);
            }
            var result = input.DeepClone().AsObject();
            result["UserDataForMobile"] = fields;
            result["UserDataToDisplayForMobile"] = shown;
            result["IsFormValid"] = formValid;
            return Result(result);
        }

        static JsonNode SaveLinkedData(RouteRequest request)
        {
            var input = request.Input("LinkedDataPartialView");
            var set = LinkedDataSet(request.Store, input);
            if (set == null)
            {
                return Result("Linked data not found");
            }
            SaveValues(request.Store, set, input);
            return Result("Success");
        }

        /// <summary>
        /// Saves the values, then enters the member in the team named in the values; an unpaid
        /// entry fee that is not deferred answers "paygate" instead.
        /// </summary>
        static JsonNode SaveLinkedDataForTeamEligility(RouteRequest request)
        {
            var input = request.Input("LinkedDataPartialView");
            var values = Values(input);
            var team = Team(request.Store, values.GetValueOrDefault("TeamId"));
            if (team == null)
            {
                return Result(null);
            }
            var set = LinkedDataSet(request.Store, input);
            if (set != null)
            {
                SaveValues(request.Store, set, input);
            }
            var view = new JsonObject { ["TeamId"] = values.GetValueOrDefault("TeamId"), ["CommunityId"] = input.Str("CommunityId"), ["IsSuccess"] = true };
            if (input.Bool("IsPaygate") && !input.Bool("UserHasPaid") && !input.Bool("DeferPayment"))
            {
                view["ExtraData"] = "paygate";
                view["TeamApply"] = new JsonObject { ["IsPaygate"] = true, ["Amount"] = input.Num("Amount"), ["IsDeferrable"] = input.Bool("IsDeferrable") };
                return Result(view);
            }
            Enter(request.Store, team, values.GetValueOrDefault("UserName") ?? input.Str("Username"), values.GetValueOrDefault("MemberId"), null, input.Bool("DeferPayment"), input.Bool("UserHasPaid"));
            view["JoinSuccess"] = true;
            view["ApplySuccess"] = true;
            return Result(view);
        }

        /// <summary>
        /// Enters the member in the team, or answers with the community's required fields the
        /// member has not filled yet (IsSuccess false).
        /// </summary>
        static JsonNode JoinTeam(RouteRequest request)
        {
            var input = request.Input("TeamEligibilityInput");
            var team = Team(request.Store, input.Str("TeamId"));
            if (team == null || User(request.Store, input.Str("UserName")) == null)
            {
                return Result(null);
            }
            var view = new JsonObject { ["TeamId"] = input.Str("TeamId"), ["CommunityId"] = input.Str("CommunityId"), ["Flag"] = input.Str("Flag") };
            var set = request.Store.Where("LinkedDataSets", s => Communities.Same(s.Str("CommunityId"), input.Str("CommunityId"))).FirstOrDefault();
            if (set != null)
            {
                var linked = LinkedDataView(request.Store, set, input.Str("UserName"));
                var missing = linked["UserDataForMobile"].AsArray().Where(f => !ValueFits(f.Str("DataType"), f.Str("UsersValue"), f.Bool("IsRequired"))).Any();
                if (missing)
                {
                    view["UserDataForMobile"] = linked["UserDataForMobile"].DeepClone();
                    view["UserDataToDisplayForMobile"] = linked["UserDataForMobile"].DeepClone();
                    view["ListOfValidLists"] = linked["ListOfValidLists"].DeepClone();
                    view["LinkedDataId"] = set.Str("LinkedDataId");
                    view["IsSuccess"] = false;
                    return Result(view);
                }
            }
            Enter(request.Store, team, input.Str("UserName"), input.Str("MemberId"), input.Str("CompetitionId"), input.Bool("DeferPayment"), input.Bool("UserHasPaid"));
            view["IsSuccess"] = true;
            view["JoinSuccess"] = true;
            return Result(view);
        }

        static JsonNode ManuallyFavorite(RouteRequest request)
        {
            var input = request.Input("ManuallyFavoriteInput");
            var user = User(request.Store, input.Str("UserName"));
            if (user == null || string.IsNullOrEmpty(input.Str("ActivityId")))
            {
                return Result(new JsonObject { ["Success"] = false, ["Errors"] = new JsonArray("User or activity not found") });
            }
            var favourites = request.Store.All("Favourites");
            favourites.RemoveAll(f => Store.Same(f.Str("UserName"), user.Str("UserName")) && Store.Same(f.Str("ActivityId"), input.Str("ActivityId")));
            if (!input.Bool("IsRemove"))
            {
                favourites.Add(new JsonObject
                {
                    ["UserName"] = user.Str("UserName"),
                    ["ActivityId"] = input.Str("ActivityId"),
                    ["ActivityType"] = input["ActivityType"]?.DeepClone(),
                    ["CommunityId"] = input.Str("CommunityId")
                });
            }
            return Result(new JsonObject { ["Success"] = true, ["Message"] = input.Bool("IsRemove") ? "Removed from favourites" : "Added to favourites", ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// Follows the activity, or stops following it when the user already does.
        /// </summary>
        static JsonNode FollowActivity(RouteRequest request)
        {
            var input = request.Input("FollowActivityInput");
            var user = User(request.Store, input.Str("UserName"));
            if (user == null || string.IsNullOrEmpty(input.Str("ActivityId")))
            {
                return Result(null);
            }
            var follows = request.Store.All("Follows");
            var removed = follows.RemoveAll(f => Store.Same(f.Str("UserName"), user.Str("UserName")) && Store.Same(f.Str("ActivityId"), input.Str("ActivityId")));
            if (removed > 0)
            {
                return Result("You are no longer following " + input.Str("ActivityName"));
            }
            follows.Add(new JsonObject
            {
                ["UserName"] = user.Str("UserName"),
                ["ActivityType"] = input.Str("ActivityType"),
                ["ActivityId"] = input.Str("ActivityId"),
                ["CommunityId"] = input.Str("CommunityId")
            });
            return Result("You are now following " + input.Str("ActivityName"));
        }

        static JsonNode DeleteAccount(RouteRequest request)
        {
            var user = User(request.Store, request.Body.Str("UserName"));
            if (user == null)
            {
                return Result("User not found");
            }
            request.Store.All("Users").Remove(user);
            request.Store.All("UserDevices").RemoveAll(d => Store.Same(d.Str("UserName"), user.Str("UserName")));
            return Result("Success");
        }

        static JsonNode RemoveDeviceEntry(RouteRequest request)
        {
            var input = request.Input("UserDeviceEntryInput");
            var removed = request.Store.All("UserDevices").RemoveAll(d => Store.Same(d.Str("UserName"), input.Str("Username")) && Store.Same(d.Str("DeviceUDID"), input["DeviceInput"].Str("DeviceUDID")));
            return Result(removed > 0 ? "Success" : "Device not found");
        }

        static JsonNode UpdatePrivacyPolicy(RouteRequest request)
        {
            var input = request.Input("UpdatePrivacyPolicyInput");
            var user = User(request.Store, input.Str("Username"));
            if (user == null)
            {
                return Result("User not found");
            }
            user["PrivacyOptin"] = input.Bool("PrivacyOptin");
            return Result("Success");
        }

        static JsonObject Result(JsonNode value)
        {
            return new JsonObject { ["Result"] = value };
        }

        static JsonObject Errors(string message)
        {
            return new JsonObject { ["Errors"] = new JsonArray(message) };
        }

        internal static JsonObject User(Store store, string userName)
        {
            return store.Find("Users", "UserName", userName?.Trim());
        }

        static JsonObject Photo(RouteRequest request, JsonObject user)
        {
            var url = user.Str("ProfilePhotoUrl");
            return string.IsNullOrEmpty(url) ? null : new JsonObject { ["Url"] = ApplicationServiceUrlServiceRoutes.OwnUrl(request, url) };
        }

        /// <summary>
        /// The login result: what the app stores and later checks.
        /// </summary>
        static JsonObject LoginView(RouteRequest request, JsonObject user, string appName)
        {
            var userName = user.Str("UserName");
            var config = request.Store.Find("AppConfigs", "AppName", appName);
            var memberOf = request.Store.Where("Members", m => Store.Same(m.Str("UserName"), userName)).Select(m => m.Str("CommunityId")).ToList();
            var upgraded = request.Store.Where("Communities", c => Communities.Upgraded(c) && memberOf.Any(id => Communities.Same(id, c.Str("Id"))))
                .Select(c => (JsonNode)c.Str("Id")).ToArray();
            return new JsonObject
            {
                ["Name"] = user.Str("Name"),
                ["Username"] = userName,
                ["EmailAddress"] = user.Str("EmailAddress"),
                ["ProfilePhoto"] = Photo(request, user),
                ["IsExpire"] = user.Bool("IsExpire"),
                ["HasLinkedAccounts"] = LinkedAccountServicesRoutes.Family(request.Store, user).Any(),
                ["IsChildAccount"] = !string.IsNullOrEmpty(user.Str("ParentUserName")),
                ["PrivacyOptin"] = user.Bool("PrivacyOptin"),
                ["PrivacyPolicyUrl"] = config?.Str("PrivacyPolicyUrl"),
                ["PrivacyPolicyMessage"] = config?["PrivacyPolicyUpdates"]?.DeepClone() ?? new JsonArray(),
                ["HasUpgradedFeature"] = user.Bool("HasUpgradedFeature"),
                ["UpgradedCommunityIds"] = new JsonArray(upgraded),
                ["EnableFreeTeamScoreEntry"] = user.Bool("EnableFreeTeamScoreEntry"),
                ["UnreadNotification"] = user.Int("UnreadNotification"),
                ["Errors"] = new JsonArray()
            };
        }

        /// <summary>
        /// One entry per user and device; a new token replaces the old one.
        /// </summary>
        internal static void RememberDevice(Store store, string userName, JsonNode device)
        {
            var udid = device.Str("DeviceUDID");
            if (string.IsNullOrEmpty(udid))
            {
                return;
            }
            store.All("UserDevices").RemoveAll(d => Store.Same(d.Str("UserName"), userName) && Store.Same(d.Str("DeviceUDID"), udid));
            store.Insert("UserDevices", new JsonObject
            {
                ["UserName"] = userName,
                ["DeviceUDID"] = udid,
                ["DeviceToken"] = device.Str("DeviceToken"),
                ["DeviceOSType"] = device.Str("DeviceOSType"),
                ["ApplicationId"] = device.Str("ApplicationID") ?? device.Str("ApplicationId")
            });
        }

        /// <summary>
        /// The set of the input's id, code or community, else the set whose fields its values name.
        /// </summary>
        static JsonObject LinkedDataSet(Store store, JsonObject input)
        {
            return store.Find("LinkedDataSets", "LinkedDataId", input.Str("LinkedDataId"))
                ?? store.Find("LinkedDataSets", "CommunityCode", input.Str("CommunityCode"))
                ?? store.Where("LinkedDataSets", s => Communities.Same(s.Str("CommunityId"), input.Str("CommunityId") ?? Values(input).GetValueOrDefault("CommunityId"))).FirstOrDefault()
                ?? store.Where("LinkedDataSets", s => s["Fields"].AsArray().Any(f => Values(input).ContainsKey(f.Str("FieldName")))).FirstOrDefault();
        }

        /// <summary>
        /// The set's fields with the user's values (and their validation texts), its choice lists
        /// and links.
        /// </summary>
        static JsonObject LinkedDataView(Store store, JsonObject set, string userName)
        {
            var saved = store.Where("UserLinkedData", d => Store.Same(d.Str("UserName"), userName) && Store.Same(d.Str("LinkedDataId"), set.Str("LinkedDataId"))).FirstOrDefault();
            var fields = set["Fields"].DeepClone().AsArray();
            foreach (var field in fields)
            {
                field["UsersValue"] = saved?["Values"].Str(field.Str("FieldName"));
                field["Validation"] ??= new JsonArray();
            }
            return new JsonObject
            {
                ["Username"] = userName,
                ["CommunityId"] = set.Str("CommunityId"),
                ["CommunityCode"] = set.Str("CommunityCode"),
                ["LinkedDataId"] = set.Str("LinkedDataId"),
                ["UserDataForMobile"] = fields,
                ["ListOfValidLists"] = set["ValidLists"]?.DeepClone() ?? new JsonArray(),
                ["LinksForMobile"] = set["Links"]?.DeepClone() ?? new JsonArray()
            };
        }

        /// <summary>
        /// Keeps the typed values of the fields the community asks for (its set's and its signups'
        /// eligibility fields) for the user (a user name among the values names the member an
        /// administrator fills in for).
        /// </summary>
        static void SaveValues(Store store, JsonObject set, JsonObject input)
        {
            var values = Values(input);
            var userName = values.GetValueOrDefault("UserName") ?? input.Str("Username");
            var saved = store.Where("UserLinkedData", d => Store.Same(d.Str("UserName"), userName) && Store.Same(d.Str("LinkedDataId"), set.Str("LinkedDataId"))).FirstOrDefault()
                ?? store.Insert("UserLinkedData", new JsonObject { ["UserName"] = userName, ["LinkedDataId"] = set.Str("LinkedDataId"), ["Values"] = new JsonObject() });
            var signups = store.Where("GroupPlayManagers", m => Communities.Same(m.Str("CommunityId"), set.Str("CommunityId")));
            foreach (var field in set["Fields"].AsArray().Concat(signups.SelectMany(m => ActivityData.List(m, "EligibilityFields"))))
            {
                var name = field.Str("FieldName");
                if (values.TryGetValue(name, out var value))
                {
                    saved["Values"][name] = value;
                }
            }
        }

        /// <summary>
        /// The values the user has given for the community (the one store its linked data and its
        /// signups' eligibility read), or null.
        /// </summary>
        public static JsonObject GivenValues(Store store, string userName, string communityId)
        {
            var set = store.Where("LinkedDataSets", s => Communities.Same(s.Str("CommunityId"), communityId)).FirstOrDefault();
            return store.Where("UserLinkedData", d => Store.Same(d.Str("UserName"), userName) && Store.Same(d.Str("LinkedDataId"), set?.Str("LinkedDataId"))).FirstOrDefault()?["Values"] as JsonObject;
        }

        /// <summary>
        /// Whether the community's linked data has a required field the user has not given.
        /// </summary>
        public static bool MissingLinkedData(Store store, string communityId, string userName)
        {
            var set = store.Where("LinkedDataSets", s => Communities.Same(s.Str("CommunityId"), communityId)).FirstOrDefault();
            return set != null && LinkedDataView(store, set, userName)["UserDataForMobile"].AsArray().Any(f => !ValueFits(f.Str("DataType"), f.Str("UsersValue"), f.Bool("IsRequired")));
        }

        static Dictionary<string, string> Values(JsonObject input)
        {
            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var item in (input?["ListOfFieldsValue"] as JsonArray ?? new JsonArray()))
            {
                if (!string.IsNullOrEmpty(item.Str("Text")))
                {
                    values[item.Str("Text")] = item.Str("Value");
                }
            }
            return values;
        }

        static bool ValueFits(string dataType, string value, bool required)
        {
            return Problem(dataType, value, required) == null;
        }

        /// <summary>
        /// What is wrong with the value for a field of the type, or null when it fits.
        /// </summary>
        static string Problem(string dataType, string value, bool required)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return required ? "This field is required" : null;
            }
            switch ((dataType ?? string.Empty).ToLowerInvariant())
            {
                case "integer":
                    return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? null : "Please enter a whole number";
                case "decimal":
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? null : "Please enter a number";
                case "date":
                    return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) && date.Year > 1 ? null : "Please enter a date as dd/mm/yyyy";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Marks the field valid or not, with a validation text to show naming what is wrong.
        /// </summary>
        static bool Validate(JsonNode field)
        {
            var problem = Problem(field.Str("DataType"), field.Str("UsersValue"), field.Bool("IsRequired"));
            field["Isvalid"] = problem == null;
            field["Validation"] = problem == null ? new JsonArray() : new JsonArray(new JsonObject { ["ValidationText"] = problem, ["DisplayValidationText"] = true });
            return problem == null;
        }

        static JsonObject Team(Store store, string teamId)
        {
            return store.Find("Teams", "TeamId", teamId) ?? store.Find("Teams", "Id", teamId);
        }

        static void Enter(Store store, JsonObject team, string userName, string memberId, string competitionId, bool deferPayment, bool userHasPaid)
        {
            var teamId = team.Str("TeamId") ?? team.Str("Id");
            store.All("TeamEntries").RemoveAll(e => Store.Same(e.Str("TeamId"), teamId) && Store.Same(e.Str("UserName"), userName));
            store.Insert("TeamEntries", new JsonObject
            {
                ["TeamId"] = teamId,
                ["UserName"] = userName,
                ["MemberId"] = memberId,
                ["CompetitionId"] = competitionId,
                ["DeferPayment"] = deferPayment,
                ["UserHasPaid"] = userHasPaid
            });
        }
    }
}
