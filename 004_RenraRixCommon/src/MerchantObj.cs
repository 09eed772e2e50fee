/*
 * Request, result and view shapes for merchants, member credits, refunds and payment history.
 * Credit and refund inputs arrive wrapped in CreditPaymentModelForMobile or
 * RefundPaymentModelForMobile, and the matching static validator checks them and returns a message
 * string. History views nest as lists: MyMerchantLogListView holds UserPaymentLogs, and each of
 * those holds PaymentLog entries. The mobile views hold per-merchant balances or one page of
 * PaymentLog entries. Constructors pre-create the list members so they start empty rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
namespace RenraRix.Common
{
	public class AddMerchantInputModel
	{
		public string NewMerchant { get; set; }

		public string NewMerchantName { get; set; }

		public string CurrentUser { get; set; }

		public string CommunityId { get; set; }

		public string Email { get; set; }

		public string StripeEmail { get; set; }

	}
	public class AddMerchantModelObject
	{
		public AddMerchantInputModel AddMerchantModel { get; set; }
	}

	public class CreditPaymentInputModel
	{
		public string CurrentUser { get; set; }

		public string RavenId { get; set; }

		public List<string> nameList { get; set; }

		public string MerchantId { get; set; }

		public double CreditAmount { get; set; }

		public string CreditComment { get; set; }

		public string ActivityName { get; set; }

		public ActivityType ActivityType { get; set; }

		public string DateTimeString { get; set; }

		public string FixtureId { get; set; }

		public string InnerName { get; set; }

		public string InnerId { get; set; }

	}

	public class CreditPaymentModelForMobile
	{
		public CreditPaymentInputModel CreditPaymentDetail { get; set; }

	}

	public class  CreditPaymentMobileUtility
	{
		/// <summary>
		/// Checks the fields in a fixed order and returns the first failing message, or "Success"
		/// when all pass, so callers must compare the returned text. Example: with nameList null
		/// and CreditAmount 0, the result is "Please select players". An empty nameList passes,
		/// since only null is tested. Any non-zero amount passes the amount check, including -5. A
		/// null CreditPaymentDetail throws NullReferenceException on the first access.
		/// </summary>
		public static string IsValidCreditPaymentDetails(CreditPaymentInputModel CreditPaymentDetail)
		{
			if (CreditPaymentDetail.nameList == null)
				return "Please select players";
			if (String.IsNullOrEmpty(CreditPaymentDetail.MerchantId))
				return "Please select Merchant";
			if (CreditPaymentDetail.CreditAmount == 0)
				return "Please insert valid credit amount";
			if (String.IsNullOrEmpty(CreditPaymentDetail.CreditComment))
				return "Please insert credit comment";
			return "Success";
		}
	}
	
	public class MerchantListItem
	{
		public bool IsAdministrator { get; set; }

		public bool IsMember { get; set; }

		public string MerchantId { get; set; }

		public string UserId { get; set; }

		public string EmailAddress { get; set; }

		public string CurrentEmail { get; set; }

		public string Name { get; set; }

		public MerchantState State { get; set; }

		public bool hasStripe { get; set; }

		public DateTime JoinedOn { get; set; }

	}

	public class MerchantListView : BaseCommunityView
	{
		public IList<MerchantListItem> Merchants { get; set; }

		public IList<SelectListItem> Administrators { get; set; }

		public List<MemberListItem> PagedMerchants { get; set; }

		public string NewMerchant { get; set; }

		public bool IsPrimaryContact { get; set; }

		public MerchantListView()
		{
			// Merchants and Administrators start empty; PagedMerchants and NewMerchant are left
			// unset.
			this.Merchants= new List<MerchantListItem>();
            this.Administrators = new List<SelectListItem>();
        }
	}

	public class MerchantListObj{
		public string MerchantList { get; set; }
	}

	public class MyMerchantLogListView : BaseCommunityView
	{
		public IList<UserPaymentLogs> UserPaymentLogs { get; set; }

		public string MerchantId { get; set; }

		public MyMerchantLogListView()
		{
			this.UserPaymentLogs = new List<UserPaymentLogs>();
			// The base constructor runs first, so this assignment replaces whatever Errors it set
			// with a fresh empty list.
			base.Errors = new List<string>();
		}
	}

	public class UserPaymentLogs
	{
		public int CurrentPageNumber { get; set; }

		public int CurrentPageSize { get; set; }

		public int RemainingCount { get; set; }

		public string MemberName { get; set; }

		public string MemberId { get; set; }

		public double TotalAmount { get; set; }

		public IList<PaymentLog> PaymentLogs { get; set; }

		public UserPaymentLogs()
		{
			this.PaymentLogs = new List<PaymentLog>();
		}
	}

	public class PaymentLog
	{
		public string PaymentId { get; set; }

		public string CommunityId { get; set; }

		public string CommunityName { get; set; }

		public DateTime PaymentDate { get; set; }

		public string Description { get; set; }

		public TransactionType Type { get; set; }

		public UserPaymentStatus Status { get; set; }

		public PaymentGatewayType GatewayType { get; set; }

		public ActivityType ActivityType { get; set; }

		public double Amount { get; set; }

		/// <summary>
		/// The balances before and after are stored with each entry, and nothing in this class ties
		/// them to Amount, so any consistency has to come from whoever fills them.
		/// </summary>
		public double BalanceBeforeUpdate { get; set; }

		public double BalanceAfterUpdate { get; set; }

		public string MerchantName { get; set; }

		public string MerchantId { get; set; }

		public string MemberName { get; set; }

		public string MemberId { get; set; }

		public bool IsOutstanding { get; set; }

		/// <summary>
		/// These string forms sit beside the ActivityType and Status enum values and are set
		/// separately; nothing here keeps them in step.
		/// </summary>
		public string ActivityTypeString { get; set; }

		public string PaymentSatatusString { get; set; }

		public string ActivityName { get; set; }

		public bool IsCancelled { get; set;}
	}

	public class MyPaymentsLogListViewForMobile : BaseCommunityView
	{
		public IList<MerchantwisePaymentLogForMobile> MerchantwiseLogs { get; set; }

		public string CurrentMemberId { get; set; }

		public MyPaymentsLogListViewForMobile()
		{
			this.MerchantwiseLogs = new List<MerchantwisePaymentLogForMobile>();
		}
	}

	public class MerchantwisePaymentLogForMobile
	{
		public string MerchantId { get; set; }

		public string MerchantEmailAddress { get; set; }

		public string MerchantName { get; set; }

		/// <summary>
		/// BalanceForMerchant and StripePublishableKey also appear in PaymentLogViewForMobile.
		/// </summary>
		public double BalanceForMerchant { get; set; }

		public string StripePublishableKey { get; set; }
	}

	public class PaymentLogViewForMobile : BaseCommunityView
	{
		public IList<PaymentLog> Log { get; set; }

		public int CurrentPageNumber { get; set; }

		public int CurrentPageSize { get; set; }

		public int RemainingCount { get; set; }

		public double BalanceForMerchant { get; set; }

		public string StripePublishableKey { get; set; }

		public PaymentLogViewForMobile()
		{
			this.Log = new List<PaymentLog>();
		}
	}

	public class PaymentNavigation
	{
		public string MemberId { get; set; }


		/// <summary>
		/// These are public fields rather than auto-properties, both false by default; nothing in
		/// this class prevents both being true at once.
		/// </summary>
		public bool IsFromMyMerchant = false;
		public bool IsFromMyPayment = false;
		public string memberName { get; set; }


	}

	public class RefundPaymentInputModel
	{
		public string CurrentUser { get; set; }

		public string RavenId { get; set; }

		public string InnerId { get; set; }

		public string InnerName { get; set; }

		public string FixtureId { get; set; }

		public string DateTimeString { get; set; }

		public string[] Members { get; set; }

		public string MerchantId { get; set; }

		public double RefundAmount { get; set; }

		public string RefundComment { get; set; }

		public ActivityType ActivityType { get; set; }

	}

	public class RefundPaymentModelForMobile
	{
		public RefundPaymentInputModel RefundPaymentDetail { get; set; }

	}

	public class RefundPaymentUtilityForMobile

	{
		/// <summary>
		/// Checks only Members for null and RefundAmount for exactly 0, in that order. MerchantId
		/// and RefundComment are not checked, so a request with an empty MerchantId and Members set
		/// to an empty array still returns "Success".
		/// </summary>
		public static string IsValidRefundPaymentDetails(RefundPaymentInputModel RefundPaymentDetail)
		{
			if (RefundPaymentDetail.Members == null)
				return "Please select players";

			if (RefundPaymentDetail.RefundAmount == 0)
				return "Please insert valid refund amount";

			return "Success";
		}
	}



}
