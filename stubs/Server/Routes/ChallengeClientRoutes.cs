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
            routes.Map("POST", Challenge + "/AttemptMedia", RequestAttemptMedia);
            routes.Map("PUT", Challenge + "/AttemptMedia/{mediaId}", UploadAttemptMedia);
            routes.Map("GET", Challenge + "/AttemptMedia/{mediaId}", GetAttemptMedia);
            routes.Map("POST", RouteTable.ApiPath + "Community/{communityId}/StartVideoProcessing", StartVideoProcessing);
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/{position:int}/TeamTrackerGroup/{userId}", GetTeam);
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/ApproveReject/{teamTrackerGroupId}/{userId}/{applicantId}/{reject}", ApproveRejectApplicant);
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/Challenge/cancelapplication/{challengeId}/{**rest}", LeaveTeam);
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/TeamTrackerGroupDelete/TeamTrackerGroup/{containerId}/{userId}", DeleteTeam);
        }

        static JsonNode GetCommunityChallenges(RouteRequest request)
        {
            var store = request.Store;
            var communityId = request.Value("communityId");
            var user = ChallengeServicesRoutes.User(request.Header("X-User"));
            var member = Communities.MemberRecord(store, user, communityId);
            var challenges = store.Where("Challenges", c => Communities.Same(c.Str("CommunityId"), communityId) && !c.Bool("IsHidden")).ToList();
            JsonArray Partials(IEnumerable<JsonObject> list) => new JsonArray(list.Select(c => (JsonNode)Partial(store, c, user)).ToArray());
            var community = Communities.Find(store, communityId);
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
            var member = Communities.MemberRecord(store, user, challenge.Str("CommunityId"));
            var memberId = member?.Str("MemberId");
            var ranked = Ranked(store, challenge);
            var mine = ranked.FirstOrDefault(p => Store.Same(p.Str("ParticipantId"), memberId));
            var admin = IsAdmin(store, challenge, user);
            var start = ActivityData.Date(challenge.Str("StartDate"));
            var end = ActivityData.Date(challenge.Str("EndDate"));
            var attempts = challenge["NumberAttempts"] == null ? (int?)null : challenge.Int("NumberAttempts");
            int used = mine == null ? 0 : ActivityData.List(mine, "ChallengeEntries").Count;
            int remaining = attempts == null ? int.MaxValue : Math.Max(attempts.Value - used, 0);
            var team = mine == null ? null : TeamRanked(store, challenge).FirstOrDefault(t => Store.Same(t.Group.Str("Id"), mine.Str("TeamTrackerGroupId")));
            var myResult = mine == null ? new JsonObject { ["Key"] = 0, ["Value"] = null } : new JsonObject { ["Key"] = team?.Position ?? mine.Int("Position"), ["Value"] = mine };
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
                ["ManageTeam"] = team != null && Leads(team.Group, memberId),
                ["TeamTrackerGroup"] = team?.Group.DeepClone()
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
            if (IsTeamChallenge(challenge))
            {
                return new JsonArray(TeamRanked(request.Store, challenge).Skip(offset).Take(pageSize).Select(t => (JsonNode)new JsonObject
                {
                    ["Position"] = t.Position,
                    ["Name"] = t.Group.Str("Name"),
                    ["TeamName"] = t.Group.Str("Name"),
                    ["TeamId"] = t.Group.Str("Id"),
                    ["TeamTrackerGroupId"] = t.Group.Str("Id"),
                    ["ContainerId"] = t.Group.Str("ContainerId"),
                    ["Score"] = t.Score,
                    ["Count"] = t.Members.Count,
                    ["ShowInfo"] = false
                }).ToArray());
            }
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
                ["ParticipantList"] = new JsonArray(ranked.Where(p => Score(challenge, p) == null).Select(Model).ToArray()),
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
        /// An address under this server for one photo or video of an attempt, with the signature
        /// that lets the user's PUT store the file there.
        /// </summary>
        static JsonNode RequestAttemptMedia(RouteRequest request)
        {
            var challenge = Find(request);
            if (challenge == null)
            {
                request.StatusCode = 404;
                return null;
            }
            var id = request.Store.NewId("attemptmedia");
            var media = new JsonObject
            {
                ["Id"] = id,
                ["ChallengeId"] = challenge.Str("Id"),
                ["UserName"] = ChallengeServicesRoutes.User(request.Header("X-User")),
                ["Url"] = request.BaseUrl + RouteTable.ApiPath + "Community/" + Communities.StripCollection(challenge.Str("CommunityId")) + "/Challenge/" + Communities.StripCollection(challenge.Str("Id")) + "/AttemptMedia/" + id,
                ["Signature"] = "?sig=" + Guid.NewGuid().ToString("N")
            };
            request.Store.Insert("AttemptMedia", media);
            return new JsonObject { ["UploadUrl"] = media.Str("Url"), ["SharedAccessSignature"] = media.Str("Signature") };
        }

        /// <summary>
        /// The file put at an address RequestAttemptMedia handed out, with its signature.
        /// </summary>
        static JsonNode UploadAttemptMedia(RouteRequest request)
        {
            var media = request.Store.Find("AttemptMedia", "Id", request.Value("mediaId"));
            if (media == null || media.Str("Signature") != "?sig=" + request.Value("sig") || request.Content == null)
            {
                request.StatusCode = 403;
                return null;
            }
            media["Data"] = Convert.ToBase64String(request.Content);
            return null;
        }

        /// <summary>
        /// The file put at an attempt's media address, with the content type its first bytes tell
        /// (a JPEG or PNG photo, an MP4 video, else plain bytes).
        /// </summary>
        static JsonNode GetAttemptMedia(RouteRequest request)
        {
            var challenge = Find(request);
            var media = request.Store.Find("AttemptMedia", "Id", request.Value("mediaId"));
            if (challenge == null || media?["Data"] == null || !Store.Same(media.Str("ChallengeId"), challenge.Str("Id")))
            {
                request.StatusCode = 404;
                return null;
            }
            var data = Convert.FromBase64String(media.Str("Data"));
            bool Starts(int at, params byte[] bytes) => data.Length >= at + bytes.Length && data.Skip(at).Take(bytes.Length).SequenceEqual(bytes);
            request.ContentType = Starts(0, 0xFF, 0xD8, 0xFF) ? "image/jpeg" : Starts(0, 0x89, 0x50, 0x4E, 0x47) ? "image/png" : Starts(4, 0x66, 0x74, 0x79, 0x70) ? "video/mp4" : "application/octet-stream";
            return media.Str("Data");
        }

        /// <summary>
        /// A created attempt's uploaded video is made its video attachment.
        /// </summary>
        static JsonNode StartVideoProcessing(RouteRequest request)
        {
            var input = request.Body;
            var participant = request.Store.Find("ChallengeParticipants", "Id", input.Str("ParticipantId"));
            var entry = participant == null ? null : ActivityData.List(participant, "ChallengeEntries").FirstOrDefault(e => Store.Same(e.Str("Id"), input.Str("EntryId")));
            var video = entry == null ? null : request.Store.Find("AttemptMedia", "Url", entry.Str("VideoUrl"));
            if (video?["Data"] == null)
            {
                request.StatusCode = 404;
                return null;
            }
            entry["VideoAttachment"] = new JsonObject { ["Url"] = video.Str("Url") };
            return null;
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

        /// <summary>
        /// The team at a place of a team challenge's leaderboard (the community's team challenge
        /// the user is in, else the first): its members, and for its leaders the applicants.
        /// </summary>
        static JsonNode GetTeam(RouteRequest request)
        {
            var store = request.Store;
            var userId = request.Value("userId");
            int position = int.Parse(request.Value("position"), CultureInfo.InvariantCulture);
            var challenges = store.Where("Challenges", c => Communities.Same(c.Str("CommunityId"), request.Value("communityId")) && IsTeamChallenge(c))
                .OrderBy(c => Participant(store, c, userId) == null).ToList();
            foreach (var challenge in challenges)
            {
                var team = TeamRanked(store, challenge).FirstOrDefault(t => t.Position == position);
                if (team == null)
                {
                    continue;
                }
                bool leader = Leads(team.Group, userId);
                var applicants = store.Where("ChallengeApplicants", a => Store.Same(a.Str("TeamTrackerGroupId"), team.Group.Str("Id")));
                return new JsonObject
                {
                    ["Id"] = challenge.Str("Id"),
                    ["CommunityId"] = challenge.Str("CommunityId"),
                    ["UserId"] = userId,
                    ["Name"] = team.Group.Str("Name"),
                    ["Challenge"] = challenge.DeepClone(),
                    ["TeamTrackerGroup"] = team.Group.DeepClone(),
                    ["ParticipantList"] = new JsonArray(team.Members.Select((m, i) => (JsonNode)new JsonObject { ["Key"] = i + 1, ["Value"] = m.DeepClone() }).ToArray()),
                    ["ShowPositions"] = true,
                    ["ManageTeam"] = leader,
                    ["IsLeader"] = leader,
                    ["Applicants"] = leader ? new JsonArray(applicants.Select(a => a.DeepClone()).ToArray()) : new JsonArray(),
                    ["ApplicantCount"] = applicants.Count(),
                    ["JoinUrl"] = request.BaseUrl + "challenge/" + Communities.StripCollection(challenge.Str("Id")) + "/team/" + Communities.StripCollection(team.Group.Str("Id"))
                };
            }
            return null;
        }

        /// <summary>
        /// A team leader takes an applicant into the team, or turns them away.
        /// </summary>
        static JsonNode ApproveRejectApplicant(RouteRequest request)
        {
            var store = request.Store;
            var group = store.Where("TeamTrackerGroups", g => ChallengeServicesRoutes.SameId(g.Str("Id"), request.Value("teamTrackerGroupId"))).FirstOrDefault();
            var applicant = store.Where("ChallengeApplicants", a => ChallengeServicesRoutes.SameId(a.Str("Id"), request.Value("applicantId"))).FirstOrDefault();
            if (group == null || applicant == null || !Leads(group, request.Value("userId")))
            {
                request.StatusCode = 403;
                return null;
            }
            store.All("ChallengeApplicants").Remove(applicant);
            if (!bool.Parse(request.Value("reject")))
            {
                var member = ActivityData.Member(store, applicant.Str("ParticipantId"));
                store.Insert("ChallengeParticipants", new JsonObject
                {
                    ["Id"] = store.NewId("challengeparticipants"),
                    ["ChallengeId"] = group.Str("ChallengeId"),
                    ["ParticipantId"] = applicant.Str("ParticipantId"),
                    ["UserName"] = member?.Str("UserName"),
                    ["Name"] = applicant.Str("Name"),
                    ["ParticipantImage"] = "",
                    ["TeamTrackerGroupId"] = group.Str("Id"),
                    ["ChallengeEntries"] = new JsonArray()
                });
            }
            return new JsonObject();
        }

        /// <summary>
        /// A member leaves their team (or a leader removes them): the last path segment is the
        /// member (the group play manager before it may be empty).
        /// </summary>
        static JsonNode LeaveTeam(RouteRequest request)
        {
            var store = request.Store;
            var challenge = Find(request);
            var memberId = Uri.UnescapeDataString(request.Value("rest").Split('/').Last());
            var participant = challenge == null ? null : Participant(store, challenge, memberId);
            var group = participant == null ? null : store.Find("TeamTrackerGroups", "Id", participant.Str("TeamTrackerGroupId"));
            var user = Communities.MemberRecord(store, ChallengeServicesRoutes.User(request.Header("X-User")), challenge?.Str("CommunityId"));
            if (participant == null || user == null || (!Store.Same(user.Str("MemberId"), memberId) && !Leads(group, user.Str("MemberId"))))
            {
                return new JsonObject { ["Message"] = "This member could not be removed" };
            }
            store.All("ChallengeParticipants").Remove(participant);
            return new JsonObject { ["Message"] = null };
        }

        /// <summary>
        /// A leader deletes their team; its members leave the challenge.
        /// </summary>
        static JsonNode DeleteTeam(RouteRequest request)
        {
            var store = request.Store;
            var group = store.Where("TeamTrackerGroups", g => ChallengeServicesRoutes.SameId(g.Str("ContainerId"), request.Value("containerId"))).FirstOrDefault();
            if (group == null || !Leads(group, request.Value("userId")))
            {
                return new JsonObject { ["IsSuccess"] = false, ["ExceptionMessage"] = "Only a team leader can delete the team" };
            }
            store.All("TeamTrackerGroups").Remove(group);
            store.All("ChallengeParticipants").RemoveAll(p => Store.Same(p.Str("TeamTrackerGroupId"), group.Str("Id")));
            store.All("ChallengeApplicants").RemoveAll(a => Store.Same(a.Str("TeamTrackerGroupId"), group.Str("Id")));
            return new JsonObject { ["IsSuccess"] = true };
        }

        #region Results

        static bool Leads(JsonObject group, string memberId)
        {
            return group != null && ActivityData.List(group, "Leaders").Any(l => ChallengeServicesRoutes.SameId(l?.GetValue<string>(), memberId));
        }

        static bool IsTeamChallenge(JsonObject challenge)
        {
            return challenge.Str("ChallengeParticipantType") == "TeamTracker";
        }

        sealed class Team
        {
            public JsonObject Group;
            public List<JsonObject> Members;
            public int Position;
            public string Score;
        }

        /// <summary>
        /// A team challenge's teams, ranked by the sum of their members' results.
        /// </summary>
        static List<Team> TeamRanked(Store store, JsonObject challenge)
        {
            bool lowest = challenge.Str("ChallengeBest") == "Lowest";
            var views = Participants(store, challenge).Select(p => ParticipantView(challenge, p)).ToList();
            var teams = store.Where("TeamTrackerGroups", g => ChallengeServicesRoutes.SameId(g.Str("ChallengeId"), challenge.Str("Id"))).Select(g =>
            {
                var members = views.Where(v => Store.Same(v.Str("TeamTrackerGroupId"), g.Str("Id"))).ToList();
                double total = members.Where(m => m["OverallValue"] != null).Sum(m => m.Num("OverallValue"));
                members.ForEach(m => m.Remove("OverallValue"));
                return (Team: new Team { Group = g, Members = members, Score = total.ToString(CultureInfo.InvariantCulture) }, Total: total);
            }).ToList();
            var ordered = teams.OrderBy(t => lowest ? t.Total : -t.Total).Select(t => t.Team).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].Position = i + 1;
            }
            return ordered;
        }

        static JsonObject Find(RouteRequest request)
        {
            return request.Store.Where("Challenges", c => ChallengeServicesRoutes.SameId(c.Str("Id"), request.Value("challengeId")) && Communities.Same(c.Str("CommunityId"), request.Value("communityId"))).FirstOrDefault();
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
            var participants = Participants(store, challenge).ToList();
            return participants.FirstOrDefault(p => ChallengeServicesRoutes.SameId(p.Str("ParticipantId"), id)) ?? participants.FirstOrDefault(p => ChallengeServicesRoutes.SameId(p.Str("Id"), id));
        }

        static bool Ended(JsonObject challenge)
        {
            var end = ActivityData.Date(challenge.Str("EndDate"));
            return challenge.Bool("IsFinished") || (end != null && end.Value < DateTime.Today);
        }

        static bool IsAdmin(Store store, JsonObject challenge, string user)
        {
            return store.Where("CommunityAdministrators", a => Store.Same(a.Str("UserName"), user) && Communities.Same(a.Str("CommunityId"), challenge.Str("CommunityId"))).Any()
                || Communities.MemberRecord(store, user, challenge.Str("CommunityId")).Bool("IsAdministrator");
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
                view["TotalComputedResult"] = (total ? sum : best).ToString(@"hh\:mm\:ss");
                view["OverallValue"] = (total ? sum : best).TotalSeconds;
            }
            else if (numbers.Count > 0)
            {
                var best = lowest ? numbers.Min() : numbers.Max();
                view["BestNumberResult"] = best;
                view["BestComputedResult"] = best.ToString(CultureInfo.InvariantCulture);
                view["TotalNumberResult"] = numbers.Sum();
                view["TotalComputedResult"] = (total ? numbers.Sum() : best).ToString(CultureInfo.InvariantCulture);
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
