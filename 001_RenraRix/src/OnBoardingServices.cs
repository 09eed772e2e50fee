using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenraRix.Common;

namespace RenraRix
{
    /// <summary>
    /// The onboarding wizard's calls (boroughs, valid lists, saving the user or a child, the
    /// device token). Each posts its input inside a named wrapper to "OnBoarding/..." and reads
    /// the reply's Result; a failed call gives null.
    /// </summary>
    public class OnBoardingServices
    {
        public async Task<List<BoroughMultiSelectList>> GetBoroughList(string appName)
        {
            try
            {
                return await Post<List<BoroughMultiSelectList>>("OnBoarding/GetBoroughList", new Dictionary<string, object> { { "AppName", appName } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The valid values of one linked data field (e.g. "schoolname") of the app.
        /// </summary>
        public async Task<List<string>> GetLinkedDataValidList(string appName, string fieldName)
        {
            try
            {
                return await Post<List<string>>("OnBoarding/GetLinkedDataValidList", new Dictionary<string, object> { { "AppName", appName }, { "FieldName", fieldName } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The saved user's id (the new child's for a child), or the message to show.
        /// </summary>
        public async Task<string> SaveUserDetails(UserOnboardingDetails input)
        {
            try
            {
                return await Post<string>("OnBoarding/SaveUserDetails", new Dictionary<string, object> { { "UserOnboardingDetails", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// "success" once the child is removed.
        /// </summary>
        public async Task<string> RemoveChildUserDetails(string childUserId, string appName)
        {
            try
            {
                return await Post<string>("OnBoarding/RemoveChildUserDetails", new Dictionary<string, object> { { "UserId", childUserId }, { "AppName", appName } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// "success" once the token is stored.
        /// </summary>
        public async Task<string> Updatedevicetoken(UpdateDeviceTokenInput input)
        {
            try
            {
                return await Post<string>("OnBoarding/Updatedevicetoken", new UpdateDeviceTokenInputObject { UpdateDeviceTokenInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        static async Task<T> Post<T>(string route, object input)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<Reply<T>>(serializedJson).Result;
        }

        class Reply<T>
        {
            public T Result { get; set; }
        }
    }
}
