/*
 * Calls the payment routes of the service at ServiceHelper.ServiceUrl for a community's merchants
 * and member payments. Most methods hand a wrapped or bare input to Post and read Result from a
 * RequestPaymentResult. RemoveMerchant builds its own client and puts its arguments in the path,
 * and GetCommuinityMerchants returns a whole MerchantListView. Nothing is shared between calls:
 * each one builds a new HttpClient, and any exception, from the network or from a null reply, is
 * caught in the calling method.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// A community's payment receivers (merchants) and the requests, credits and refunds an
    /// administrator makes for members. The string methods return the server's Result text, which
    /// is "Success" when the call went through, or a fixed apology when anything throws.
    /// </summary>
    public class MerchantServices
    {
        /// <summary>
        /// Holds no state, so any instance serves every call.
        /// </summary>
        public MerchantServices()
        {

        }

        public async Task<MerchantListView> GetCommuinityMerchants(BaseCommunityInput input)
        {
            // Made before the call so the catch branch has a view to add its error to.
            MerchantListView model = new MerchantListView();
            try
            {
                BaseCommunityInputObj obj = new BaseCommunityInputObj();
                obj.BaseCommunityInput = input;
                MerchantListResult m = JsonConvert.DeserializeObject<MerchantListResult>(await Post("Payment/GetCommuinityMerchants", obj));
                // An empty reply makes m null and this line throws, so the fresh view carries the
                // error; a reply without this key returns null instead.
                model = m.GetCommuinityMerchants;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong while getting merchants");
            }
            return model;
        }

        public async Task<string> AddMerchant(AddMerchantInputModel input)
        {
            try
            {
                AddMerchantModelObject obj = new AddMerchantModelObject();
                obj.AddMerchantModel = input;
                // A reply that deserializes to null throws here and gives the apology below.
                return JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Payment/AddMerchant", obj)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong with adding merchant process";
            }
        }

        /// <summary>
        /// The user name, community id and merchant id travel in the URL path, in that order.
        /// </summary>
        public async Task<string> RemoveMerchant(string userName, string communityId, string merchantId)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // With arguments ann, c1 and m9 the route is RemoveMerchant/ann/c1/m9, with no
                // Payment/ prefix; the body is the fixed plain text "data".
                string serializedJson = await (await client.PostAsync("RemoveMerchant/" + userName + "/" + communityId + "/" + merchantId, new StringContent("data"))).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<RequestPaymentResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while removing merchant";
            }
        }

        /// <summary>
        /// Unlike AddMerchant, the input is posted bare, with no wrapper object; RequestPayment and
        /// RefundPayment do the same.
        /// </summary>
        public async Task<string> CreditPayment(CreditPaymentModelForMobile input)
        {
            try
            {
                return JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Payment/CreditPayment", input)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        public async Task<string> RequestPayment(RequestPaymentModelForMobile input)
        {
            try
            {
                return JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Payment/RequestPayment", input)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        public async Task<string> RefundPayment(RefundPaymentModelForMobile input)
        {
            try
            {
                return JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Payment/RefundPayment", input)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        /// <summary>
        /// Posts the wrapped input as JSON to the route under ServiceHelper.ServiceUrl and returns
        /// the reply's text.
        /// </summary>
        static async Task<string> Post(string route, object obj)
        {
            // A new client per call, with no timeout set here beyond HttpClient's default.
            HttpClient client = new HttpClient();
            // Relative routes resolve against BaseAddress by URI rules, so ServiceUrl needs a
            // trailing slash to keep its last path segment.
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            // The status code is not checked: an error body comes back as text, and the caller's
            // deserializing decides what it yields.
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
