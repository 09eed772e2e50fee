using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Points tables: the community's tables and one table's points by institution (team
    /// category), by sport, or for one institution's teams.
    /// </summary>
    public class PointsTableService
    {
        public PointsTableService()
        {

        }

        /// <summary>
        /// The community's tables; null on failure, Errors when the server refuses.
        /// </summary>
        public async Task<PointsTableListView> GetPointsTableList(string communityId, string userName)
        {
            try
            {
                return await Post<PointsTableListView>("PointsTable/GetPointsTableList", new { CommunityId = communityId, Username = userName }, "GetPointsTableListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One page of a table's points per institution; null on failure.
        /// </summary>
        public async Task<DisplayInstitutionView> GetPointsTableDetail(DisplayTableInput input)
        {
            try
            {
                return await Post<DisplayInstitutionView>("PointsTable/GetPointsTableDetail", new DisplayTableInputObj { DisplayTableInput = input }, "GetPointsTableDetailResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The table narrowed to an institution (CategoryId) and/or a sport (SportId); null on
        /// failure.
        /// </summary>
        public async Task<DisplayInstitutionView> GetPointsTableDetailByFilter(DisplayTableInput input)
        {
            try
            {
                return await Post<DisplayInstitutionView>("PointsTable/GetPointsTableDetailByFilter", new DisplayTableInputObj { DisplayTableInput = input }, "GetPointsTableDetailByFilterResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The points of one institution's teams, in PointDetails; null on failure.
        /// </summary>
        public async Task<DisplayInstitutionView> GetTeamPointsByInstitution(DisplayTableInput input)
        {
            try
            {
                return await Post<DisplayInstitutionView>("PointsTable/GetTeamPointsByInstitution", new DisplayTableInputObj { DisplayTeamPointsInput = input }, "GetTeamPointsByInstitutionResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the body as JSON to the route under ServiceHelper.ServiceUrl and reads the named
        /// member of the reply. Any failure throws to the calling method.
        /// </summary>
        static async Task<T> Post<T>(string route, object body, string reply)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JObject.Parse(serializedJson)[reply].ToObject<T>();
        }
    }
}
