using Newtonsoft.Json;
using RenraRix.Common.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Memberships: the community's membership products and the member's own, one product's
    /// detail, the pay-gates before buying or signing up, the hosted subscription page, cancelling,
    /// and the admin's handling of applications. Lists and views come back null when the call
    /// fails; text answers give an apology; admin actions give an OperationResult with the reason.
    /// </summary>
    public class MembershipService
    {
        const string FailedMessage = "Sorry something went wrong!!";

        public MembershipService()
        {

        }

        public async Task<List<DisplayMembershipList>> MembershipList(BaseCommunityInput input)
        {
            try
            {
                return await Post<List<DisplayMembershipList>>("Membership/MembershipList", new BaseCommunityInputObj { BaseCommunityInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<DisplayMembershipProduct> MembershipDisplay(DisplayMembershipInput input)
        {
            try
            {
                return await Post<DisplayMembershipProduct>("Membership/MembershipDisplay", new { DisplayMembershipInput = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Buys the products of the pay-gate; the answer is "Success" or the reason it failed.
        /// </summary>
        public async Task<string> MembershipPayGate(MembershipPayGateDetails input)
        {
            try
            {
                return (await Post<ReturnResult>("Membership/MembershipPayGate", new MembershipPayGateDetailsObj { membershipPayGateDetails = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        /// <summary>
        /// Ends the member's membership of the product (or its subscription); the answer is the text
        /// to show, empty when the call fails.
        /// </summary>
        public async Task<string> MembershipDelete(string productId, string communityId, string username)
        {
            try
            {
                return (await Post<ReturnResult>("Membership/MembershipDelete", new { MembershipDeleteInput = new { ProductId = productId, CommunityId = communityId, Username = username } })).Result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The address of the page where the member updates the subscription's payment details;
        /// empty when the call fails.
        /// </summary>
        public async Task<string> GetStripeSubscriptionLink(GetStripeSubscriptionLinkInput input)
        {
            try
            {
                return (await Post<ReturnResult>("Membership/GetStripeSubscriptionLink", new { GetStripeSubscriptionLinkInput = input })).Result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The member cancels their own membership, at once or at the end of the period.
        /// </summary>
        public async Task<OperationResult> CancelUserMembership(CancelMembershipInput input, bool cancelImmediately)
        {
            try
            {
                return await Post<OperationResult>("Membership/CancelUserMembership", new { CancelMembershipInput = input, CancelImmediately = cancelImmediately });
            }
            catch (Exception)
            {
                return new OperationResult { ExceptionMessage = FailedMessage };
            }
        }

        /// <summary>
        /// Cancels a pending membership application made from a signup.
        /// </summary>
        public async Task<string> CancelMembership(CancelUserMembership input)
        {
            try
            {
                return (await Post<ReturnResult>("Membership/CancelMembership", new { CancelUserMembership = input })).Result;
            }
            catch (Exception)
            {
                return FailedMessage;
            }
        }

        /// <summary>
        /// The pay-gate of the memberships a signup requires; its Errors say why the member cannot
        /// go on.
        /// </summary>
        public async Task<MembershipPayGateDetails> GetMembershipSUPayGate(MembershipProductInputForMobile input)
        {
            try
            {
                return await Post<MembershipPayGateDetails>("Membership/GetMembershipSUPayGate", new MembershipProductInputForMobileObj { membershipProductInputForMobile = input });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<GetPageOfUserMembershipsResponse>> GetPageOfUserMemberships(GetPageOfUserMembershipsInput input)
        {
            try
            {
                return await Post<List<GetPageOfUserMembershipsResponse>>("Membership/GetPageOfUserMemberships", new { GetPageOfUserMembershipsInput = input }) ?? new List<GetPageOfUserMembershipsResponse>();
            }
            catch (Exception)
            {
                return new List<GetPageOfUserMembershipsResponse>();
            }
        }

        public async Task<OperationResult> ApproveMembershipApplications(MultipleUserMembershipAdminActionInput input)
        {
            try
            {
                return await Post<OperationResult>("Membership/ApproveMembershipApplications", new { MultipleUserMembershipAdminActionInput = input });
            }
            catch (Exception)
            {
                return new OperationResult { ExceptionMessage = FailedMessage };
            }
        }

        public async Task<OperationResult> RejectMembershipApplications(MultipleUserMembershipAdminRejectInput input)
        {
            try
            {
                return await Post<OperationResult>("Membership/RejectMembershipApplications", new { MultipleUserMembershipAdminRejectInput = input });
            }
            catch (Exception)
            {
                return new OperationResult { ExceptionMessage = FailedMessage };
            }
        }

        public async Task<OperationResult> CancelMultipleUserMemberships(MultipleUserMembershipAdminCancelInput input)
        {
            try
            {
                return await Post<OperationResult>("Membership/CancelMultipleUserMemberships", new { MultipleUserMembershipAdminCancelInput = input });
            }
            catch (Exception)
            {
                return new OperationResult { ExceptionMessage = FailedMessage };
            }
        }

        /// <summary>
        /// Posts the wrapped input to the route under ServiceHelper.ServiceUrl and reads the reply
        /// as T; an empty or foreign reply gives null or throws, which the callers above catch.
        /// </summary>
        static async Task<T> Post<T>(string route, object input)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(serializedJson);
        }
    }
}
