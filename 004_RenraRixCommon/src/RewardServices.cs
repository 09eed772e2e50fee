using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Reward calls: the community's rewards with the user's points, the user's points statement
    /// and redeeming a reward. Each call posts the RewardsView inside its wrapper to
    /// "Reward/&lt;Method&gt;" and reads the reply's Result.
    /// </summary>
    public class RewardServices
    {
        public RewardServices()
        {

        }

        /// <summary>
        /// The community's rewards (redeemed ones with IsRedeemed; one reward with RewardId) and the
        /// user's points; on failure the view carries ErrorMessage.
        /// </summary>
        public async Task<RewardsView> GetCommunityRewards(RewardsView input)
        {
            try
            {
                RewardsViewObj obj = new RewardsViewObj();
                obj.RewardsView = input;
                string serializedJson = await Post("Reward/GetCommunityRewards", obj);
                return JsonConvert.DeserializeObject<RewardsViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return new RewardsView { ErrorMessage = "Sorry something went wrong with getting rewards" };
            }
        }

        /// <summary>
        /// A page of the user's points statement; null on failure.
        /// </summary>
        public async Task<CurrentMemberRewardsView> GetRewardByUser(RewardsView input)
        {
            try
            {
                RewardsViewObj obj = new RewardsViewObj();
                obj.RewardsView = input;
                string serializedJson = await Post("Reward/GetRewardByUser", obj);
                return JsonConvert.DeserializeObject<CurrentMemberRewardsViewResultObj>(serializedJson).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Spends the user's points on the reward: "Success" or the message of the failure.
        /// </summary>
        public async Task<string> RedeemReward(RewardsView input)
        {
            try
            {
                RewardsViewObj obj = new RewardsViewObj();
                obj.RewardsView = input;
                string serializedJson = await Post("Reward/RedeemReward", obj);
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while redeeming the reward";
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
