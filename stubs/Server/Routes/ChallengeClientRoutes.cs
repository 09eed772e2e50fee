// Backend stand-in: the api/ routes of 003's IChallengeClient that the challenge screens call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// A community's challenges ("Challenges"), their participants and attempts
    /// ("ChallengeParticipants" with ChallengeEntries). A participant's result is computed from
    /// the accepted attempts: the best (lowest or highest, as ChallengeBest says) and the total,
    /// the leaderboard ranks by the one ChallengeOverallResult names. The user is the one in the
    /// X-User header; community administrators approve attempts and see every result.
    /// </summary>
    public class ChallengeClientRoutes : IRoutes
    {
        const string Challenge = RouteTable.ApiPath + "Community/{communityId}/Challenge/{challengeId}";

        public void Add(RouteTable routes)
        {
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/V2/Challenge", GetCommunityChallenges);
            routes.Map("GET", Challenge, GetChallenge);
            routes.Map("GET", Challenge + "/Leaderboard/{offset:int}/{pageSize:int}", GetLeaderboard);
            routes.Map("GET", Challenge + "/Leaderboard/{offset:int}/{pageSize:int}/{whichView}", GetLeaderboard);
            routes.Map("GET", Challenge + "/IndividualLeaderboard/{offset:int}/{pageSize:int}", GetLeaderboard);
            routes.Map("GET", Challenge + "/ParticipantResults", GetParticipantResults);
            routes.Map("GET", Challenge + "/Attempt", GetAttempts);
            routes.Map("PUT", Challenge + "/Attempt", UpdateAttempt);
            routes.Map("POST", Challenge + "/Attempt", CreateAttempt);
            routes.Map("POST", Challenge + "/DeleteEntry/{participantId}/{entryId}", DeleteEntry);
        }

        static JsonNode GetCommunityChallenges(RouteRequest request)
        {
            var store = request.Store;
            var communityId = request.Value("communityId");
            var user = ChallengeServicesRoutes.User(request.Header("X-User"));
            var member = ActivityData.MemberOf(store, user, communityId);
            var challenges = store.Where("Challenges", c => ActivityData.SameCommunity(c.Str("CommunityId"), communityId) && !c.Bool("IsHidden")).ToList();
            JsonArray Partials(IEnumerable<JsonObject> list) => new JsonArray(list.Select(c => (JsonNode)Partial(store, c, user)).ToArray());
            var community = ActivityData.Community(store, communityId);
            var evidence = Communities.FeatureSubscription(community ?? new JsonObject(), "EvidenceBasedChallenges");
            var tracker = Communities.FeatureSubscription(community ?? new JsonObject(), "ActivityTrackerChallenges");
            return new JsonObject
            {
                ["CurrentChallenges"] = Partials(challenges.Where(c => !Ended(c))),
                ["FinishedChallenges"] = Partials(challenges.Where(Ended)),
                ["MyChallenges"] = Partials(challenges.Where(c => member != null && Participant(store, c, member.Str("MemberId")) != null)),
                ["ChallengeSubscriptionValues"] = new JsonObject
                {
                    ["HasUpgradedEvidenceBased"] = evidence["HasUpgradedFeature"].DeepClone(),
                    ["FreeInstanceIdsEvidenceBased"] = evidence["FreeInstanceIds"].DeepClone(),
                    ["HasUpgradedActivityTracker"] = tracker["HasUpgradedFeature"].DeepClone(),
                    ["FreeInstanceIdsActivityTracker"] = tracker["FreeInstanceIds"].DeepClone()
                }
            };
        }

        /// <summary>
        /// A challenge as an item of the challenge list (the app's PartialChallengeModel).
        /// </summary>
        static JsonObject Partial(Store store, JsonObject challenge, string user)
        {
            var admin = IsAdmin(store, challenge, user);
            var start = ActivityData.Date(challenge.Str("StartDate"));
            var end = ActivityData.Date(challenge.Str("EndDate"));
            return new JsonObject
            {
                ["Id"] = challenge.Str("Id"),
                ["Name"] = challenge.Str("Name"),
                ["ChallengeMeasurementType"] = challenge.Int("ChallengeMeasurementType"),
                ["ChallengeType"] = challenge.Str("ChallengeType"),
                ["ScorePropertyName"] = challenge.Str("UnitLabel"),
                ["MustUploadMedia"] = challenge.Bool("MustUploadMedia"),
                ["CanApproveResults"] = admin,
                ["IsAdmin"] = admin,
                ["IsFavorite"] = Favourite(store, challenge, user),
                ["Date"] = start?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["Deadline"] = end?.ToString("dd MMM yyyy", CultureInfo.InvariantCulture),
                ["AttendingCount"] = Participants(store, challenge).Count().ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// The challenge as the user sees it: their result and place, what they may still do.
        /// </summary>
        static JsonNode GetChallenge(RouteRequest request)
        {
            var store = request.Store;
            var challenge = Find(request);
            if (challenge == null)
            {
                return null;
            }
            var user = ChallengeServicesRoutes.User(request.Header("X-User"));
            var member = ActivityData.MemberOf(store, user, challenge.Str("CommunityId"));
            var memberId = member?.Str("MemberId");
            var ranked = Ranked(store, challenge);
            var mine = ranked.FirstOrDefault(p => Store.Same(p.Str("ParticipantId"), memberId));
            var admin = IsAdmin(store, challenge, user);
            var start = ActivityData.Date(challenge.Str("StartDate"));
            var end = ActivityData.Date(challenge.Str("EndDate"));
            var attempts = challenge["NumberAttempts"] == null ? (int?)null : challenge.Int("NumberAttempts");
            int used = mine == null ? 0 : ActivityData.List(mine, "ChallengeEntries").Count;
            int remaining = attempts == null ? int.MaxValue : Math.Max(attempts.Value - used, 0);
            var myResult = mine == null ? new JsonObject { ["Key"] = 0, ["Value"] = null } : new JsonObject { ["Key"] = mine.Int("Position"), ["Value"] = mine };
            return new JsonObject
            {
                ["Id"] = challenge.Str("Id"),
                ["CommunityId"] = challenge.Str("CommunityId"),
                ["UserId"] = memberId,
                ["ParticipantId"] = memberId,
                ["Name"] = challenge.Str("Name"),
                ["Description"] = challenge.Str("Description"),
                ["HasUserResults"] = used > 0,
                ["HasJoined"] = mine != null,
                ["CanApproveResults"] = admin,
                ["MustUploadMedia"] = challenge.Bool("MustUploadMedia"),
                ["TargetRewards"] = new JsonArray(ActivityData.List(challenge, "TargetRewards").Select(t => (JsonNode)new JsonObject { ["Target"] = t.Str("Target"), ["Points"] = t.Int("Points") }).ToArray()),
                ["Challenge"] = challenge.DeepClone(),
                ["TeamsImCaptainOf"] = new JsonArray(),
                ["MyResults"] = mine == null ? new JsonArray() : new JsonArray(myResult.DeepClone()),
                ["MyResult"] = myResult,
                ["ShowPositions"] = true,
                ["ClosingDays"] = end == null ? (int?)null : Math.Max((int)(end.Value - DateTime.Today).TotalDays, 0),
                ["ShowResultTab"] = admin,
                ["CanEnterResultsForApp"] = mine != null && !Ended(challenge) && remaining > 0,
                ["AttemptsRemaining"] = attempts == null ? 0 : remaining,
                ["StartDate"] = challenge.Str("StartDate"),
                ["ChallengeHasEnded"] = Ended(challenge),
                ["SignupDeadlinePassed"] = Ended(challenge),
                ["NumParticipants"] = ranked.Count,
                ["ChallengeMeasurementType"] = challenge.Int("ChallengeMeasurementType"),
                ["UnitLabel"] = challenge.Str("UnitLabel"),
                ["ChallengeDateTime"] = start == null || end == null ? null : start.Value.ToString("d MMM yyyy", CultureInfo.InvariantCulture) + " - " + end.Value.ToString("d MMM yyyy", CultureInfo.InvariantCulture),
                ["ChallengeStartingIn"] = start != null && start.Value > DateTime.Now ? "Starts in " + Math.Ceiling((start.Value - DateTime.Now).TotalDays) + " days" : null,
                ["IsFavorite"] = Favourite(store, challenge, user),
                ["ManageTeam"] = false
            };
        }

        static JsonNode GetLeaderboard(RouteRequest request)
        {
            var challenge = Find(request);
            if (challenge == null)
            {
                return new JsonArray();
            }
            int offset = int.Parse(request.Value("offset"), CultureInfo.InvariantCulture);
            int pageSize = int.Parse(request.Value("pageSize"), CultureInfo.InvariantCulture);
            return new JsonArray(Ranked(request.Store, challenge).Where(p => Score(challenge, p) != null).Skip(offset).Take(pageSize).Select(p => (JsonNode)new JsonObject
            {
                ["Position"] = p.Int("Position"),
                ["UserId"] = p.Str("ParticipantId"),
                ["AvatarUrl"] = p.Str("ParticipantImage"),
                ["Name"] = p.Str("Name"),
                ["Score"] = Score(challenge, p),
                ["ShowInfo"] = true
            }).ToArray());
        }

        /// <summary>
        /// For administrators: every participant, and those with a result.
        /// </summary>
        static JsonNode GetParticipantResults(RouteRequest request)
        {
            var challenge = Find(request);
            if (challenge == null || !IsAdmin(request.Store, challenge, ChallengeServicesRoutes.User(request.Header("X-User"))))
            {
                request.StatusCode = 403;
                return null;
            }
            var ranked = Ranked(request.Store, challenge);
            JsonNode Model(JsonObject p) => new JsonObject
            {
                ["ChallengeId"] = challenge.Str("Id"),
                ["ParticipantId"] = p.Str("ParticipantId"),
                ["UserId"] = p.Str("ParticipantId"),
                ["AvatarUrl"] = p.Str("ParticipantImage"),
                ["Username"] = p.Str("Name"),
                ["Score"] = Score(challenge, p),
                ["Position"] = p.Int("Position")
            };
            return new JsonObject
            {
                ["ParticipantList"] = new JsonArray(ranked.Select(Model).ToArray()),
                ["ResultsEntered"] = new JsonArray(ranked.Where(p => Score(challenge, p) != null).Select(Model).ToArray()),
                ["ChallengeType"] = challenge.Str("ChallengeType")
            };
        }

        /// <summary>
        /// For administrators: every attempt, newest first.
        /// </summary>
        static JsonNode GetAttempts(RouteRequest request)
        {
            var challenge = Find(request);
            if (challenge == null || !IsAdmin(request.Store, challenge, ChallengeServicesRoutes.User(request.Header("X-User"))))
            {
                request.StatusCode = 403;
                return null;
            }
            var attempts = new List<JsonObject>();
            foreach (var participant in Participants(request.Store, challenge))
            {
                var entries = ActivityData.List(participant, "ChallengeEntries");
                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    attempts.Add(new JsonObject
                    {
                        ["CommunityId"] = challenge.Str("CommunityId"),
                        ["ChallengeId"] = challenge.Str("Id"),
                        ["UserId"] = participant.Str("ParticipantId"),
                        ["EntryIndex"] = i,
                        ["Date"] = entry.Str("Date"),
                        ["AvatarUrl"] = participant.Str("ParticipantImage"),
                        ["Username"] = participant.Str("Name"),
                        ["Score"] = entry.Str("TimeResult") ?? entry.Str("NumberResult") ?? entry.Str("Result"),
                        ["PhotoEvidenceUrl"] = entry["PhotoAttachment"].Str("Url"),
                        ["VideoEvidenceUrl"] = entry.Str("VideoUrl"),
                        ["Status"] = State(entry)
                    });
                }
            }
            return new JsonArray(attempts.OrderByDescending(a => a.Str("Date"), StringComparer.Ordinal).Select(a => (JsonNode)a).ToArray());
        }

        /// <summary>
        /// An administrator approves or rejects one attempt (participant and entry index).
        /// </summary>
        static JsonNode UpdateAttempt(RouteRequest request)
        {
            var challenge = Find(request);
            var input = request.Body;
            if (challenge == null || !IsAdmin(request.Store, challenge, ChallengeServicesRoutes.User(request.Header("X-User"))))
            {
                request.StatusCode = 403;
                return null;
            }
            var participant = Participant(request.Store, challenge, input.Str("UserId"));
            var entries = participant == null ? new JsonArray() : ActivityData.List(participant, "ChallengeEntries");
            int index = input.Int("EntryIndex");
            if (index < 0 || index >= entries.Count)
            {
                request.StatusCode = 404;
                return null;
            }
            entries[index]["ChallengeEntryState"] = input.Bool("Approve") ? "EntryAccepted" : "EntryRejected";
            return null;
        }

        /// <summary>
        /// The participant (or an administrator for them) enters a result: while the challenge
        /// runs and attempts remain, with evidence when the challenge asks for it. It waits for
        /// approval unless an administrator entered it.
        /// </summary>
        static JsonNode CreateAttempt(RouteRequest request)
        {
            var store = request.Store;
            var challenge = Find(request);
            var input = request.Body;
            var user = ChallengeServicesRoutes.User(request.Header("X-User"));
            var participant = challenge == null ? null : Participant(store, challenge, input.Str("ParticipantId"));
            var admin = challenge != null && IsAdmin(store, challenge, user);
            var entries = participant == null ? null : ActivityData.List(participant, "ChallengeEntries");
            string refusal = participant == null ? "You have not joined this challenge"
                : !admin && !Store.Same(participant.Str("UserName"), user) ? "You may only enter your own results"
                : Ended(challenge) ? "This challenge has ended"
                : challenge["NumberAttempts"] != null && entries.Count >= challenge.Int("NumberAttempts") ? "You have no attempts left"
                : input["TimeResult"] == null && input["NumberResult"] == null && string.IsNullOrEmpty(input.Str("Result")) ? "Please enter a result"
                : challenge.Bool("MustUploadMedia") && string.IsNullOrEmpty(input.Str("ImageUrl")) && string.IsNullOrEmpty(input.Str("VideoUrl")) ? "Please add a photo or video of your result" : null;
            if (refusal != null)
            {
                return new JsonObject { ["Success"] = false, ["Message"] = refusal };
            }
            var entry = new JsonObject
            {
                ["Id"] = store.NewId("challengeentries"),
                ["Date"] = Communities.Now(),
                ["TimeResult"] = input.Str("TimeResult"),
                ["NumberResult"] = input["NumberResult"]?.DeepClone(),
                ["Result"] = input.Str("Result"),
                ["ChallengeEntryState"] = admin ? "EntryAccepted" : "AwaitingApproval",
                ["PhotoAttachment"] = new JsonObject { ["Url"] = input.Str("ImageUrl") },
                ["VideoUrl"] = input.Str("VideoUrl")
            };
            entries.Add(entry);
            return new JsonObject
            {
                ["Success"] = true,
                ["Message"] = admin ? "Result saved" : "Your result has been sent for approval",
                ["ParticipantId"] = participant.Str("Id"),
                ["EntryId"] = entry.Str("Id"),
                ["ChallengeId"] = challenge.Str("Id"),
                ["HasVideo"] = !string.IsNullOrEmpty(input.Str("VideoUrl"))
            };
        }

        /// <summary>
        /// The participant deletes one of their own attempts.
        /// </summary>
        static JsonNode DeleteEntry(RouteRequest request)
        {
            var challenge = Find(request);
            var participant = challenge == null ? null : Participants(request.Store, challenge).FirstOrDefault(p => ChallengeServicesRoutes.SameId(p.Str("Id"), request.Value("participantId")));
            if (participant == null || !Store.Same(participant.Str("UserName"), ChallengeServicesRoutes.User(request.Header("X-User"))))
            {
                return new JsonObject { ["Result"] = "You may only delete your own attempts" };
            }
            var entries = ActivityData.List(participant, "ChallengeEntries");
            var entry = entries.FirstOrDefault(e => ChallengeServicesRoutes.SameId(e.Str("Id"), request.Value("entryId")));
            if (entry == null)
            {
                return new JsonObject { ["Result"] = "This attempt could not be found" };
            }
            entries.Remove(entry);
            return new JsonObject { ["Result"] = "Attempt deleted" };
        }

        #region Results

        static JsonObject Find(RouteRequest request)
        {
            return request.Store.Where("Challenges", c => ChallengeServicesRoutes.SameId(c.Str("Id"), request.Value("challengeId")) && ActivityData.SameCommunity(c.Str("CommunityId"), request.Value("communityId"))).FirstOrDefault();
        }

        static IEnumerable<JsonObject> Participants(Store store, JsonObject challenge)
        {
            return store.Where("ChallengeParticipants", p => ChallengeServicesRoutes.SameId(p.Str("ChallengeId"), challenge.Str("Id")));
        }

        /// <summary>
        /// The participant by member id (or by the participant record's own id).
        /// </summary>
        static JsonObject Participant(Store store, JsonObject challenge, string id)
        {
            return Participants(store, challenge).FirstOrDefault(p => ChallengeServicesRoutes.SameId(p.Str("ParticipantId"), id) || ChallengeServicesRoutes.SameId(p.Str("Id"), id));
        }

        static bool Ended(JsonObject challenge)
        {
            var end = ActivityData.Date(challenge.Str("EndDate"));
            return challenge.Bool("IsFinished") || (end != null && end.Value < DateTime.Today);
        }

        static bool IsAdmin(Store store, JsonObject challenge, string user)
        {
            return store.Where("CommunityAdministrators", a => Store.Same(a.Str("UserName"), user) && ActivityData.SameCommunity(a.Str("CommunityId"), challenge.Str("CommunityId"))).Any()
                || ActivityData.MemberOf(store, user, challenge.Str("CommunityId")).Bool("IsAdministrator");
        }

        static bool Favourite(Store store, JsonObject challenge, string user)
        {
            return store.Where("Favourites", f => Store.Same(f.Str("UserName"), user) && ChallengeServicesRoutes.SameId(f.Str("ActivityId"), challenge.Str("Id"))).Any();
        }

        static string State(JsonNode entry)
        {
            return ActivityData.EnumName(entry, "ChallengeEntryState", new[] { "AwaitingApproval", "EntryAccepted", "EntryRejected" });
        }

        /// <summary>
        /// The participants with their results computed and their places (1 up; those without an
        /// accepted attempt last).
        /// </summary>
        public static List<JsonObject> Ranked(Store store, JsonObject challenge)
        {
            bool lowest = challenge.Str("ChallengeBest") == "Lowest";
            var views = Participants(store, challenge).Select(p => ParticipantView(challenge, p)).ToList();
            double? Key(JsonObject p) => p["OverallValue"] == null ? (double?)null : p.Num("OverallValue");
            var ordered = views.Where(p => Key(p) != null).OrderBy(p => lowest ? Key(p) : -Key(p)).Concat(views.Where(p => Key(p) == null)).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i]["Position"] = i + 1;
                ordered[i].Remove("OverallValue");
            }
            return ordered;
        }

        /// <summary>
        /// A participant as the app's ChallengeParticipant: best and total of the accepted
        /// attempts (times or numbers), newest attempt first.
        /// </summary>
        public static JsonObject ParticipantView(JsonObject challenge, JsonObject participant)
        {
            var view = participant.DeepClone().AsObject();
            var entries = ActivityData.List(view, "ChallengeEntries").OfType<JsonObject>().OrderByDescending(e => e.Str("Date"), StringComparer.Ordinal).ToList();
            view["ChallengeEntries"] = new JsonArray(entries.Select(e => (JsonNode)e.DeepClone()).ToArray());
            var accepted = entries.Where(e => State(e) == "EntryAccepted").ToList();
            bool lowest = challenge.Str("ChallengeBest") == "Lowest";
            bool total = challenge.Str("ChallengeOverallResult") == "Total";
            var times = accepted.Where(e => e.Str("TimeResult") != null).Select(e => TimeSpan.Parse(e.Str("TimeResult"), CultureInfo.InvariantCulture)).ToList();
            var numbers = accepted.Where(e => e["NumberResult"] != null).Select(e => e.Num("NumberResult")).ToList();
            foreach (var key in new[] { "BestTimeResult", "BestNumberResult", "BestComputedResult", "TotalTimeResult", "TotalNumberResult", "TotalComputedResult" })
            {
                view.Remove(key);
            }
            if (times.Count > 0)
            {
                var best = lowest ? times.Min() : times.Max();
                var sum = new TimeSpan(times.Sum(t => t.Ticks));
                view["BestTimeResult"] = best.ToString("c");
                view["BestComputedResult"] = best.ToString(@"hh\:mm\:ss");
                view["TotalTimeResult"] = sum.ToString("c");
                view["TotalComputedResult"] = sum.ToString(@"hh\:mm\:ss");
                view["OverallValue"] = (total ? sum : best).TotalSeconds;
            }
            else if (numbers.Count > 0)
            {
                var best = lowest ? numbers.Min() : numbers.Max();
                view["BestNumberResult"] = best;
                view["BestComputedResult"] = best.ToString(CultureInfo.InvariantCulture);
                view["TotalNumberResult"] = numbers.Sum();
                view["TotalComputedResult"] = numbers.Sum().ToString(CultureInfo.InvariantCulture);
                view["OverallValue"] = total ? numbers.Sum() : best;
            }
            return view;
        }

        /// <summary>
        /// The participant's result as ChallengeOverallResult names it, or null.
        /// </summary>
        static string Score(JsonObject challenge, JsonObject view)
        {
            return challenge.Str("ChallengeOverallResult") == "Total" ? view.Str("TotalComputedResult") : view.Str("BestComputedResult");
        }

        #endregion
    }
}
