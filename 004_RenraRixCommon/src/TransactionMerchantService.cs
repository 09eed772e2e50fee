/*
 * Client calls to a remote payment service whose base address comes from ServiceHelper.ServiceUrl.
 * Each method wraps its input in a request object, posts it as JSON to one route, parses the reply
 * into a result type and takes one property or its Result text. Failures are caught per method:
 * the view-model methods add an error text to a fresh model, most string methods return a fallback
 * message or an empty string, and MyPaymentsTransactions returns null. The instance methods each
 * build their own HttpClient, while the static methods at the end share the Post helper. No state
 * is kept between calls, so they can run in any order.
 */
using Newtonsoft.Json;
using RenraRix.Common.Models.Payments;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Holds no fields. Every request depends only on its arguments and on
    /// ServiceHelper.ServiceUrl, read at call time.
    /// </summary>
    public class TransactionMerchantService
    {
        public TransactionMerchantService()
        {

        }

        /// <summary>
        /// Posts the member query to Merchant/GetTransactionForMember and returns the
        /// GetTransactionForMember part of the reply. If the reply parses but that part is absent,
        /// model becomes null and null is returned without an error entry.
        /// </summary>
        public async Task<MyMerchantLogListView> GetTransactionForMember(GetMemberInput input)
        {
            MyMerchantLogListView model = new MyMerchantLogListView();
            // Any throw inside, including a failed request, unparsable JSON or a null parsed
            // reply, leaves model as the empty instance built above.
            try
            {
                GetTransactionForMemberInputObject obj = new GetTransactionForMemberInputObject();
                obj.GetTransactionForMemberInputModel = input;

                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                    // The route is relative to BaseAddress, so with a base ending in a slash it
                    // resolves to that base plus "Merchant/GetTransactionForMember".
                    string serializedJson = (await client.PostAsync("Merchant/GetTransactionForMember", content)).Content.ReadAsStringAsync().Result;

                    MemberTransectionResult m = JsonConvert.DeserializeObject<MemberTransectionResult>(serializedJson);
                    model = m.GetTransactionForMember;
            }
            catch (Exception)
            {
                // Callers detect failure only through this entry in Errors, because the model is
                // otherwise empty.
                model.Errors.Add("Sorry something went wrong with getting member detail process");
            }
            return model;
        }


        /// <summary>
        /// Posts to Member/GetTransactionForMerchant, under the Member prefix rather than Merchant.
        /// The input is sent under the GetTransactionForMerchantInputModel property, and the
        /// returned model or its Errors entry follows the same pattern as GetTransactionForMember.
        /// </summary>
        public async Task<PaymentLogViewForMobile> GetTransactionForMerchant(GetPaymentInput input)
        {
            PaymentLogViewForMobile model = new PaymentLogViewForMobile();

            try
            {
                GetPaymentInputObject obj = new GetPaymentInputObject();
                obj.GetTransactionForMerchantInputModel = input;

                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                    string serializedJson = (await client.PostAsync("Member/GetTransactionForMerchant", content)).Content.ReadAsStringAsync().Result;

                    paymentResult m = JsonConvert.DeserializeObject<paymentResult>(serializedJson);
                    model = m.GetTransactionForMerchant;
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong While getting Transaction For Merchant ");
            }

            return model;
        }

        /// <summary>
        /// Sends its arguments in the route path instead of a JSON body. For username "ann" and id
        /// "7", it posts to "GetMerchantsForMember/ann/7". The values are concatenated as given.
        /// </summary>
        public async Task<MyPaymentsLogListViewForMobile> GetMerchantsForMember(string username, string id)
        {

            MyPaymentsLogListViewForMobile DCV = new MyPaymentsLogListViewForMobile();
            // The client is set up before the try, so an exception from building the Uri here goes
            // to the caller instead of becoming an entry in Errors.
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Plain-text body with a fixed payload. The server reads the request from the path,
            // and this content only gives PostAsync something to send.
            StringContent content = new StringContent("data");
            try
            {
                string serializedJson = (await client.PostAsync("GetMerchantsForMember/" + username + "/" + id, content)).Content.ReadAsStringAsync().Result;
                paymentListResult m = JsonConvert.DeserializeObject<paymentListResult>(serializedJson);
                DCV = m.GetMerchantsForMember;
            }
            catch (Exception)
            {
                DCV.Errors.Add("Sorry something went wrong While getting  Payment Details");
            }
            return DCV;
        }


        /// <summary>
        /// Sends the payment under MakePaymentDetail to Merchant/MakePayment. On an exception it
        /// returns a fixed apology string, so callers cannot tell a network failure from a server
        /// message by type.
        /// </summary>
        public async Task<string> MakePayment(MakePaymentMerchantInput input)
        {
            try
            {
                string result;
                MakePaymentMerchantInputObject obj = new MakePaymentMerchantInputObject();
                obj.MakePaymentDetail = input;

                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                    string serializedJson = (await client.PostAsync("Merchant/MakePayment", content)).Content.ReadAsStringAsync().Result;

                    RequestPaymentResult m = JsonConvert.DeserializeObject<RequestPaymentResult>(serializedJson);
                    // Whichever branch runs, result is then reassigned, so the returned value is
                    // always m.Result.
                    if (m.Result == "Success")
                    {
                        result = "Payment Success!!";
                    }
                    else
                    {
                        result = m.Result;
                    }
                    result = m.Result;
                return result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }

        }

        /// <summary>
        /// As with MakePayment, the returned string ends up as the server's Result text, because
        /// the line after the branch overwrites its value.
        /// </summary>
        public async Task<string> RequestPayment(RequestPaymentInput input)
        {
            try
            {
                // Assigned on every path before the return, which is what the compiler needs to
                // allow returning it.
                string result;
                RequestPaymentMerchantInputObject obj = new RequestPaymentMerchantInputObject();
                obj.RequestPaymentDetail = input;

                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                    string serializedJson = (await client.PostAsync("Merchant/RequestPayment", content)).Content.ReadAsStringAsync().Result;
                    RequestPaymentResult m = JsonConvert.DeserializeObject<RequestPaymentResult>(serializedJson);
                    if (m.Result == "Success")
                    {
                        result = "Payment Success!!";
                    }
                    else
                    {
                        result = "Sorry something went wrong!!";
                    }
                    result = m.Result;
                return result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }

        }

        /// <summary>
        /// Cancels through Merchant/CancelPaymentbyMerchant. Unlike the two methods above, it
        /// returns fixed texts only and never passes on the server's Result text.
        /// </summary>
        public async Task<string> CanelPayment(CancelPaymentInput input)
        {
            try
            {

                CancelPaymentbyMerchantInputObject obj = new CancelPaymentbyMerchantInputObject();
                obj.CancelPaymentbyMerchantDetail = input;

                    HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                    string serializedJson = (await client.PostAsync("Merchant/CancelPaymentbyMerchant", content)).Content.ReadAsStringAsync().Result;

                    CancelPaymentResult m = JsonConvert.DeserializeObject<CancelPaymentResult>(serializedJson);

                    // Only an exact "Success" yields the confirmation; any other Result, including
                    // null, gets the contact message.
                    if (m.Result == "Success")
                    {
                        return "Payment has been cancelled.";
                    }
                    else
                    {
                        return "Unable to cancel this charge. Contact team@clubpay.example for help.";
                    }
                    
            }
            catch (Exception)
            {
                return "Sorry something went wrong while canceling Payment.";
            }
        }


        /// <summary>
        /// Requests a payment's details through a path of username, community id and transaction
        /// id, for example "GetRequestedPaymentDetail/ann/3/15", and returns the
        /// GetRequestedPaymentDetail part of the reply.
        /// </summary>
        public async Task<MakePaymentModel> GetRequestedPaymentDetail(string username, string Communityid, string TransactionId)
        {

            MakePaymentModel DCV = new MakePaymentModel();
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            StringContent content = new StringContent("data");
            try
            {
                string serializedJson = (await client.PostAsync("GetRequestedPaymentDetail/" + username + "/" + Communityid + "/" + TransactionId, content)).Content.ReadAsStringAsync().Result;
                MakePaymentModelresultObj m = JsonConvert.DeserializeObject<MakePaymentModelresultObj>(serializedJson);
                DCV = m.GetRequestedPaymentDetail;
            }
            catch (Exception)
            {

            }
            return DCV;
        }




        /// <summary>
        /// Static and independent of any instance. It posts the fixture payment to
        /// League/FixturePayment and returns the server's Result text unchanged.
        /// </summary>
        public static async Task<string> FixturePayment(ProcessPayGateInputForFixtures input)
        {
            try
            {
                ProcessPayGateInputForFixturesObj obj = new ProcessPayGateInputForFixturesObj();
                obj.ProcessPayGateInputForFixtures = input;
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                string serializedJson = (await client.PostAsync("League/FixturePayment", content)).Content.ReadAsStringAsync().Result;
                // Parsed into CancelPaymentResult only to read its Result field; no cancellation
                // takes place here.
                CancelPaymentResult m = JsonConvert.DeserializeObject<CancelPaymentResult>(serializedJson);

                return m.Result;
            }
            catch (Exception)
            {
                // Differs from the other fallbacks in this class, so callers comparing against a
                // failure text must match this exact string.
                return "Something went wrong";
            }
        }


        /// <summary>
        /// The current user's balances and transactions in a community, or null when the call
        /// fails (callers then stay where they are).
        /// </summary>
        public static async Task<MyTransactions> MyPaymentsTransactions(PaymentTransactionInput input)
        {
            try
            {
                // The same wrapper type serves MyPaymentsTransactions, CreditUsers and DebitUsers;
                // only the route sent to Post differs.
                PaymentTransactionInputObject obj = new PaymentTransactionInputObject();
                obj.PaymentTransactionInput = input;
                string serializedJson = await Post("Merchant/MyPaymentsTransactions", obj);
                MyPaymentsTransactionsResult m = JsonConvert.DeserializeObject<MyPaymentsTransactionsResult>(serializedJson);
                // A reply without this property also yields null, the same as the failure case.
                return m.MyPaymentsTransactions;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The merchant (the current user) credits each member in MembersToCredit. Returns the
        /// message to show; an empty string when the call fails.
        /// </summary>
        public static async Task<string> CreditUsers(PaymentTransactionInput input)
        {
            try
            {
                PaymentTransactionInputObject obj = new PaymentTransactionInputObject();
                obj.PaymentTransactionInput = input;
                // Post is awaited and its text parsed in one expression. A failed request or a
                // body that does not parse throws and ends in the empty-string return.
                RequestPaymentResult m = JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Merchant/CreditUsers", obj));
                // Replaces "Success" with a display message; any other Result is shown to the user
                // as the server sent it.
                return m.Result == "Success" ? "Users successfully credited" : m.Result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The merchant (the current user) charges each member in MembersToDebit. Returns the
        /// message to show; an empty string when the call fails.
        /// </summary>
        public static async Task<string> DebitUsers(PaymentTransactionInput input)
        {
            try
            {
                PaymentTransactionInputObject obj = new PaymentTransactionInputObject();
                obj.PaymentTransactionInput = input;
                // Mirrors CreditUsers except for the route and the success message, so a change to
                // one usually belongs in the other as well.
                RequestPaymentResult m = JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Merchant/DebitUsers", obj));
                return m.Result == "Success" ? "Users successfully debited" : m.Result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The current user pays a merchant with a card token. Returns the message to show; an
        /// empty string when the call fails.
        /// </summary>
        public static async Task<string> PayAMerchant(MakePaymentMerchantInputModel input)
        {
            try
            {
                MakePaymentMerchantInputModelObject obj = new MakePaymentMerchantInputModelObject();
                obj.PayAMerchantDetail = input;
                // The input travels under the PayAMerchantDetail property of its wrapper. That
                // name is the key the JSON body carries.
                RequestPaymentResult m = JsonConvert.DeserializeObject<RequestPaymentResult>(await Post("Merchant/PayAMerchant", obj));
                return m.Result == "Success" ? "Payment Success!!" : m.Result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Posts the wrapped input as JSON to the route under ServiceHelper.ServiceUrl and returns
        /// the reply's text.
        /// </summary>
        static async Task<string> Post(string route, object obj)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Serializes the wrapper object, not the bare input, so the body's top-level key is
            // the wrapper's property name, such as PaymentTransactionInput.
            StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }




    }
}
