/*
 * Sends each signup and group play request to the server as JSON and turns the reply into the
 * caller's model or text. Every public method wraps its input, usually in a member named after the
 * server's parameter, and passes it with a route to the private Post<T>. Each method catches any
 * exception, so no call throws to its caller. Some replies carry the answer one level down, in
 * Result or in a JSON string, and those methods unwrap it after Post returns. The class keeps no
 * state of its own, and each call builds its own HttpClient from ServiceHelper.ServiceUrl, so
 * calls need no set order.
 */
using Newtonsoft.Json;
using RenraRix.Common.Models.GroupPlay;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Signups and group play: session lists, a session's detail for a date, eligibility, partners,
    /// availability, slots, team signup, pay-gates, player lists, notify-me, payment requests and
    /// chat. Calls that answer with text return the server's Result, or an apology when the call
    /// fails; calls that answer with a model return null when the call fails, or a model carrying
    /// the apology in Errors where the callers read Errors.
    /// </summary>
    public class GroupPlayServices
    {
        /// <summary>
        /// The text returned on failure by every text call except GetLowestSignupPrice, which
        /// returns null instead; callers can only tell it from a server Result by comparing the
        /// text.
        /// </summary>
        const string FailedMessage = "Sorry something went wrong!!";

        public GroupPlayServices()
        {

        }

        public async Task<SignupList> GetMonthWiseGroupPlays(GetSignupListInputModel input)
        {
            try
            {
                // The anonymous wrapper's property name becomes the JSON key, so the body reads
                // {"GetSignupListInputModel": {...}}; renaming the property changes what the
                // server receives.
                return await Post<SignupList>("GroupPlay/GetMonthWiseGroupPlays", new { GetSignupListInputModel = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The list travels as JSON text inside the reply's GroupPlayList_OrderBy_V1Result.
        /// </summary>
        public async Task<SignupList> GetGroupPlayListByUsernameAndId_OrderBy_V1(GetSignupListInputModel input)
        {
            try
            {
                // The reply is parsed twice: first as SignupListStringObj, then its string member
                // as the SignupList itself.
                SignupListStringObj m = await Post<SignupListStringObj>("GroupPlay/GetGroupPlayListByUsernameAndId_OrderBy_V1", new { GetSignupListInputModel = input });
                // A reply without that member leaves m or its text null; the
                // NullReferenceException or the deserializer's null-argument exception lands in
                // the catch, which returns null.
                return JsonConvert.DeserializeObject<SignupList>(m.GroupPlayList_OrderBy_V1Result);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<SignupList> GetNewCommunityWiseSignupList(BaseCommunityInput input)
        {
            try
            {
                // A named wrapper class is used here in place of an anonymous object, with the
                // input set in its BaseCommunityInput member.
                return await Post<SignupList>("GroupPlay/GetNewCommunityWiseSignupList", new BaseCommunityInputObj { BaseCommunityInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<SignupList> GetSessionList(GetGroupPlaySessionListInput input)
        {
            try
            {
                return await Post<SignupList>("GroupPlay/GetSessionList", new { GetGroupPlaySessionListInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The activity with the session of the chosen date. A failed call gives a view whose Errors
        /// hold the apology, as the callers read Errors before anything else.
        /// </summary>
        public async Task<DisplayGroupPlayManagerView> getGroupPlayAllDetail_V2(GetGroupPlayDetailsForDateModel input)
        {
            try
            {
                return await Post<DisplayGroupPlayManagerView>("GroupPlay/getGroupPlayAllDetail_V2", new { GetGroupPlayDetailsForDateModel = input });
            }
            catch (Exception)
            {
                // This message differs from FailedMessage, so a failed detail load and a failed
                // action show different text.
                return new DisplayGroupPlayManagerView { Errors = new List<string> { "Sorry something went wrong with getting signup detail" } };
            }
        }

        public async Task<GetGroupPlayDetailsForDateResult> GetGroupPlayDetailsForDate(GetGroupPlayDetailsForDateModel input)
        {
            try
            {
                return await Post<GetGroupPlayDetailsForDateResult>("GroupPlay/GetGroupPlayDetailsForDate", new { GetGroupPlayDetailsForDateModel = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<LinkedDataPartialViewForLinkedData> CheckEligibility_V2(BaseCommunityInput input)
        {
            try
            {
                LinkedDataPartialViewForLinkedDataResultObj m = await Post<LinkedDataPartialViewForLinkedDataResultObj>("GroupPlay/CheckEligibility_V2", new BaseCommunityInputObj { BaseCommunityInput = input });
                // Only the inner Result goes back; a null reply throws here and becomes null
                // below.
                return m.Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<CheckIsMemberSignedUpResult> CheckIsPartnerSignedup(CheckIsMemberSignedUpInput input)
        {
            try
            {
                return await Post<CheckIsMemberSignedUpResult>("GroupPlay/CheckIsPartnerSignedup", new { CheckIsMemberSignedUpInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The price a member (and partner) pays, as text; null when the call fails.
        /// </summary>
        public static async Task<string> GetLowestSignupPrice(GetLowestSignupPriceInput input)
        {
            try
            {
                ReturnResult m = await Post<ReturnResult>("GroupPlay/GetLowestSignupPrice", new { GetLowestSignupPriceInput = input });
                return m.Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> UpdateGroupPlayPlayerAvailable(MovePlayers input)
        {
            try
            {
                // The MovePlayerModel wrapper puts the players to move under MovePlayer.
                return (await Post<ReturnResult>("GroupPlay/UpdateGroupPlayPlayerAvailable", new MovePlayerModel { MovePlayer = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        /// <summary>
        /// Static like GetLowestSignupPrice; failure gives FailedMessage.
        /// </summary>
        public static async Task<string> RemoveMemberFromSlot(RemoveMemberFromSlotInput input)
        {
            try
            {
                return (await Post<ReturnResult>("GroupPlay/RemoveMemberFromSlot", new { RemoveMemberFromSlotInput = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<DisplayGroupPlayManagerView> GetSignupMembers(GetSignupMemberStatusDetailsInput input)
        {
            try
            {
                return await Post<DisplayGroupPlayManagerView>("GroupPlay/GetSignupMembers", new { GetSignupMemberStatusDetailsInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> SendNotifyMeNotification(SessionNotifyMeInput input)
        {
            try
            {
                return (await Post<ReturnResult>("GroupPlay/SendNotifyMeNotification", new { SessionNotifyMeInput = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        /// <summary>
        /// The activity's team signup form with one more team row.
        /// </summary>
        public async Task<DisplayGroupPlayManagerView> GetTeamDetailRow(TeamDetailRow input)
        {
            try
            {
                return await Post<DisplayGroupPlayManagerView>("GroupPlay/GetTeamDetailRow", new { TeamDetailRow = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Signs up the teams of the form; 0 means done, anything else failed.
        /// </summary>
        public async Task<int> TeamSignup(DisplayGroupPlayManagerView input)
        {
            try
            {
                ReturnIntResult m = await Post<ReturnIntResult>("GroupPlay/TeamSignup", new { DisplayGroupPlayManagerView = input });
                // The server's code is passed through unchanged, so any non-zero value it sends
                // counts as a failure, just like the -1 below.
                return m.Result;
            }
            catch (Exception)
            {
                // Example: a timeout throws in Post, and the caller gets -1, not 0.
                return -1;
            }
        }

        public async Task<string> GroupPlayHandlePaygate(HandlePayGateForGroupPlayInput input)
        {
            try
            {
                return (await Post<ReturnResult>("GroupPlay/GroupPlayHandlePaygate", new { HandlePayGateForGroupPlayInput = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> JoinGroupPlayManager(JoinGroupPlayManagerInputModelObject input)
        {
            try
            {
                // The input is sent as it is, with no outer named member, so its own properties
                // become the top-level JSON keys.
                return (await Post<ReturnResult>("GroupPlay/JoinGroupPlayManager", input)).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> GroupPlayManagerRequestPayment(RequestPaymentModel input)
        {
            try
            {
                // Sent unwrapped, like JoinGroupPlayManager.
                return (await Post<ReturnResult>("GroupPlay/GroupPlayManagerRequestPayment", input)).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> GroupPlayManagerRefundPayment(RefundPaymentModel input)
        {
            try
            {
                // Also sent unwrapped; the server's Result text or FailedMessage comes back.
                return (await Post<ReturnResult>("GroupPlay/GroupPlayManagerRefundPayment", input)).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> PostChat(GroupPlayChatPostInputModel input)
        {
            try
            {
                // The post goes under GroupPlayChatPostDetail; CommentChat uses a different key,
                // GroupPlayCommentPostDetail.
                return (await Post<ReturnResult>("GroupPlay/PostChat", new GroupPlayChatPostInputModelObject { GroupPlayChatPostDetail = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        public async Task<string> CommentChat(GroupPlayChatCommentInputModel input)
        {
            try
            {
                return (await Post<ReturnResult>("GroupPlay/CommentChat", new GroupPlayChatCommentInputModelObject { GroupPlayCommentPostDetail = input })).Result;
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
            // ServiceUrl is read on every call, so a change takes effect on the next request.
            // Relative routes resolve by standard Uri rules, so ServiceUrl must end in "/" or its
            // last path segment is replaced by the route.
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The wrapper is serialized with Newtonsoft defaults and sent as UTF-8 JSON.
            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
            // The body is read whatever the HTTP status, so an error page reaches the deserializer
            // as text.
            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(serializedJson);
        }
    }
}
