using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Message thread calls: a user's thread with its posts, replying and leaving a thread. Each
    /// call posts to "Messaging/&lt;Method&gt;" and reads the reply's Result.
    /// </summary>
    public class MessangingService
    {
        public MessangingService()
        {

        }

        /// <summary>
        /// The user's message threads (MessageManager) with the posts of the given one; null on
        /// failure.
        /// </summary>
        public async Task<MessageView> GetUserMessages(string userName, string messageId)
        {
            try
            {
                MessageChatPostObj obj = new MessageChatPostObj();
                obj.MessageChatPost = new MessageChatPost { UserName = userName, MessageId = messageId };
                string serializedJson = await Post("Messaging/GetUserMessages", obj);
                return JsonConvert.DeserializeObject<MessageViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts a reply to the thread: "Success" or the message of the failure.
        /// </summary>
        public async Task<string> SendMessage(MessageChatPost input)
        {
            try
            {
                MessageChatPostObj obj = new MessageChatPostObj();
                obj.MessageChatPost = input;
                string serializedJson = await Post("Messaging/SendMessage", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while sending the message";
            }
        }

        /// <summary>
        /// Takes the user out of the thread: "Success" or the message of the failure.
        /// </summary>
        public async Task<string> DeleteUserFromMessages(string messageId, string userName)
        {
            try
            {
                MessageChatPostObj obj = new MessageChatPostObj();
                obj.MessageChatPost = new MessageChatPost { UserName = userName, MessageId = messageId };
                string serializedJson = await Post("Messaging/DeleteUserFromMessages", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while deleting the messages";
            }
        }

        static async Task<string> Post(string route, object obj)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
