/*
 * Models for in-app purchases and subscriptions. They cover the subscription request
 * (IAPSubscriptionInputModel), store products and purchases, and the per-platform product ids that
 * a community offers. UserIAPViewForMobile and UserIAPViewForMobile_V2 are separate classes with
 * no inheritance between them, so a field added to one is absent from the other. Each platform's
 * setting is an IAPConfigurationSetting holding a monthly and an annual product id, and both views
 * create all three settings in their constructors.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    #region "Client side View model"

    public class IAPSubscriptionInputModel
    {
        /// <summary>
        /// Public fields, not properties, explicitly set to false, which matches the bool default.
        /// </summary>
        public bool IsPurchasedFromSynorex = false;
        public bool IsPurchasedFromParkour = false;
        public bool IsPurchasedFromBELREVIO = false;
        public bool IsPurchasedFromET = false;
        public string CurrentUser { get; set; }
        public string DeviceType { get; set; }
        public String Settings { get; set; }
        public string LicenseType { get; set; }
    }

    public class IAPSubscriptionInputObj
    {
        public IAPSubscriptionInputModel IAPSubscriptionDetail { get; set; }
    }

    public class InAppProduct
    {
        public string ProductId { get; set; }
        public string Type { get; set; }
        public string Price { get; set; }
        public string IconSource { get; set; }
        public int PriceAmountMicros { get; set; }
        public string PriceCurrencyCode { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Marked DataContract, so DataContractSerializer handles only the members marked DataMember.
    /// Here that is ProductId alone: a purchase that has both OrderId and ProductId serializes with
    /// just ProductId.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class InAppPurchase
    {
        public string OrderId { get; set; }
        public bool AutoRenewing { get; set; }
        public string PackageName { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string ProductId { get; set; }
        public DateTime PurchaseTime { get; set; }
        public int PurchaseState { get; set; }
        public string DeveloperPayload { get; set; }
        public string PurchaseToken { get; set; }
    }

    [System.Runtime.Serialization.DataContract]
    public class InAppPurchaseList
    {
        /// <summary>
        /// The only data member; there is no constructor, so it is null when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<InAppPurchase> Purchases { get; set; }
    }

    public class UserIAPViewForMobile : BaseCommunityView
    {
        /// <summary>
        /// The three platform settings start as empty objects, so reading a product id never meets
        /// a null setting, only a null id.
        /// </summary>
        public UserIAPViewForMobile()
        {
            AndroidSetting = new IAPConfigurationSetting();
            iOSSetting = new IAPConfigurationSetting();
            WindowsSetting = new IAPConfigurationSetting();
        }

        public IAPConfigurationSetting AndroidSetting { get; set; }

        public IAPConfigurationSetting iOSSetting { get; set; }

        public IAPConfigurationSetting WindowsSetting { get; set; }

        public bool IsPremiumFeatureEnabled { get; set; }

        public string PremiumPurchaseInfoText { get; set; }
        public bool IAPMonthly { get; set; }
        public bool IAPAnnual { get; set; }

        public bool PP { get; set; }
    }

    /// <summary>
    /// Monthly and annual product ids for one platform; both are null until set.
    /// </summary>
    public class IAPConfigurationSetting
    {
        public string MonthlySubscriptionProductId { get; set; }

        public string AnnualSubscriptionProductId { get; set; }
    }

    public class GetUserIAPSettingsResult
    {
        public UserIAPViewForMobile GetUserIAPSettings { get; set; }
    }

    #endregion "Client side View model"

    /// <summary>
    /// Wrapper for the V2 view, using the same GetUserIAPSettings name as the first version.
    /// </summary>
    public class GetUserIAPSettingsResult_V2
    {
        public UserIAPViewForMobile_V2 GetUserIAPSettings { get; set; }
    }

    public class BELREVIOAppSubscription
    {
        /// <summary>
        /// Creates all three platform settings up front, like the views do.
        /// </summary>
        public BELREVIOAppSubscription()
        {
            AndroidSetting = new IAPConfigurationSetting();
            iOSSetting = new IAPConfigurationSetting();
            WindowsSetting = new IAPConfigurationSetting();
        }

        public IAPConfigurationSetting AndroidSetting { get; set; }

        public IAPConfigurationSetting iOSSetting { get; set; }

        public IAPConfigurationSetting WindowsSetting { get; set; }
    }

    public class UserIAPViewForMobile_V2 : BaseCommunityView
    {
        /// <summary>
        /// Also creates the nested subscription settings and an empty PPCommunityiesName list, so
        /// none of these start as null.
        /// </summary>
        public UserIAPViewForMobile_V2()
        {
            AndroidSetting = new IAPConfigurationSetting();
            iOSSetting = new IAPConfigurationSetting();
            WindowsSetting = new IAPConfigurationSetting();
            BELREVIOAppSubscription = new BELREVIOAppSubscription();

            PPCommunityiesName = new List<String>();
        }

        public IAPConfigurationSetting AndroidSetting { get; set; }

        public IAPConfigurationSetting iOSSetting { get; set; }

        public IAPConfigurationSetting WindowsSetting { get; set; }

        public BELREVIOAppSubscription BELREVIOAppSubscription { get; set; }

        public bool IsPremiumFeatureEnabled { get; set; }

        public string PremiumPurchaseInfoText { get; set; }
        public bool IAPMonthly { get; set; }
        public bool IAPAnnual { get; set; }

        public bool PP { get; set; }
        public string MessageInfoText { get; set; }
        public List<String> PPCommunityiesName { get; set; }

        public string CancelInfoText { get; set; }
    }
}
