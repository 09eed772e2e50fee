/*
 * Each public method wraps its input in a one-property object, or sends the create and edit models
 * as they are. It passes that object to the private Post helper and deserializes the reply string
 * into a matching ResultObj, whose Result it returns. Post builds a fresh HttpClient on every call
 * against ServiceHelper.ServiceUrl, so the class holds no state and calls need no particular
 * order. Static and instance methods share that same path. Any exception thrown while posting,
 * reading or parsing is caught in the calling method and turned into that method's fallback: null,
 * false or a fixed message.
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
    /// Community calls: the user's communities, search, a community's home and about details,
    /// following, joining, leaving, creating and editing. Each call posts its input inside its
    /// wrapper to "Community/&lt;Method&gt;" and reads the reply's Result; a failed call gives null
    /// where the callers test for null and a message where they show one.
    /// </summary>
    public class CommunityServices
    {
        /// <summary>
        /// Nothing to set up: the class has no fields, and each call creates its own client inside
        /// Post.
        /// </summary>
        public CommunityServices()
        {

        }

        /// <summary>
        /// Sends the load-more search under the key MyCommunitiesAndNetworksLoadMoreSearchInput and
        /// returns the same reply type as NewMyCommunitiesWithNetworkDetail, or null on failure.
        /// </summary>
        public async Task<MyCommunitiesWithNetworksForApp> NewGetMyCommunitiesDetail(MyCommunitiesAndNetworksLoadMoreSearchInput input)
        {
            try
            {
                MyCommunitiesAndNetworksLoadMoreSearchInputObj obj = new MyCommunitiesAndNetworksLoadMoreSearchInputObj();
                obj.MyCommunitiesAndNetworksLoadMoreSearchInput = input;
                // The route is relative and Post resolves it against ServiceHelper.ServiceUrl;
                // under standard URI resolution, a base path that does not end in a slash loses
                // its last segment before Community/ is appended.
                string serializedJson = await Post("Community/NewGetMyCommunitiesDetail", obj);
                // A body of the JSON literal null makes DeserializeObject return null, so reading
                // Result throws and the catch returns null. A JSON object without Result gives a
                // null Result directly, because Newtonsoft ignores missing members.
                return JsonConvert.DeserializeObject<MyCommunitiesWithNetworksForAppResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                // Covers network errors, a non-JSON error body (Post does not look at the status
                // code) and the null-reply case above.
                return null;
            }
        }

        /// <summary>
        /// The first page of the user's communities together with the networks they belong to.
        /// </summary>
        public async Task<MyCommunitiesWithNetworksForApp> NewMyCommunitiesWithNetworkDetail(BaseCommunityInput input)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/NewMyCommunitiesWithNetworkDetail", obj);
                return JsonConvert.DeserializeObject<MyCommunitiesWithNetworksForAppResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Searches communities by NameFilter. On failure the view carries a Message, which the
        /// caller shows.
        /// </summary>
        public static async Task<SearchResultView> FindCommunity(BaseCommunityInput input)
        {
            try
            {
                // This method is static, as are IsUserMemberOrFollowerOfCommunity,
                // SearchMemberInCommunity and GetTeamCategoriesAndCommunityMembersV2; Post is
                // static, so none of them needs an instance.
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/FindCommunity", obj);
                return JsonConvert.DeserializeObject<SearchResultViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                // Only Message is set here; every other field of the view keeps its default.
                return new SearchResultView { Message = "Sorry something went wrong while searching communities" };
            }
        }

        /// <summary>
        /// A community's home: roles, settings, feature tiles, links, sponsors and its subscription
        /// (HasUpgradedFeature, FreeInstanceIds and the upgraded data of each feature).
        /// </summary>
        public async Task<CommunityWithFeatureDetails> GetCommunityWithFeatureDetails(BaseCommunityInput input)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/GetCommunityWithFeatureDetails", obj);
                // Result can also be null when the reply simply lacks it, so a call that did not
                // throw may still return null.
                return JsonConvert.DeserializeObject<CommunityWithFeatureDetailsResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the communities of a category. Null comes from a failed call or a reply without
        /// Result, which differs from an empty list when the category has no communities.
        /// </summary>
        public async Task<List<MyPinnedCommunityDetailForApp>> GetCommunitiesByCategory(CommunityListInputForApp input)
        {
            try
            {
                CommunityListInputForAppObj obj = new CommunityListInputForAppObj();
                obj.CommunityListInputForApp = input;
                string serializedJson = await Post("Community/GetCommunitiesByCategory", obj);
                return JsonConvert.DeserializeObject<MyPinnedCommunityDetailForAppListResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<MemberOrFollowerOfCommunity> IsUserMemberOrFollowerOfCommunity(string userName, string communityId)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                // The input is built from the two strings alone. Every other BaseCommunityInput
                // field keeps its default and, under Newtonsoft's default settings, is still
                // serialized as null.
                obj.BaseCommunityInput = new BaseCommunityInput { Username = userName, Id = communityId };
                string serializedJson = await Post("Community/IsUserMemberOrFollowerOfCommunity", obj);
                return JsonConvert.DeserializeObject<MemberOrFollowerOfCommunityResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same wrapper and key as GetCommunityWithFeatureDetails, but reads the
        /// about-details reply type; null on failure.
        /// </summary>
        public async Task<CommunityAboutDetails> GetNewCommunityAboutDetails(BaseCommunityInput input)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/GetNewCommunityAboutDetails", obj);
                return JsonConvert.DeserializeObject<CommunityAboutDetailsResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns "Success" or the message to show (never null: the callers lower-case it).
        /// </summary>
        public async Task<string> FollowCommunity(BaseCommunityInput input)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/FollowCommunity", obj);
                // For a reply of {}, Result is null and ?? substitutes the message. For a body of
                // null, reading Result throws and the catch returns the same text.
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong while following the community";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while following the community";
            }
        }

        /// <summary>
        /// Mirrors FollowCommunity with its own fallback text, so this result is never null either.
        /// </summary>
        public async Task<string> UnfollowCommunity(BaseCommunityInput input)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                string serializedJson = await Post("Community/UnfollowCommunity", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong while unfollowing the community";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while unfollowing the community";
            }
        }

        public async Task<string> LeaveCommunity(string communityId, string slug, string userName)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                // Sends only Id, Slug and Username; the rest of the input keeps its defaults.
                obj.BaseCommunityInput = new BaseCommunityInput { Id = communityId, Slug = slug, Username = userName };
                string serializedJson = await Post("Community/LeaveCommunity", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong while leaving the community";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while leaving the community";
            }
        }

        /// <summary>
        /// Returns "Success" or the message to show.
        /// </summary>
        public async Task<string> CreateCommunity(CreateCommunityInputModel input)
        {
            try
            {
                // The model is posted without a wrapper, so its own properties
                // CreateCommunityInput and UserName become the top-level JSON keys.
                string serializedJson = await Post("Community/CreateCommunity", input);
                // Unlike the follow calls there is no ?? fallback here. A reply without Result
                // returns null, so callers comparing the result with Success must allow for null.
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while creating the community";
            }
        }

        public async Task<string> EditCommunity(EditCommunityInputModel input)
        {
            try
            {
                // Posted unwrapped like CreateCommunity, and likewise returns null when the reply
                // has no Result.
                string serializedJson = await Post("Community/EditCommunity", input);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the community";
            }
        }

        /// <summary>
        /// The edit form of a community for its administrator, or null.
        /// </summary>
        public async Task<EditCommunityView> GetCommunityDetailsById(string communityId, string userName)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                // Id and Username name the community and the requesting administrator; all other
                // input fields stay at their defaults.
                obj.BaseCommunityInput = new BaseCommunityInput { Id = communityId, Username = userName };
                string serializedJson = await Post("Community/GetCommunityDetailsById", obj);
                return JsonConvert.DeserializeObject<EditCommunityViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The lists the create form offers (sports) and its defaults, or null.
        /// </summary>
        public async Task<CreateCommunityView> GetCreateCommunityDetails_V1(string userName)
        {
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                // AppName is read from ServiceHelper at call time rather than passed in by the
                // caller.
                obj.BaseCommunityInput = new BaseCommunityInput { Username = userName, AppName = ServiceHelper.AppName };
                string serializedJson = await Post("Community/GetCreateCommunityDetails_V1", obj);
                return JsonConvert.DeserializeObject<CreateCommunityViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts the invitation in the link for the user and returns the community it joins;
        /// null when the link is unknown or the call fails.
        /// </summary>
        public async Task<ConfirmInvitationDetail> GetConfirmInvitationDetails(InvitationTokenForApp input)
        {
            try
            {
                InvitationTokenForAppObj obj = new InvitationTokenForAppObj();
                // Wrapped under the key InvitationTokenForApp, matching the wrapper's property
                // name.
                obj.InvitationTokenForApp = input;
                string serializedJson = await Post("Community/GetConfirmInvitationDetails", obj);
                return JsonConvert.DeserializeObject<ConfirmInvitationDetailResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Members of the community whose name matches SearchTerm, as name (Text) and member id
        /// (Value); null when the call fails.
        /// </summary>
        public static async Task<List<SelectListItem>> SearchMemberInCommunity(searchInput input)
        {
            try
            {
                searchInputObj obj = new searchInputObj();
                // The wrapper and its property keep their lower-case names, so the JSON key is
                // searchInput.
                obj.searchInput = input;
                string serializedJson = await Post("Community/SearchMemberInCommunity", obj);
                return JsonConvert.DeserializeObject<SelectListItemsResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<GetTeamCategoriesAndCommunityMembers> GetTeamCategoriesAndCommunityMembersV2(GetTeamCategoriesAndMembersInput input)
        {
            try
            {
                // Posts the input under the key GetTeamCategoriesAndMembersInput and returns the
                // reply's Result, or null on failure.
                GetTeamCategoriesAndMembersInputObj obj = new GetTeamCategoriesAndMembersInputObj();
                obj.GetTeamCategoriesAndMembersInput = input;
                string serializedJson = await Post("Community/GetTeamCategoriesAndCommunityMembersV2", obj);
                return JsonConvert.DeserializeObject<GetTeamCategoriesAndCommunityMembersResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks the promotions as seen by the member, so they are no longer promoted to them.
        /// </summary>
        public async Task<bool> ClosePromotion(ClosePromotionItemInput input)
        {
            try
            {
                ClosePromotionItemInputObj obj = new ClosePromotionItemInputObj();
                obj.ClosePromotionItemInput = input;
                string serializedJson = await Post("Community/ClosePromotion", obj);
                return JsonConvert.DeserializeObject<ReturnBoolResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                // False stands for both a failed call and a server that answered false; the return
                // value alone cannot tell them apart.
                return false;
            }
        }

        /// <summary>
        /// Serializes obj as a UTF-8 JSON body with an Accept header for JSON, posts it to the
        /// route, and returns the response body as a string.
        /// </summary>
        static async Task<string> Post(string route, object obj)
        {
            HttpClient client = new HttpClient();
            // ServiceHelper.ServiceUrl must hold an absolute URI. The Uri constructor throws for a
            // relative string or for null, and that exception reaches the calling method's catch.
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            // The status code is not inspected, so an error response's body comes back like any
            // other reply. It fails, or yields a null Result, only when deserialized.
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
