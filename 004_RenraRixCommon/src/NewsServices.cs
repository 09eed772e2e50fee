using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Community news calls: a page of news with comments, commenting, deleting and the lists the
    /// news form offers. Each call posts its input inside its wrapper to "News/&lt;Method&gt;" and
    /// reads the reply's Result.
    /// </summary>
    public class NewsServices
    {
        public NewsServices()
        {

        }

        /// <summary>
        /// A page of the community's news, newest first; null on failure.
        /// </summary>
        public async Task<DisplayNewsView> GetPagedNews(GetPagedNewsInput input)
        {
            try
            {
                GetPagedNewsInputObj obj = new GetPagedNewsInputObj();
                obj.GetPagedNewsInput = input;
                string serializedJson = await Post("News/GetPagedNews", obj);
                return JsonConvert.DeserializeObject<DisplayNewsViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the comment was saved.
        /// </summary>
        public async Task<bool> SaveCommentNews(SaveCommentInput input)
        {
            try
            {
                SaveCommentInputObj obj = new SaveCommentInputObj();
                obj.SaveCommentInput = input;
                string serializedJson = await Post("News/SaveCommentNews", obj);
                return JsonConvert.DeserializeObject<ReturnBoolResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns "Success" or the message of the failure.
        /// </summary>
        public async Task<string> DeleteNewsItem(DeleteNewsModel input)
        {
            try
            {
                DeleteNewsModelObj obj = new DeleteNewsModelObj();
                obj.DeleteNewsModel = input;
                string serializedJson = await Post("News/DeleteNewsItem", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while deleting the news";
            }
        }

        /// <summary>
        /// The community's groups the news can be sent to; on failure the view carries one message
        /// in Errors.
        /// </summary>
        public async Task<EditNewsView> GetEditNewsOtherDetails(EditNewsInputModel input)
        {
            EditNewsView model = new EditNewsView();
            try
            {
                EditNewsInputModelObj obj = new EditNewsInputModelObj();
                obj.EditNewsInputModel = input;
                string serializedJson = await Post("News/GetEditNewsOtherDetails", obj);
                model = JsonConvert.DeserializeObject<EditNewsViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong with getting news details");
            }
            return model;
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
