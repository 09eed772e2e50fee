using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Member calls: the community's member list, a member's profile, adding members, asking to
    /// join and taking over an inactive member record. Each call posts its input inside its wrapper
    /// to "Member/&lt;Method&gt;" and reads the reply's Result.
    /// </summary>
    public class MemberServices
    {
        public MemberServices()
        {

        }

        /// <summary>
        /// Adds the member described by the input. The reply is the input again with the server's
        /// findings (duplicates, linked data or eligibility still to fill, the created member) or
        /// ErrorMessage; linkedDataFilled says the linked data or eligibility answers are in it.
        /// </summary>
        public static async Task<AddMemberInput> AddMember(AddMemberInput input, bool linkedDataFilled = false)
        {
            try
            {
                AddMemberInputObj obj = new AddMemberInputObj();
                obj.AddMemberInput = input;
                string serializedJson = await Post("Member/AddMember?linkedDataFilled=" + linkedDataFilled.ToString().ToLower(), obj);
                return JsonConvert.DeserializeObject<AddMemberInputResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return new AddMemberInput { ErrorMessage = "Sorry something went wrong while adding the member" };
            }
        }

        /// <summary>
        /// Inactive members of the community matching Name that the user may take over; null on
        /// failure.
        /// </summary>
        public static async Task<CheckUserInActiveInput> UserActivationMemberSearch(CheckUserInActiveInput input)
        {
            try
            {
                CheckUserInActiveInputObj obj = new CheckUserInActiveInputObj();
                obj.CheckUserInActiveInput = input;
                string serializedJson = await Post("Member/UserActivationMemberSearch", obj);
                return JsonConvert.DeserializeObject<CheckUserInActiveInputResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the answers given for the selected inactive member; the reply sets IsAllDataValid.
        /// </summary>
        public static async Task<InActiveMemberDetails> CheckSelectedMemberValidate(InActiveMemberDetails input)
        {
            try
            {
                InActiveMemberDetailsObj obj = new InActiveMemberDetailsObj();
                obj.InActiveMemberDetails = input;
                string serializedJson = await Post("Member/CheckSelectedMemberValidate", obj);
                return JsonConvert.DeserializeObject<InActiveMemberDetailsResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<bool> SelectedMemberOverride(MemberOverrideInput input)
        {
            try
            {
                MemberOverrideInputObj obj = new MemberOverrideInputObj();
                obj.MemberOverrideInput = input;
                string serializedJson = await Post("Member/SelectedMemberOverride", obj);
                return JsonConvert.DeserializeObject<ReturnBoolResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks to join a community: Message "Success" (IsRequester when an administrator still
        /// has to approve), "LinkedDataPopup" when the community's linked data is to be filled
        /// first, or another message; null on failure.
        /// </summary>
        public async Task<MembershipRequestOutput> RequestMembership(MembershipRequestInput input)
        {
            try
            {
                MembershipRequestInputObj obj = new MembershipRequestInputObj();
                obj.MembershipRequestInput = input;
                string serializedJson = await Post("Member/RequestMembership", obj);
                return JsonConvert.DeserializeObject<MembershipRequestOutputResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A page of the community's members; on failure the view carries one message in Errors.
        /// </summary>
        public async Task<EditMembersView> GetCommuinityMembers(SearchMemberInput input)
        {
            EditMembersView model = new EditMembersView();
            try
            {
                SearchMemberInputObj obj = new SearchMemberInputObj();
                obj.SearchMemberInput = input;
                string serializedJson = await Post("Member/GetCommuinityMembers", obj);
                model = JsonConvert.DeserializeObject<EditMembersViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong with getting members");
            }
            return model;
        }

        /// <summary>
        /// A member's profile as the user may see it; on failure the view carries one message in
        /// Errors.
        /// </summary>
        public async Task<MemberProfileView> GetMemberDetail(MemberLicenseCardViewInput input)
        {
            MemberProfileView model = new MemberProfileView();
            try
            {
                MemberLicenseCardViewInputObj obj = new MemberLicenseCardViewInputObj();
                obj.MemberLicenseCardViewInput = input;
                string serializedJson = await Post("Member/GetMemberDetail", obj);
                model = JsonConvert.DeserializeObject<MemberProfileViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong with getting member detail");
            }
            return model;
        }

        /// <summary>
        /// The members a merchant (the user) can charge, with their balances; on failure the view
        /// carries one message in Errors.
        /// </summary>
        public async Task<MyMerchantMemberView> MembersForMerchant(SearchMemberInput input)
        {
            MyMerchantMemberView model = new MyMerchantMemberView();
            try
            {
                SearchMemberInputObj obj = new SearchMemberInputObj();
                obj.SearchMemberInput = input;
                string serializedJson = await Post("Member/MembersForMerchant", obj);
                model = JsonConvert.DeserializeObject<MyMerchantMemberViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong with getting members for merchant");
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
