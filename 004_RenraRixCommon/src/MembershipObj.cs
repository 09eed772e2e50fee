/*
 * Data shapes for listing memberships and buying membership products. DisplayMembershipView_mobile
 * returns a member's memberships, sign-up items and errors, and MembershipProduct describes one
 * product. MembershipProductInputForMobile carries a product selection with community and group
 * identifiers. MembershipPayGateDetails adds keys, a discount and totals to the
 * ProcessPayGateInput payment fields, and MembershipData pairs it with a product input; each Obj
 * class wraps one object.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common


{
	public class DisplayMembershipView_mobile
	{
		public List<string> Errors { get; set; }

		public List<MyMembershipView> MyMembershipList { get; set; }

		public List<SignupItem> MembershipSignupList { get; set; }

		/// <summary>
		/// Errors and MyMembershipList start as empty lists so results can be added directly;
		/// MembershipSignupList is not set here and stays null until assigned.
		/// </summary>
		public DisplayMembershipView_mobile()
		{
			this.Errors = new List<string>();
			this.MyMembershipList = new List<MyMembershipView>();
		}

	}

	public class MyMembershipView
	{
		public string ProductId { get; set; }

		public string ProductName { get; set; }

		public string ProductType { get; set; }

		/// <summary>
		/// Purchase and expiry dates are strings here, while MembershipProduct keeps its dates as
		/// nullable DateTime, so moving between the two needs a format conversion.
		/// </summary>
		public string PurchasedDate { get; set; }

		public string ExpiryDate { get; set; }

		public bool IsAutoRenew { get; set; }

		public double? Price { get; set; }

		public string StripeSubscriptionId { get; set; }
	}


	public class MembershipProduct
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public double? Price { get; set; }

		public string Type { get; set; }

		public bool IsRecursOnFixedDate { get; set; }

		public int? RenewDay { get; set; }

		public int? RenewMonth { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? ExpiryDate { get; set; }

		public bool IsProRata { get; set; }

		public string PaymentRecipientId { get; set; }

		public string StripePlanId { get; set; }

		public string GroupId { get; set; }

		public string MembershipType { get; set; }

		public MembershipProduct()
		{
		}

	}

	public class MembershipProductInputForMobile
	{

		public List<MembershipProduct> Products { get; set; }

		public string ProductId { get; set; }

		public string CommunityId { get; set; }

		public string Username { get; set; }

		public List<string> ProductList { get; set; }

		public string GpId { get; set; }

		public string GpmId { get; set; }

		public string SubCommunityId { get; set; }

		/// <summary>
		/// An instance built with this constructor has empty, non-null Products and ProductList.
		/// </summary>
		public MembershipProductInputForMobile()
		{
			this.Products = new List<MembershipProduct>();
			this.ProductList = new List<string>();
		}
	}

	public class MembershipProductInputForMobileObj
	{
		public MembershipProductInputForMobile membershipProductInputForMobile { get; set; }
	}
	/// <summary>
	/// Inherits MerchantId, Amount, CardNumber, Comments and PaymentSheetAmount from
	/// ProcessPayGateInput, plus whatever BaseCommunityInput declares; the constructor initialises
	/// only productList.
	/// </summary>
	public class MembershipPayGateDetails : ProcessPayGateInput
	{
		public string StripePublishKey { get; set; }

		public string StripeAccessToken { get; set; }

		public double? DiscountAmount { get; set; }

		public double? TotalAmount { get; set; }

		public List<MembershipProduct> productList { get; set; }
		public string ProductIdList { get; set; }

		public string SUGroupId { get; set; }

		public string ExpiryDate { get; set; }

		public bool IsFreeProduct { get; set; }

		public bool IsForCommunity { get; set; }

		public string StripeToken { get; set; }

		public MembershipPayGateDetails()
		{
			productList = new List<MembershipProduct>();
		}
	}

	public class ProcessPayGateInput : BaseCommunityInput
	{
		public string MerchantId { get; set; }

		/// <summary>
		/// Amount and PaymentSheetAmount are plain double, so unlike the nullable amounts in
		/// MembershipPayGateDetails they default to 0 rather than null.
		/// </summary>
		public double Amount { get; set; }

		public string CardNumber { get; set; }

		public string StripeToken { get; set; }

		public string Comments { get; set; }

		public double PaymentSheetAmount { get; set; }

	}
	public class MembershipPayGateDetailsObj
	{
		public MembershipPayGateDetails membershipPayGateDetails { get; set; }
	}

	public class MembershipData
	{
		public MembershipPayGateDetails MembershipPayGateDetails { get; set; }

		public MembershipProductInputForMobile MembershipProductInputForMobile { get; set; }
	}
}
