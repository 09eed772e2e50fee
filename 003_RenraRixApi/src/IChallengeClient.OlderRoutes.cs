/*
 * Declares the challenge HTTP routes as a Refit interface, and Refit builds the client
 * implementation at runtime from the route attributes. Each method sends one request under
 * /api/Challenge/{communityId}, filling path placeholders from the parameters of the same name,
 * and the awaited task yields the response deserialized into the declared model. In the attempt
 * methods, the ChallengeEntryResult that CreateChallengeAttemptAsync returns is the same type
 * RequestVideoProcess takes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.GroupPlays;
using RenraRix.Common;
using Refit;

namespace RenraRix.Api
{
    public interface IChallengeClient
    {
         [Get("/api/Challenge/{communityId}/Challenges ")]
        Task<ListChallengesPartialModel> GetCommunityChallengesAsync(string communityId);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}")]
        Task<ChallengeModel> GetChallengeAsync(string communityId, string challengeId);
        /// <summary>
        /// Paging values are path segments, not query parameters: for example, offset 20 and
        /// pageSize 10 produce .../Leaderboard/20/10.
        /// </summary>
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Leaderboard/{offset}/{pageSize}")]
        Task<IReadOnlyList<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesAsync(string communityId, string challengeId,int offset,int pageSize);
        /// <summary>
        /// WhichView is an extra segment between offset and pageSize, so this route has one more
        /// segment than the plain leaderboard route and the two requests stay distinct.
        /// </summary>
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Leaderboard/{offset}/{WhichView}/{pageSize}")]
        Task<List<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesByWhichViewAsync(string communityId, string challengeId,int offset,string WhichView,int pageSize);
       
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Participants")]
        Task<IReadOnlyList<ChallengeParticipantModel>> GetChallengeParticipantsAsync(string communityId, string challengeId);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/ParticipantResults")]
        Task<ChallengeParticipantsResultsModel> GetChallengeParticipantResultsAsync(string communityId, string challengeId);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Attempts")]
        Task<IReadOnlyList<ChallengeAttemptModel>> GetChallengeAttemptsAsync(string communityId, string challengeId);
        /// <summary>
        /// Only the community and challenge IDs go in the path, so the request carries no media
        /// details and the server returns the upload model.
        /// </summary>
        [Post("/api/Challenge/{communityId}/Challenges/{challengeId}/AttemptMediaUpload")]
        Task<AttemptMediaUploadModel> RequestAttemptMediaUploadUrl(string communityId, string challengeId);
        /// <summary>
        /// Shares its path with the create route below; only the verb differs, PUT here with an
        /// ApproveChallengeAttemptModel and POST there with a CreateChallengeAttemptModel.
        /// </summary>
        [Put("/api/Challenge/{communityId}/Challenges/{challengeId}/Attempts")]
        Task UpdateChallengeAttemptAsync(string communityId, string challengeId, ApproveChallengeAttemptModel updateModel);
        [Post("/api/Challenge/{communityId}/Challenges/{challengeId}/Attempts")]
        Task<ChallengeEntryResult> CreateChallengeAttemptAsync(string communityId, string challengeId, CreateChallengeAttemptModel createModel);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Users/{userId}/Attempts")]
        Task<OtherResultsModalView> GetChallengeAttemptsForUserAsync(string communityId, string challengeId,string userId);
        [Post("/api/Challenge/{communityId}/VideoProcess")]
        Task RequestVideoProcess(string communityId, ChallengeEntryResult createModel);
        /// <summary>
        /// Unlike the other leaderboard routes, this one returns a whole ChallengeModel, and the
        /// group play filter and the isFutureDate flag are placed in the path before the paging
        /// values.
        /// </summary>
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Leaderboard/{filteredGroupPlayId}/{isFutureDate}/{offset}/{pageSize}")]
        Task<ChallengeModel> GetChallengeLeadearboardEntriesForGPAsync(string communityId, string challengeId, string filteredGroupPlayId, bool isFutureDate,int offset,int pageSize);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Leaderboard/{filteredGroupPlayId}/{isFutureDate}/{offset}/{WhichView}/{pageSize}")]
        Task<ChallengeModel> GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId, string challengeId, string filteredGroupPlayId, bool isFutureDate, int offset, string WhichView, int pageSize);
        [Get("/api/Challenge/{communityId}/Challenges/{challengeId}/Info/{actionPartialGroupPlay}/{groupPlayManagerId}")]
        Task<ChallengeEventInfoModel> GetChallengeInfoAsync(string communityId, string challengeId,string actionPartialGroupPlay, string groupPlayManagerId);
        /// <summary>
        /// All four identifiers go in the path, and the outcome comes back as a ReturnResult rather
        /// than an empty task.
        /// </summary>
        [Delete("/api/Challenge/{communityId}/Challenges/{challengeId}/Participant/{participantId}/Attempts/{entryId}")]
        Task<ReturnResult> DeleteChallengeAttemptAsync(string communityId, string challengeId,string participantId, string entryId);
    }
}
