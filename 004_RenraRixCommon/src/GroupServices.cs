using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Group membership calls: the members of a group (a team's squad, a session's players) and
    /// adding, removing or approving them. Each call posts to "Group/&lt;Method&gt;" and reads the
    /// reply's Result; the edits return "Success" or the message to show.
    /// </summary>
    public class GroupServices
    {
        public GroupServices()
        {

        }

        /// <summary>
        /// Adds (Flag "AddMember") or removes (Flag "RemoveMember") the members of an activity's group.
        /// </summary>
        public async Task<string> AddMembersInGroup(AddMembersInGroupInput input)
        {
            try
            {
                AddMembersInGroupInputObj obj = new AddMembersInGroupInputObj();
                obj.AddMembersInGroupInput = input;
                string serializedJson = await Post("Group/AddMembersInGroup", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the group members";
            }
        }

        /// <summary>
        /// Sets the group's members to the selected ones.
        /// </summary>
        public async Task<string> EditMemberForGroup(EditGroupMemberDetailModel input)
        {
            try
            {
                string serializedJson = await Post("Group/EditMemberForGroup", input);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the group members";
            }
        }

        /// <summary>
        /// Adds ("AddMember"), removes ("RemoveMember") or turns down ("rejectmember") the listed
        /// members of a team.
        /// </summary>
        public async Task<string> EditGroupMember(EditGroupMemberDetailModel input)
        {
            try
            {
                string serializedJson = await Post("Group/EditGroupMember", input);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result ?? "Sorry something went wrong";
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the team members";
            }
        }

        /// <summary>
        /// The group with its selected and not selected community members; on failure the view
        /// carries one message in Errors.
        /// </summary>
        public async Task<NewEditGroupMembersView> GetEditGroupMemberDetails(GetGroupMemberDetailModel input)
        {
            NewEditGroupMembersView model = new NewEditGroupMembersView();
            try
            {
                string serializedJson = await Post("Group/GetEditGroupMemberDetails", input);
                model = JsonConvert.DeserializeObject<NewEditGroupMemberDeatilsObj>(serializedJson).GroupMemberDeatils;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong with getting group members");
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
