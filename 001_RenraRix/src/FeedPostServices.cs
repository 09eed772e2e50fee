using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.Common.Models.FeedPost;
using RenraRix.Views.Activities.FeedPost.Model;

namespace RenraRix
{
    /// <summary>
    /// The home feed: a page of the user's posts, and the user's read state sent back. Each call
    /// posts its input inside a named wrapper to "FeedPost/..." and reads the reply's Result.
    /// </summary>
    public class FeedPostServices
    {
        public async Task<DisplayFeedViewModel> GetPostByUser(BaseCommunityInput input)
        {
            try
            {
                return await Post<DisplayFeedViewModel>("FeedPost/GetPostByUser", new BaseCommunityInputObj { BaseCommunityInput = input });
            }
            catch (Exception)
            {
                return new DisplayFeedViewModel { Errors = new List<string> { "Sorry something went wrong while getting your feed" } };
            }
        }

        /// <summary>
        /// Stores the user's unread count as the feed now shows it.
        /// </summary>
        public async Task<string> UpdateUsersUnReadFeedCount(DisplayFeedInput input)
        {
            try
            {
                return await Post<string>("FeedPost/UpdateUsersUnReadFeedCount", new Dictionary<string, object> { { "DisplayFeedInput", input } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks the posts in FeedIds as read by the user.
        /// </summary>
        public async Task<string> UsersFeedSubscriptionUpdate(DisplayFeedInput input)
        {
            try
            {
                return await Post<string>("FeedPost/UsersFeedSubscriptionUpdate", new Dictionary<string, object> { { "DisplayFeedInput", input } });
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
