// Backend stand-in: lookups shared by the signup, just-play, event and membership routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Members, communities, balances and dates as the activity routes read them.
    /// </summary>
    static class ActivityData
    {
        public const string CardDeclined = "Your card was declined.";

        public static JsonObject Member(Store store, string memberId)
        {
            return store.Find("Members", "MemberId", memberId);
        }

        public static string Name(Store store, string memberId)
        {
            return Member(store, memberId)?.Str("Name");
        }

        /// <summary>
        /// A member as the app's MemberWithProfilePic.
        /// </summary>
        public static JsonArray Pics(Store store, IEnumerable<string> memberIds)
        {
            var pics = new JsonArray();
            foreach (var id in memberIds)
            {
                pics.Add(new JsonObject { ["Id"] = id, ["Name"] = Name(store, id) });
            }
            return pics;
        }

        /// <summary>
        /// The member's balance with a merchant: credits that have been paid minus charges,
        /// cancelled payments left out (as the merchant routes count it).
        /// </summary>
        public static double Balance(Store store, string memberId, string merchantId)
        {
            double balance = 0;
            foreach (var log in store.Where("PaymentLogs", l => Store.Same(l.Str("MemberId"), memberId) && Store.Same(l.Str("MerchantId"), merchantId) && !l.Bool("IsCancelled")))
            {
                var type = log.Str("Type");
                if ((type == "Pay" || type == "TopUp") && !log.Bool("IsOutstanding"))
                {
                    balance += log.Num("Amount");
                }
                else if (type == "Payment" || type == "ExternalPayment")
                {
                    balance -= log.Num("Amount");
                }
            }
            return balance;
        }

        /// <summary>
        /// Records a charge ("Payment") or a refund ("TopUp") between a member and a merchant, naming
        /// the session whose place it is for when given.
        /// </summary>
        public static JsonObject AddPayment(Store store, string memberId, JsonObject merchant, string type, double amount, string description, string activityName, string groupPlayId = null)
        {
            return store.Insert("PaymentLogs", new JsonObject
            {
                ["PaymentId"] = store.NewId("payments"),
                ["CommunityId"] = merchant.Str("CommunityId"),
                ["MerchantId"] = merchant.Str("MerchantId"),
                ["MemberId"] = memberId,
                ["PaymentDate"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                ["Type"] = type,
                ["Amount"] = amount,
                ["Description"] = description,
                ["ActivityName"] = activityName,
                ["GroupPlayId"] = groupPlayId,
                ["IsOutstanding"] = false,
                ["IsCancelled"] = false
            });
        }

        /// <summary>
        /// A date sent by the app or stored in the seed, in any of the forms the app writes.
        /// </summary>
        public static DateTime? Date(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string[] forms = { "yyyy-MM-dd HH:mm", "dd/MM/yyyy HH:mm", "dd-MM-yyyy HH:mm", "yyyy-MM-dd", "s" };
            if (DateTime.TryParseExact(text, forms, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return date;
            }
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
        }

        public static string Iso(DateTime date)
        {
            return date.ToString("s", CultureInfo.InvariantCulture);
        }

        public static string Money(double amount)
        {
            return amount.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The name of an enum value the app sent as its number (or already as its name).
        /// </summary>
        public static string EnumName(JsonNode node, string key, string[] names)
        {
            var value = node?[key];
            if (value == null)
            {
                return null;
            }
            if (value.GetValueKind() == JsonValueKind.String)
            {
                return value.GetValue<string>();
            }
            var index = value.GetValue<int>();
            return index >= 0 && index < names.Length ? names[index] : null;
        }

        public static JsonArray Array(IEnumerable<string> values)
        {
            var array = new JsonArray();
            foreach (var value in values)
            {
                array.Add(value);
            }
            return array;
        }

        /// <summary>
        /// The live string list under key, created when missing.
        /// </summary>
        public static JsonArray List(JsonObject record, string key)
        {
            if (record[key] is not JsonArray list)
            {
                list = new JsonArray();
                record[key] = list;
            }
            return list;
        }

        public static bool Contains(JsonArray list, string value)
        {
            return list.Any(v => Store.Same(v?.GetValue<string>(), value));
        }

        public static void Remove(JsonArray list, string value)
        {
            foreach (var item in list.Where(v => Store.Same(v?.GetValue<string>(), value)).ToList())
            {
                list.Remove(item);
            }
        }
    }
}
