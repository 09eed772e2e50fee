/*
 * Sends just play requests as JSON and returns the server's reply as a model or as text. Each
 * public method wraps its input when the route needs a named member, passes it to the private
 * Post<T>, and catches every exception. List and text calls fail with null or FailedMessage. The
 * two detail calls instead return a new view with one message in Errors, so callers always get a
 * view to check. No state is kept between calls, so calls need no set order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Just play (arranged casual games): the list, the arrange form, new arrangements, moving
    /// members between accepted and overflow, one game's detail and its chat. Text answers are the
    /// server's Result or an apology; views carry the apology in Errors, which the callers read.
    /// </summary>
    public class JustPlayServices
    {
        /// <summary>
        /// Returned by every text call here when its request throws.
        /// </summary>
        const string FailedMessage = "Sorry something went wrong!!";

        public JustPlayServices()
        {

        }

        public async Task<JustPlayListView> JustPlayList(JustPlaySearchInputDetailModel input)
        {
            try
            {
                // The search input is sent unwrapped, and a failure returns null, not a view with
                // Errors.
                return await Post<JustPlayListView>("JustPlay/JustPlayList", input);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<CreateJustPlayView> GetCreateJustPlayDetails(JustPlayCreateInput input)
        {
            try
            {
                // The reply holds the view one level down, in CreateJustPlayView, and only that
                // inner view is returned.
                JustPlayViewObj m = await Post<JustPlayViewObj>("JustPlay/GetCreateJustPlayDetails", new CreateJustPlayInputObj { CreateJustPlayInput = input });
                return m.CreateJustPlayView;
            }
            catch (Exception)
            {
                // A fresh view with the apology added to Errors replaces null, so callers read
                // Errors instead of checking for null.
                CreateJustPlayView view = new CreateJustPlayView();
                view.Errors.Add("Sorry something went wrong with getting just play detail");
                return view;
            }
        }

        public async Task<string> AddJustPlayArrangement(JustPlayArrangementInputDetailModel input)
        {
            try
            {
                return (await Post<ReturnResult>("JustPlay/AddJustPlayArrangement", input)).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<DisplayJustPlayView> GetJustPlayDetailsById(GetJustPlayInput input)
        {
            try
            {
                // Unlike GetCreateJustPlayDetails, the reply is the view itself with no outer
                // member.
                return await Post<DisplayJustPlayView>("JustPlay/GetJustPlayDetailsById", new GetJustPlayInputObj { GetJustPlayInput = input });
            }
            catch (Exception)
            {
                DisplayJustPlayView view = new DisplayJustPlayView();
                view.Errors.Add("Sorry something went wrong with getting just play detail");
                return view;
            }
        }

        public async Task<string> MoveToAccepted(MoveJustPlayMember input)
        {
            try
            {
                // MoveToAccepted and MoveToOverFlow send the same MemberInputModel wrapper and
                // differ only in route.
                return (await Post<ReturnResult>("JustPlay/MoveToAccepted", new MemberInputModel { MemberInput = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> MoveToOverFlow(MoveJustPlayMember input)
        {
            try
            {
                return (await Post<ReturnResult>("JustPlay/MoveToOverFlow", new MemberInputModel { MemberInput = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> PostChat(JustPlayChatPostInputModel input)
        {
            try
            {
                return (await Post<ReturnResult>("JustPlay/PostChat", new JustPlayChatPostInputModelObject { JustPlayChatPostDetail = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> CommentChat(JustPlayChatCommentInputModel input)
        {
            try
            {
                // The comment goes under JustPlayCommentPostDetail, not the post's
                // JustPlayChatPostDetail.
                return (await Post<ReturnResult>("JustPlay/CommentChat", new JustPlayChatCommentInputModelObject { JustPlayCommentPostDetail = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        /// <summary>
        /// Posts the wrapped input to the route under ServiceHelper.ServiceUrl and reads the reply
        /// as T; an empty or foreign reply gives null or throws, which the callers above catch.
        /// </summary>
        static async Task<T> Post<T>(string route, object input)
        {
            HttpClient client = new HttpClient();
            // ServiceUrl is read per call and should end in "/" so that the relative route is
            // appended to it.
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
            // The body is read whatever the HTTP status before it is deserialized.
            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(serializedJson);
        }
    }
}
