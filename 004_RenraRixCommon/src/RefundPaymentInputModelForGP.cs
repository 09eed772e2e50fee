/*
 * Input for refunding payments for a group play. RefundPaymentUtility rejects it when TeamMembers
 * is null or RefundAmount is exactly zero, returning "Success" otherwise. An empty TeamMembers
 * array or a negative amount passes both checks.
 */
namespace RenraRix.Common
{
	public class RefundPaymentInputModelForGP
	{
		public RefundPaymentInputModelForGP()
		{
		}
		public string CurrentUser { get; set; }
		public string RavenId { get; set; }
		public string GroupPlayManagerId { get; set; }
		public string GroupPlayManagerName { get; set; }
		public string FixtureId { get; set; }
		public string DateTimeString { get; set; }
		public string[] TeamMembers { get; set; }
		public string MerchantId { get; set; }
		public double RefundAmount { get; set; }
		public string RefundComment { get; set; }
	}
}
