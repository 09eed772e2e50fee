/*
 * Checks the request-payment and refund validators: complete input returns "Success". Each later
 * step clears one more field without restoring the earlier ones, so each message shows which check
 * wins when several fail. With amount 0, an empty merchant and a null name list, the request
 * validator reports players, ahead of merchant and then amount.
 */
using System.Collections.Generic;
using RenraRix.Common;
using Xunit;

namespace RenraRix.Tests
{
    public class PaymentRulesTests
    {
        [Fact]
        public void RequestPayment_NeedsPlayersMerchantAndAmount()
        {
            var input = new RequestPaymentInputModelForGP { nameList = new List<string> { "a" }, MerchantId = "m1", RequestAmount = 5 };
            Assert.Equal("Success", RequestPaymentUtility.IsValidRequestPaymentDetails(input));
            input.RequestAmount = 0;
            Assert.Equal("Please insert valid request amount", RequestPaymentUtility.IsValidRequestPaymentDetails(input));
            input.MerchantId = "";
            Assert.Equal("Please select Merchant", RequestPaymentUtility.IsValidRequestPaymentDetails(input));
            input.nameList = null;
            Assert.Equal("Please select players", RequestPaymentUtility.IsValidRequestPaymentDetails(input));
        }

        [Fact]
        public void RefundPayment_NeedsPlayersAndAmount()
        {
            var input = new RefundPaymentInputModelForGP { TeamMembers = new[] { "a" }, RefundAmount = 5 };
            Assert.Equal("Success", RefundPaymentUtility.IsValidRefundPaymentDetails(input));
            input.RefundAmount = 0;
            Assert.Equal("Please insert valid refund amount", RefundPaymentUtility.IsValidRefundPaymentDetails(input));
            input.TeamMembers = null;
            Assert.Equal("Please select players", RefundPaymentUtility.IsValidRefundPaymentDetails(input));
        }
    }
}
