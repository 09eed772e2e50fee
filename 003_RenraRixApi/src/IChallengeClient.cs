/*
 * Declares the challenge-related HTTP endpoints of the community service as a Refit interface, so
 * Refit generates the client that sends each request. Each method maps to one route whose
 * {placeholders} are filled by name from its parameters. Refit converts path values and response
 * bodies, and serializes [Body] arguments into the request. Challenge, leaderboard, attempt, team
 * tracker and sign-up calls share the communityId root and the same X-User header declaration. The
 * interface holds no state and needs no call order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using Refit;

namespace RenraRix.Api
{
    public interface IChallengeClient
    {


        /// <summary>
        /// Unlike the other routes, this one has a V2 segment and returns a model from the Common
        /// namespace rather than the challenge models.
        /// </summary>
        [Get("/Community/{communityId}/V2/Challenge")]
        [Headers("X-User:")]
        Task<Common.Models.Community.ListChallengesPartialModel> GetCommunityChallengesAsync(string communityId);

        [Get("/Community/{communityId}/Challenge/{challengeId}")]
        [Headers("X-User:")]
        Task<ChallengeModel> GetChallengeAsync(string communityId, string challengeId);

        /// <summary>
        /// Parameters bind to placeholders by name. pageSize falls back to 25 only when the caller
        /// omits it, and the value is still written into the path, so offset 50 requests
        /// /Leaderboard/50/25.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/{challengeId}/Leaderboard/{offset}/{pageSize}")]
        [Headers("X-User:")]
        Task<IReadOnlyList<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesAsync(string communityId,
            string challengeId, int offset, int pageSize = 25);

        /// <summary>
        /// The route puts pageSize before WhichView while the parameter list puts it last. Refit
        /// matches by name, so each segment is still filled correctly. pageSize stays last because
        /// a C# optional parameter must follow the required ones. WhichView is a plain string, not
        /// one of the view enums.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/{challengeId}/Leaderboard/{offset}/{pageSize}/{WhichView}")]
        [Headers("X-User:")]
        Task<List<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesByWhichViewAsync(string communityId,
            string challengeId, int offset, string WhichView, int pageSize = 25);

        [Get("/Community/{communityId}/Challenge/{challengeId}/Participant")]
        [Headers("X-User:")]
        Task<IReadOnlyList<ChallengeParticipantModel>> GetChallengeParticipantsAsync(
            string communityId,
            string challengeId);

        [Get("/Community/{communityId}/Challenge/{challengeId}/ParticipantResults")]
        [Headers("X-User:")]
        Task<ChallengeParticipantsResultsModel> GetChallengeParticipantResultsAsync(
            string communityId,
            string challengeId);

        [Get("/Community/{communityId}/Challenge/{challengeId}/Attempt")]
        [Headers("X-User:")]
        Task<IReadOnlyList<ChallengeAttemptModel>> GetChallengeAttemptsAsync(
            string communityId,
            string challengeId);

        [Post("/Community/{communityId}/Challenge/{challengeId}/AttemptMedia")]
        [Headers("X-User:")]
        Task<AttemptMediaUploadModel> RequestAttemptMediaUploadUrl(
            string communityId,
            string challengeId);

        /// <summary>
        /// PUT and POST share the Attempt route and differ by verb and body type. The PUT sends an
        /// approval model and expects no response content. The POST sends a creation model and
        /// returns a ChallengeEntryResult.
        /// </summary>
        [Put("/Community/{communityId}/Challenge/{challengeId}/Attempt")]
        [Headers("X-User:")]
        Task UpdateChallengeAttemptAsync(string communityId, string challengeId, [Body]ApproveChallengeAttemptModel updateModel);

        [Post("/Community/{communityId}/Challenge/{challengeId}/Attempt")]
        [Headers("X-User:")]
        Task<ChallengeEntryResult> CreateChallengeAttemptAsync(string communityId, string challengeId,
            [Body]CreateChallengeAttemptModel createModel);

        [Get("/Community/{communityId}/Challenge/{challengeId}/UserAttempt/V2/{userId}")]
        [Headers("X-User:")]
        Task<OtherResultsModalView> GetChallengeAttemptsForUserAsync(
            string communityId,
            string challengeId,
            string userId);

        /// <summary>
        /// Takes the same ChallengeEntryResult type that CreateChallengeAttemptAsync returns, so
        /// that result can be passed on as the body.
        /// </summary>
        [Post("/Community/{communityId}/StartVideoProcessing")]
        [Headers("X-User:")]
        Task RequestVideoProcess(string communityId, [Body]ChallengeEntryResult createModel);

        /// <summary>
        /// Group-play leaderboards return a whole ChallengeModel, the type GetChallengeAsync
        /// returns, rather than a list of entries. isFutureDate is formatted into its own path
        /// segment.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/{challengeId}/Leaderboard/GroupPlays/{filteredGroupPlayId}/{isFutureDate}/{offset}/{pageSize}")]
        [Headers("X-User:")]
        Task<ChallengeModel> GetChallengeLeadearboardEntriesForGPAsync(string communityId,
            string challengeId, string filteredGroupPlayId, bool isFutureDate, int offset, int pageSize = 25);

        /// <summary>
        /// Same route as the one above plus a trailing WhichView segment. As in the non-group-play
        /// version, the parameter order differs from the segment order.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/{challengeId}/Leaderboard/GroupPlays/{filteredGroupPlayId}/{isFutureDate}/{offset}/{pageSize}/{WhichView}")]
        [Headers("X-User:")]
        Task<ChallengeModel> GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId,
            string challengeId, string filteredGroupPlayId, bool isFutureDate, int offset, string WhichView, int pageSize = 25);

        [Get("/Community/{communityId}/Challenge/{challengeId}/SignUp/{actionPartialGroupPlay}/{groupPlayManagerId}")]
        [Headers("X-User:")]
        Task<ChallengeEventInfoModel> GetChallengeInfoAsync(string communityId,
            string challengeId, string actionPartialGroupPlay, string groupPlayManagerId);

        /// <summary>
        /// Sent as a POST with the participant and entry ids in the path and no body.
        /// </summary>
        [Post("/Community/{communityId}/Challenge/{challengeId}/DeleteEntry/{participantId}/{entryId}")]
        [Headers("X-User:")]
        Task<ReturnResult> DeleteChallengeAttemptAsync(string communityId, string challengeId, string participantId, string entryId);

        /// <summary>
        /// Position is an int written into the second path segment, between communityId and the
        /// TeamTrackerGroup literal.
        /// </summary>
        [Get("/Community/{communityId}/{Position}/TeamTrackerGroup/{UserId}")]
        [Headers("X-User:")]
        Task<TeamChallengeModel> GetTeamTrackerGroupContainersAsync(string communityId, int Position, string UserId);

        /// <summary>
        /// Issued as a GET. The reject flag travels as a path segment, and the result type comes
        /// from the Common models namespace.
        /// </summary>
        [Get("/Community/{communityId}/ApproveReject/{TeamTrackerGroupId}/{userId}/{applicantId}/{reject}")]
        [Headers("X-User:")]
        Task<Common.Models.RemovedRefunded> TeamTrackerApproveRejectAsync(string communityId, string TeamTrackerGroupId, string userId, string applicantId, bool reject);

        /// <summary>
        /// Unlike the other leaderboard calls, pageSize has no default here, so callers must pass
        /// it.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/{challengeId}/IndividualLeaderboard/{offset}/{pageSize}")]
        [Headers("X-User:")]
        Task<List<LeaderboardEntryModel>> GetIndividualChallengeLeaderboard(string communityId, string challengeId, int offset, int pageSize);

        [Get("/Community/{communityId}/TeamTrackerGroupDelete/TeamTrackerGroup/{containerId}/{userId}")]
        [Headers("X-User:")]
        Task<Common.Models.OperationResult> TeamTrackerGroupDelete(string communityId, string containerId, string userId);

        [Get("/Community/{communityId}/PublicPrivateTeamSwitch/TeamTrackerGroup/{userId}/{participantId}")]
        [Headers("X-User:")]
        Task<bool> PublicPrivateTeamSwitch(string communityId, string userId, string participantId);

        /// <summary>
        /// The literal cancelapplication segment sits between Challenge and challengeId. The result
        /// is Common.AjaxResult, unlike the other calls' model types.
        /// </summary>
        [Get("/Community/{communityId}/Challenge/cancelapplication/{challengeId}/{groupPlayManagerId}/{UserId}")]
        [Headers("X-User:")]
        Task<Common.AjaxResult> CancelApplication(string communityId, string challengeId, string groupPlayManagerId, string userId);

    }
}
