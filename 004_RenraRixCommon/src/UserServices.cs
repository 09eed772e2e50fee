using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using RenraRix.Common.Models.Users;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// The user's account: sign-in, registration, passwords, profile, linked data (the extra
    /// details a community asks for), favourites and follows, devices and privacy consent. Each
    /// call posts its input inside a named wrapper to "User/..." and reads the reply's Result; on
    /// failure it returns what its callers test for (Errors, a message, or null).
    /// </summary>
    public class UserServices
    {
        const string Failed = "Sorry something went wrong!!";

        public UserServices()
        {

        }

        public async Task<UserDetailsInput> Login(LoginModel input)
        {
            try
            {
                return await Post<UserDetailsInput>("User/Login", new LoginObject { LoginData = input });
            }
            catch (Exception)
            {
                UserDetailsInput model = new UserDetailsInput();
                model.Errors.Add("Sorry something went wrong with login process");
                return model;
            }
        }

        /// <summary>
        /// The registration form's settings for the app (privacy texts, the location key).
        /// </summary>
        public async Task<RegisterUserModel> GetDetailForRegistration(string appName)
        {
            try
            {
                return await Post<RegisterUserModel>("User/GetDetailForRegistration", new Dictionary<string, object> { { "AppName", appName } });
            }
            catch (Exception)
            {
                RegisterUserModel model = new RegisterUserModel();
                model.Errors.Add("Sorry something went wrong with getting registration detail");
                return model;
            }
        }

        public async Task<UserDetailsInput> Registration(RegisterUserDetailClass input)
        {
            try
            {
                return await Post<UserDetailsInput>("User/Registration", input);
            }
            catch (Exception)
            {
                UserDetailsInput model = new UserDetailsInput();
                model.Errors.Add("Sorry something went wrong with registration process");
                return model;
            }
        }

        /// <summary>
        /// Registers with an optional profile photo: the photo as the "file" part, the details as
        /// the JSON "Data" part of one form post.
        /// </summary>
        public async Task<UserDetailsInput> RegistrationWithProfilePhoto(RegisterUserDetailClass input, MediaFile photo)
        {
            try
            {
                MultipartFormDataContent dataContent = new MultipartFormDataContent();
                if (photo != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        photo.GetStream().CopyTo(ms);
                        ByteArrayContent fileContent = new ByteArrayContent(ms.ToArray());
                        fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                        dataContent.Add(fileContent, "file", Path.GetFileName(photo.Path));
                    }
                }
                dataContent.Add(new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"), "Data");
                return await Post<UserDetailsInput>("User/RegistrationWithProfilePhoto", dataContent);
            }
            catch (Exception)
            {
                UserDetailsInput model = new UserDetailsInput();
                model.Errors.Add("Sorry something went wrong with registration process");
                return model;
            }
        }

        /// <summary>
        /// "Success" once the reset mail is sent, otherwise the message to show.
        /// </summary>
        public async Task<string> ForgotPassword(ForgotPasswordInputModel input)
        {
            try
            {
                return await Post<string>("User/ForgotPassword", new ForgotPasswordInputModelObject { ForgotPasswordDetails = input });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        public async Task<string> ChangePassword(ChangePasswordInputModel input)
        {
            try
            {
                return await Post<string>("User/ChangePassword", new ChangePasswordObj { ChangePasswordDetails = input });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        public async Task<UserDetailsV1> GetUserProfileDetail_V1(string userName)
        {
            try
            {
                return await Post<UserDetailsV1>("User/GetUserProfileDetail_V1", new UserObject { UserName = userName });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The user's linked data of one community type, for the profile's tabs.
        /// </summary>
        public async Task<LinkedDataPartialView> GetLinkedDatabyCommunityType(UserDetailsInput_Mobile input)
        {
            try
            {
                return await Post<LinkedDataPartialView>("User/GetLinkedDatabyCommunityType", new Dictionary<string, object> { { "UserDetailsInput", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The linked data fields a community (by its code) asks for, with the user's values.
        /// </summary>
        public async Task<LinkedDataPartialView> GetLinkedDatabyCommunityCode(LinkedDataPartialView input)
        {
            try
            {
                return await Post<LinkedDataPartialView>("User/GetLinkedDatabyCommunityCode", new Dictionary<string, object> { { "LinkedDataPartialView", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the typed values of the fields; the reply marks each field and the form.
        /// </summary>
        public static async Task<ValidCheckModel> ValidateLinkedData(ValidCheckModel input)
        {
            try
            {
                return await Post<ValidCheckModel>("User/ValidateLinkedData", new ValidCheckModelObj { validCheckModel = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<ValidCheckModel> CheckLinkedDataForEligibility(ValidCheckModel input)
        {
            try
            {
                return await Post<ValidCheckModel>("User/CheckLinkedDataForEligibility", new ValidCheckModelObj { validCheckModel = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the values in ListOfFieldsValue; "Success" or the message to show.
        /// </summary>
        public async Task<string> SaveLinkedData(LinkedDataPartialView input)
        {
            try
            {
                return await Post<string>("User/SaveLinkedData", new Dictionary<string, object> { { "LinkedDataPartialView", input } });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        /// <summary>
        /// Saves the values and enters the member in the team they name (TeamId in ListOfFieldsValue).
        /// </summary>
        public async Task<LinkedDataPartialViewForLinkedData> SaveLinkedDataForTeamEligility(LinkedDataPartialView input)
        {
            try
            {
                return await Post<LinkedDataPartialViewForLinkedData>("User/SaveLinkedDataForTeamEligility", new Dictionary<string, object> { { "LinkedDataPartialView", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Enters the member in a team, or answers with the linked data fields still to fill.
        /// </summary>
        public async Task<LinkedDataPartialViewForLinkedData> JoinTeam(TeamEligibilityInput input)
        {
            try
            {
                return await Post<LinkedDataPartialViewForLinkedData>("User/JoinTeam", new TeamEligibilityInputObj { TeamEligibilityInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<AWResult> ManuallyFavorite(ManuallyFavoriteInput input)
        {
            try
            {
                return await Post<AWResult>("User/ManuallyFavorite", new Dictionary<string, object> { { "ManuallyFavoriteInput", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Follows an activity; the reply is the message to show, null on failure.
        /// </summary>
        public async Task<string> FollowActivity(ActivityTypeForCRM activityType, string activityId, string communityId, string activityName, string userName)
        {
            try
            {
                var input = new { ActivityType = activityType.ToString(), ActivityId = activityId, CommunityId = communityId, ActivityName = activityName, UserName = userName };
                return await Post<string>("User/FollowActivity", new Dictionary<string, object> { { "FollowActivityInput", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> DeleteAccount(string userName)
        {
            try
            {
                return await Post<string>("User/DeleteAccount", new UserObject { UserName = userName });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        /// <summary>
        /// Forgets this device for the user's notifications (on logout).
        /// </summary>
        public async Task<string> RemoveDeviceEntry(UserDeviceEntryInput input)
        {
            try
            {
                return await Post<string>("User/RemoveDeviceEntry", new UserDeviceEntryInputObj { UserDeviceEntryInput = input });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        public async Task<string> UpdatePrivacyPolicy(UpdatePrivacyPolicyInput input)
        {
            try
            {
                return await Post<string>("User/UpdatePrivacyPolicy", new Dictionary<string, object> { { "UpdatePrivacyPolicyInput", input } });
            }
            catch (Exception)
            {
                return Failed;
            }
        }

        /// <summary>
        /// Posts the wrapped input (JSON, or a ready form) and returns the reply's Result; throws
        /// when the reply has none. A 503 reply marks the server as in maintenance.
        /// </summary>
        static async Task<T> Post<T>(string route, object input)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpContent content = input as HttpContent ?? new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(route, content);
            ApplicationConfiguration.IsInMaintenance = response.StatusCode == HttpStatusCode.ServiceUnavailable;
            Reply<T> reply = JsonConvert.DeserializeObject<Reply<T>>(await response.Content.ReadAsStringAsync());
            return reply.Result;
        }

        class Reply<T>
        {
            public T Result { get; set; }
        }
    }
}
