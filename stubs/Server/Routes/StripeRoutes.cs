// Backend stand-in: Stripe's API (the calls Stripe.net makes for a card payment), which the host sends here.
using System;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The Stripe API calls of a card payment (card tokens, payment intents and their confirm), in
    /// Stripe's JSON shapes. No card service is at hand: a card is declined unless its number is in
    /// "StripeApprovals" (empty in the seed; only a test's own call adds one). Intents are kept in
    /// "StripePaymentIntents" under the connected account they were created on.
    /// </summary>
    public class StripeRoutes : IRoutes
    {
        const string Area = "stripe/v1/";

        public void Add(RouteTable routes)
        {
            routes.Post(Area + "tokens", CreateToken);
            routes.Post(Area + "payment_intents", CreatePaymentIntent);
            routes.Post(Area + "payment_intents/{id}/confirm", ConfirmPaymentIntent);
            routes.Map("GET", Area + "payment_intents/{id}", GetPaymentIntent);
        }

        /// <summary>
        /// A card token for an approved card; any other card is declined.
        /// </summary>
        static JsonNode CreateToken(RouteRequest request)
        {
            var number = request.Body.Str("card[number]");
            if (!Approved(request.Store, number))
            {
                return Error(request, 402, "card_error", "card_declined", "Your card was declined.");
            }
            return new JsonObject
            {
                ["id"] = "tok_" + request.Store.NewId("standin"),
                ["object"] = "token",
                ["type"] = "card",
                ["used"] = false,
                ["livemode"] = false,
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["card"] = new JsonObject
                {
                    ["object"] = "card",
                    ["last4"] = number.Substring(Math.Max(number.Length - 4, 0)),
                    ["exp_month"] = request.Body.Int("card[exp_month]"),
                    ["exp_year"] = request.Body.Int("card[exp_year]")
                }
            };
        }

        /// <summary>
        /// A new intent for the amount, waiting for its payment method.
        /// </summary>
        static JsonNode CreatePaymentIntent(RouteRequest request)
        {
            var intent = new JsonObject
            {
                ["id"] = "pi_" + request.Store.NewId("standin"),
                ["object"] = "payment_intent",
                ["amount"] = request.Body.Int("amount"),
                ["currency"] = request.Body.Str("currency"),
                ["capture_method"] = request.Body.Str("capture_method") ?? "automatic",
                ["application_fee_amount"] = request.Body.Int("application_fee_amount"),
                ["status"] = "requires_payment_method",
                ["livemode"] = false,
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            };
            request.Store.Insert("StripePaymentIntents", new JsonObject { ["Account"] = request.Header("Stripe-Account"), ["Intent"] = intent });
            return intent.DeepClone();
        }

        /// <summary>
        /// Pays the intent with the card sent inline: an approved card leaves it authorised (or paid
        /// when captured automatically); any other card is declined.
        /// </summary>
        static JsonNode ConfirmPaymentIntent(RouteRequest request)
        {
            var intent = Intent(request);
            if (intent == null)
            {
                return Error(request, 404, "invalid_request_error", "resource_missing", "No such payment_intent: '" + request.Value("id") + "'");
            }
            if (!Approved(request.Store, request.Body.Str("payment_method_data[card][number]")))
            {
                return Error(request, 402, "card_error", "card_declined", "Your card was declined.");
            }
            intent["status"] = intent.Str("capture_method") == "manual" ? "requires_capture" : "succeeded";
            return intent.DeepClone();
        }

        static JsonNode GetPaymentIntent(RouteRequest request)
        {
            var intent = Intent(request);
            if (intent == null)
            {
                return Error(request, 404, "invalid_request_error", "resource_missing", "No such payment_intent: '" + request.Value("id") + "'");
            }
            return intent.DeepClone();
        }

        /// <summary>
        /// The intent of the path's id on the request's connected account, or null.
        /// </summary>
        static JsonObject Intent(RouteRequest request)
        {
            var account = request.Header("Stripe-Account");
            foreach (var record in request.Store.All("StripePaymentIntents"))
            {
                if (record.Str("Account") == account && record["Intent"].Str("id") == request.Value("id"))
                {
                    return record["Intent"].AsObject();
                }
            }
            return null;
        }

        static bool Approved(Store store, string cardNumber)
        {
            return store.Find("StripeApprovals", "Card", cardNumber) != null;
        }

        static JsonNode Error(RouteRequest request, int status, string type, string code, string message)
        {
            request.StatusCode = status;
            return new JsonObject { ["error"] = new JsonObject { ["type"] = type, ["code"] = code, ["message"] = message } };
        }
    }
}
