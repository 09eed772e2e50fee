using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Signup sheets of ladders and tournaments: a member signs up or is signed up, leaves, is moved
    /// between signed-up and overflow, and the sheet is paused or resumed. Each call answers the
    /// server's Result text ("Success" or its message), or an apology when the call fails.
    /// </summary>
    public class SignupSheetServices
    {
        const string FailedMessage = "Sorry something went wrong!!";

        public SignupSheetServices()
        {

        }

        public async Task<string> AddPlayerSignup(SignupSheetInputModel input)
        {
            return await Post("SignupSheet/AddPlayerSignup", new SignupSheetInputObject { SignupSheetInputModel = input });
        }

        public async Task<string> RemovePlayer(SignupSheetInputModel input)
        {
            return await Post("SignupSheet/RemovePlayer", new SignupSheetInputObject { SignupSheetInputModel = input });
        }

        public async Task<string> ChangeState(SignupSheetInputModel input)
        {
            return await Post("SignupSheet/ChangeState", new SignupSheetInputObject { SignupSheetInputModel = input });
        }

        public async Task<string> MoveToOverFlow(MovePlayersInputModel input)
        {
            return await Post("SignupSheet/MoveToOverFlow", new MovePlayersInputObject { MovePlayersInputModel = input });
        }

        public async Task<string> MoveToSignedUp(MovePlayersInputModel input)
        {
            return await Post("SignupSheet/MoveToSignedUp", new MovePlayersInputObject { MovePlayersInputModel = input });
        }

        /// <summary>
        /// Posts the wrapped input to the route under ServiceHelper.ServiceUrl and returns the
        /// reply's Result text.
        /// </summary>
        static async Task<string> Post(string route, object input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
                string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
                ReturnResult m = JsonConvert.DeserializeObject<ReturnResult>(serializedJson);
                return m.Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }
    }
}
