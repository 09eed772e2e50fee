// Backend stand-in: the routes of 001's OnBoardingServices (the onboarding wizard).
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Boroughs ("Boroughs": AppName, key, value) and valid lists ("OnBoardingValidLists": AppName,
    /// FieldName, ValidList) of an app; the wizard's details saved on the user, or a child added
    /// under the user. (The device token route is NotificationServicesRoutes'.)
    /// </summary>
    public class OnBoardingServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "OnBoarding/GetBoroughList", GetBoroughList);
            routes.Post(RouteTable.ServicePath + "OnBoarding/GetLinkedDataValidList", GetLinkedDataValidList);
            routes.Post(RouteTable.ServicePath + "OnBoarding/SaveUserDetails", SaveUserDetails);
            routes.Post(RouteTable.ServicePath + "OnBoarding/RemoveChildUserDetails", RemoveChildUserDetails);
        }

        static JsonNode GetBoroughList(RouteRequest request)
        {
            var boroughs = request.Store.Where("Boroughs", b => Store.Same(b.Str("AppName"), request.Body.Str("AppName")))
                .Select(b => (JsonNode)new JsonObject { ["key"] = b.Str("key"), ["value"] = b.Str("value") }).ToArray();
            return new JsonObject { ["Result"] = new JsonArray(boroughs) };
        }

        static JsonNode GetLinkedDataValidList(RouteRequest request)
        {
            var list = request.Store.Where("OnBoardingValidLists", l => Store.Same(l.Str("AppName"), request.Body.Str("AppName")) && Store.Same(l.Str("FieldName"), request.Body.Str("FieldName"))).FirstOrDefault();
            return new JsonObject { ["Result"] = list == null ? new JsonArray() : list["ValidList"].DeepClone() };
        }

        /// <summary>
        /// Answers the saved user's id: the new child's for a child, else the user's own.
        /// </summary>
        static JsonNode SaveUserDetails(RouteRequest request)
        {
            var input = request.Input("UserOnboardingDetails");
            var user = UserServicesRoutes.User(request.Store, input.Str("UserName"));
            if (user == null)
            {
                return new JsonObject { ["Result"] = "User not found" };
            }
            var details = new JsonObject
            {
                ["Role"] = input["Role"]?.DeepClone(),
                ["Gender"] = input.Str("Gender"),
                ["DateOfBirth"] = input.Str("DateOfBirth"),
                ["PostCode"] = input.Str("PostCode"),
                ["SchoolName"] = input.Str("SchoolName"),
                ["Communities"] = input["Communities"]?.DeepClone(),
                ["Boroughs"] = input["Boroughs"]?.DeepClone(),
                ["MarketingOptin"] = input.Bool("AcceptEmails"),
                ["EmailNotify"] = input.Bool("AcceptNotifications")
            };
            JsonObject saved;
            if (input.Bool("IsChildUser"))
            {
                var child = input["NewParticipant"];
                var id = request.Store.NewId("users");
                saved = request.Store.Insert("Users", new JsonObject
                {
                    ["UserId"] = id,
                    ["UserName"] = id,
                    ["Name"] = (child.Str("FirstName") + " " + child.Str("SecondName")).Trim(),
                    ["ParentUserName"] = user.Str("UserName"),
                    ["IsExpire"] = false,
                    ["PrivacyOptin"] = true
                });
            }
            else
            {
                saved = user;
                saved["Name"] = (input.Str("FirstName") + " " + input.Str("SecondName")).Trim();
                saved["PhoneNumber"] = input.Str("PhoneNumber");
            }
            foreach (var pair in details)
            {
                saved[pair.Key] = pair.Value?.DeepClone();
            }
            return new JsonObject { ["Result"] = saved.Str("UserId") };
        }

        static JsonNode RemoveChildUserDetails(RouteRequest request)
        {
            var child = request.Store.Find("Users", "UserId", request.Body.Str("UserId"));
            if (child == null || string.IsNullOrEmpty(child.Str("ParentUserName")))
            {
                return new JsonObject { ["Result"] = "Participant not found" };
            }
            request.Store.All("Users").Remove(child);
            return new JsonObject { ["Result"] = "success" };
        }
    }
}
