/*
 * A user's payment for a competition: its status text and its price.
 */
namespace RenraRix.Common
{
    public class UserCompetitionPaymentDocument
    {
        public string PaymentStatus { get; set; }
        public double Price { get; set; }
    }
}
