/*
 * Exposes the challenge endpoints of IChallengeClient as methods that all follow one path. Each
 * method packs its parameters, in declared order, into an object array. It then asks the shared
 * request builder for a function keyed by the method's name and parameter types, runs that
 * function with the stored HttpClient and the array, and casts the returned object to the task
 * type the method declares. Every member is written twice: once as a public method on the class
 * and once as an explicit interface implementation. Calls made through IChallengeClient reach the
 * explicit copies, and both copies build the same request.
 */
using Refit;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common;
using RenraRix.Api;
using RenraRix.Api.Models;
using RenraRix.Api.Models.Challenges;
namespace Refit.Implementation
{
    // RestService.For finds the client below by name: Generated, then the assembly name RenraRix.Api as RenraRix_Api.
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::RenraRix.ApiRefitInternalGenerated.Preserve]
    [Obfuscation(Exclude=true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static partial class GeneratedRenraRix_Api
    {

        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::RenraRix.ApiRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        partial class RenraRixApiIChallengeClient : RenraRix.Api.IChallengeClient
        {
            /// <summary>
            /// Set once in the constructor and shared by every method. It turns a method name plus
            /// its parameter types into a function that performs the HTTP call, so all request
            /// details come from the interface member it resolves, not from this class.
            /// </summary>
            private readonly Refit.IRequestBuilder requestBuilder;
            /// <inheritdoc />
            public System.Net.Http.HttpClient Client { get; }
            /// <inheritdoc />
            public RenraRixApiIChallengeClient(System.Net.Http.HttpClient client, Refit.IRequestBuilder requestBuilder)
            {
                // Neither constructor argument is checked. A null requestBuilder surfaces as a
                // NullReferenceException on the first method call, not here, because the field is
                // only dereferenced inside the methods.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Common.Models.Community.ListChallengesPartialModel> GetCommunityChallengesAsync(string communityId)
            {
                // The array order must follow the parameter order of the interface method, because
                // the builder pairs each element with the parameter at the same position.
                var arguments = new object[] { communityId };
                // The name string and the Type array together pick out one interface member. The
                // string must match the member name character for character, so renaming the
                // interface method without changing this literal breaks the lookup. The builder is
                // asked again on every call, and this class keeps no copy of the returned
                // function.
                var func = requestBuilder.BuildRestResultFuncForMethod("GetCommunityChallengesAsync", new Type[] { typeof(string) });
                // The function returns object, so the cast restores the declared type. If the
                // object were not a Task of exactly this result type, the cast would throw
                // InvalidCastException at this point, before any awaiting happens.
                return (Task<RenraRix.Common.Models.Community.ListChallengesPartialModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> GetChallengeAsync(string communityId, string challengeId)
            {
                // Two identifiers go in, community first and challenge second. Swapping them here
                // would silently bind each value to the other parameter.
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> GetChallengeLeadearboardEntriesAsync(string communityId, string challengeId, System.Int32 offset, System.Int32 pageSize)
            {
                // The two int arguments are boxed into the array. For example, ("c1", "ch9", 20,
                // 10) becomes { "c1", "ch9", 20, 10 }, with offset 20 and pageSize 10 at positions
                // 2 and 3.
                var arguments = new object[] { communityId, challengeId, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesAsync", new Type[] { typeof(string), typeof(string), typeof(int), typeof(int) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> GetChallengeLeadearboardEntriesByWhichViewAsync(string communityId, string challengeId, System.Int32 offset, System.String WhichView, System.Int32 pageSize)
            {
                // WhichView sits between offset and pageSize, matching the signature. The Type
                // array below lists typeof(string) in the same fourth slot, so the element order
                // and the type order must change together.
                var arguments = new object[] { communityId, challengeId, offset, WhichView, pageSize };
                // The parameter types differ from GetChallengeLeadearboardEntriesAsync only by the
                // extra string in the fourth position, and the method name differs as well. Either
                // difference alone would be enough for the builder to tell the two members apart.
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesByWhichViewAsync", new Type[] { typeof(string), typeof(string), typeof(int), typeof(string), typeof(int) });
                return (Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeParticipantModel>> GetChallengeParticipantsAsync(string communityId, string challengeId)
            {
                // Same two-string shape as GetChallengeAsync. Only the name literal and the result
                // type separate the two calls.
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeParticipantsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeParticipantModel>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeParticipantsResultsModel> GetChallengeParticipantResultsAsync(string communityId, string challengeId)
            {
                // The result here is a single ChallengeParticipantsResultsModel rather than a
                // list, which is why the cast names that type directly.
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeParticipantResultsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeParticipantsResultsModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeAttemptModel>> GetChallengeAttemptsAsync(string communityId, string challengeId)
            {
                // Returns the attempts as an IReadOnlyList. The cast must keep that exact
                // interface type, because a Task<List<...>> object would not cast to
                // Task<IReadOnlyList<...>>.
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAttemptsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeAttemptModel>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.AttemptMediaUploadModel> RequestAttemptMediaUploadUrl(string communityId, string challengeId)
            {
                // Asks for upload details for attempt media. Only the two identifiers are sent;
                // nothing about the media itself passes through this method.
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("RequestAttemptMediaUploadUrl", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.AttemptMediaUploadModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task UpdateChallengeAttemptAsync(string communityId, string challengeId, RenraRix.Api.Models.Challenges.ApproveChallengeAttemptModel updateModel)
            {
                // The model object is placed in the array as a reference alongside the two
                // identifiers. Its Type entry below names ApproveChallengeAttemptModel, the
                // declared parameter type, even if a derived instance is passed.
                var arguments = new object[] { communityId, challengeId, updateModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("UpdateChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(RenraRix.Api.Models.Challenges.ApproveChallengeAttemptModel) });
                // The interface declares a plain Task with no result, so the function's object is
                // cast to the non-generic Task and callers can only await completion.
                return (Task)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeEntryResult> CreateChallengeAttemptAsync(string communityId, string challengeId, RenraRix.Api.Models.Challenges.CreateChallengeAttemptModel createModel)
            {
                // createModel is the third element. The returned ChallengeEntryResult is the same
                // type RequestVideoProcess takes as its second argument.
                var arguments = new object[] { communityId, challengeId, createModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("CreateChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(RenraRix.Api.Models.Challenges.CreateChallengeAttemptModel) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeEntryResult>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.OtherResultsModalView> GetChallengeAttemptsForUserAsync(string communityId, string challengeId, string userId)
            {
                var arguments = new object[] { communityId, challengeId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAttemptsForUserAsync", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.OtherResultsModalView>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task RequestVideoProcess(string communityId, RenraRix.Api.Models.Challenges.ChallengeEntryResult createModel)
            {
                // Only two elements go in: the community identifier and a ChallengeEntryResult.
                // That result type matches what CreateChallengeAttemptAsync returns.
                var arguments = new object[] { communityId, createModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("RequestVideoProcess", new Type[] { typeof(string), typeof(RenraRix.Api.Models.Challenges.ChallengeEntryResult) });
                return (Task)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> GetChallengeLeadearboardEntriesForGPAsync(string communityId, string challengeId, string filteredGroupPlayId, System.Boolean isFutureDate, System.Int32 offset, System.Int32 pageSize)
            {
                // Six arguments, with the bool and both ints boxed. For example, ("c1", "ch9",
                // "gp2", true, 0, 25) becomes { "c1", "ch9", "gp2", true, 0, 25 }, and its Type
                // array reads string, string, string, bool, int, int.
                var arguments = new object[] { communityId, challengeId, filteredGroupPlayId, isFutureDate, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesForGPAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool), typeof(int), typeof(int) });
                // Unlike the other leaderboard methods, this one is cast to a single
                // ChallengeModel, matching the return type the interface declares for it.
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId, string challengeId, string filteredGroupPlayId, System.Boolean isFutureDate, System.Int32 offset, System.String WhichView, System.Int32 pageSize)
            {
                // Seven arguments, the longest list in the class. WhichView is sixth, after offset
                // and before pageSize. The Type array below repeats that exact sequence, so
                // inserting a parameter means editing both arrays at the same index.
                var arguments = new object[] { communityId, challengeId, filteredGroupPlayId, isFutureDate, offset, WhichView, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesByWhichViewForGpAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool), typeof(int), typeof(string), typeof(int) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeEventInfoModel> GetChallengeInfoAsync(string communityId, string challengeId, string actionPartialGroupPlay, string groupPlayManagerId)
            {
                // Four strings go in, in declared order. The builder tells them apart only by
                // position, since all four share the string type.
                var arguments = new object[] { communityId, challengeId, actionPartialGroupPlay, groupPlayManagerId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeInfoAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeEventInfoModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Common.ReturnResult> DeleteChallengeAttemptAsync(string communityId, string challengeId, string participantId, string entryId)
            {
                // participantId and entryId follow the community and challenge identifiers. Their
                // order here fixes which value the builder binds to each parameter.
                var arguments = new object[] { communityId, challengeId, participantId, entryId };
                var func = requestBuilder.BuildRestResultFuncForMethod("DeleteChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                // The cast names ReturnResult from RenraRix.Common, the result type the interface
                // declares for deleting an attempt.
                return (Task<RenraRix.Common.ReturnResult>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.TeamChallengeModel> GetTeamTrackerGroupContainersAsync(string communityId, System.Int32 Position, string UserId)
            {
                // Position is an int between two strings. The Type array mirrors that as string,
                // int, string; reordering one without the other would make the lookup fail or
                // mismatch.
                var arguments = new object[] { communityId, Position, UserId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetTeamTrackerGroupContainersAsync", new Type[] { typeof(string), typeof(int), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.TeamChallengeModel>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Common.Models.RemovedRefunded> TeamTrackerApproveRejectAsync(string communityId, string TeamTrackerGroupId, string userId, string applicantId, System.Boolean reject)
            {
                // The reject flag is the last element and is boxed as a bool. TeamTrackerGroupId
                // is the second element, not a challenge identifier as in most other methods.
                var arguments = new object[] { communityId, TeamTrackerGroupId, userId, applicantId, reject };
                var func = requestBuilder.BuildRestResultFuncForMethod("TeamTrackerApproveRejectAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool) });
                return (Task<RenraRix.Common.Models.RemovedRefunded>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> GetIndividualChallengeLeaderboard(string communityId, string challengeId, System.Int32 offset, System.Int32 pageSize)
            {
                // The parameter types are the same as GetChallengeLeadearboardEntriesAsync:
                // string, string, int, int. Only the name literal keeps the two lookups apart. The
                // result is a List here, not an IReadOnlyList.
                var arguments = new object[] { communityId, challengeId, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetIndividualChallengeLeaderboard", new Type[] { typeof(string), typeof(string), typeof(int), typeof(int) });
                return (Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Common.Models.OperationResult> TeamTrackerGroupDelete(string communityId, string containerId, string userId)
            {
                // containerId takes the second slot. The result type is OperationResult from
                // RenraRix.Common.Models.
                var arguments = new object[] { communityId, containerId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("TeamTrackerGroupDelete", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Common.Models.OperationResult>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<System.Boolean> PublicPrivateTeamSwitch(string communityId, string userId, string participantId)
            {
                // The interface declares Task<bool>, so the cast names System.Boolean as the
                // result type.
                var arguments = new object[] { communityId, userId, participantId };
                var func = requestBuilder.BuildRestResultFuncForMethod("PublicPrivateTeamSwitch", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<System.Boolean>)func(Client, arguments);
            }

            /// <inheritdoc />
            public System.Threading.Tasks.Task<RenraRix.Common.AjaxResult> CancelApplication(string communityId, string challengeId, string groupPlayManagerId, string userId)
            {
                // groupPlayManagerId comes before userId. With four strings, only their positions
                // carry meaning to the builder.
                var arguments = new object[] { communityId, challengeId, groupPlayManagerId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("CancelApplication", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                // The cast names AjaxResult from RenraRix.Common, which must stay the same type the
                // interface declares.
                return (Task<RenraRix.Common.AjaxResult>)func(Client, arguments);
            }

            /// <summary>
            /// An explicit interface implementation is what C# calls when the object is used
            /// through IChallengeClient. Its body matches the public GetCommunityChallengesAsync
            /// above, so a change to one request must be made in both copies.
            /// </summary>
            System.Threading.Tasks.Task<RenraRix.Common.Models.Community.ListChallengesPartialModel> RenraRix.Api.IChallengeClient.GetCommunityChallengesAsync(string communityId)
            {
                
                // A one-element array. Passing a null communityId stores a null element, and how
                // that is handled is left to the function the builder returns.
                var arguments = new object[] { communityId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetCommunityChallengesAsync", new Type[] { typeof(string) });
                return (Task<RenraRix.Common.Models.Community.ListChallengesPartialModel>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> RenraRix.Api.IChallengeClient.GetChallengeAsync(string communityId, string challengeId)
            {
                
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            /// <summary>
            /// Through the interface, this copy receives offset and pageSize and boxes them exactly
            /// as the public method does, so both paths send identical arguments.
            /// </summary>
            System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> RenraRix.Api.IChallengeClient.GetChallengeLeadearboardEntriesAsync(string communityId, string challengeId, System.Int32 offset, System.Int32 pageSize)
            {
                
                var arguments = new object[] { communityId, challengeId, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesAsync", new Type[] { typeof(string), typeof(string), typeof(int), typeof(int) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            /// <summary>
            /// The interface path for the WhichView variant. Its name literal and Type array must
            /// stay identical to the public copy, or calls through IChallengeClient would resolve
            /// differently from direct calls.
            /// </summary>
            System.Threading.Tasks.Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> RenraRix.Api.IChallengeClient.GetChallengeLeadearboardEntriesByWhichViewAsync(string communityId, string challengeId, System.Int32 offset, System.String WhichView, System.Int32 pageSize)
            {
                
                var arguments = new object[] { communityId, challengeId, offset, WhichView, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesByWhichViewAsync", new Type[] { typeof(string), typeof(string), typeof(int), typeof(string), typeof(int) });
                return (Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeParticipantModel>> RenraRix.Api.IChallengeClient.GetChallengeParticipantsAsync(string communityId, string challengeId)
            {
                
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeParticipantsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeParticipantModel>>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeParticipantsResultsModel> RenraRix.Api.IChallengeClient.GetChallengeParticipantResultsAsync(string communityId, string challengeId)
            {
                
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeParticipantResultsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeParticipantsResultsModel>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeAttemptModel>> RenraRix.Api.IChallengeClient.GetChallengeAttemptsAsync(string communityId, string challengeId)
            {
                
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAttemptsAsync", new Type[] { typeof(string), typeof(string) });
                return (Task<System.Collections.Generic.IReadOnlyList<RenraRix.Api.Models.Challenges.ChallengeAttemptModel>>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.AttemptMediaUploadModel> RenraRix.Api.IChallengeClient.RequestAttemptMediaUploadUrl(string communityId, string challengeId)
            {
                
                var arguments = new object[] { communityId, challengeId };
                var func = requestBuilder.BuildRestResultFuncForMethod("RequestAttemptMediaUploadUrl", new Type[] { typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.AttemptMediaUploadModel>)func(Client, arguments);
            }

            /// <summary>
            /// The interface version of the update call also returns the non-generic Task, so
            /// nothing from the response body reaches the caller on this path.
            /// </summary>
            System.Threading.Tasks.Task RenraRix.Api.IChallengeClient.UpdateChallengeAttemptAsync(string communityId, string challengeId, RenraRix.Api.Models.Challenges.ApproveChallengeAttemptModel updateModel)
            {
                
                var arguments = new object[] { communityId, challengeId, updateModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("UpdateChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(RenraRix.Api.Models.Challenges.ApproveChallengeAttemptModel) });
                return (Task)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeEntryResult> RenraRix.Api.IChallengeClient.CreateChallengeAttemptAsync(string communityId, string challengeId, RenraRix.Api.Models.Challenges.CreateChallengeAttemptModel createModel)
            {
                
                var arguments = new object[] { communityId, challengeId, createModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("CreateChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(RenraRix.Api.Models.Challenges.CreateChallengeAttemptModel) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeEntryResult>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.OtherResultsModalView> RenraRix.Api.IChallengeClient.GetChallengeAttemptsForUserAsync(string communityId, string challengeId, string userId)
            {
                
                var arguments = new object[] { communityId, challengeId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeAttemptsForUserAsync", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.OtherResultsModalView>)func(Client, arguments);
            }

            /// <summary>
            /// The interface copy sends the ChallengeEntryResult unchanged as the second element,
            /// just like the public copy.
            /// </summary>
            System.Threading.Tasks.Task RenraRix.Api.IChallengeClient.RequestVideoProcess(string communityId, RenraRix.Api.Models.Challenges.ChallengeEntryResult createModel)
            {
                
                var arguments = new object[] { communityId, createModel };
                var func = requestBuilder.BuildRestResultFuncForMethod("RequestVideoProcess", new Type[] { typeof(string), typeof(RenraRix.Api.Models.Challenges.ChallengeEntryResult) });
                return (Task)func(Client, arguments);
            }

            /// <summary>
            /// The six boxed arguments and their Type array match the public
            /// GetChallengeLeadearboardEntriesForGPAsync element for element.
            /// </summary>
            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> RenraRix.Api.IChallengeClient.GetChallengeLeadearboardEntriesForGPAsync(string communityId, string challengeId, string filteredGroupPlayId, System.Boolean isFutureDate, System.Int32 offset, System.Int32 pageSize)
            {
                
                var arguments = new object[] { communityId, challengeId, filteredGroupPlayId, isFutureDate, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesForGPAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool), typeof(int), typeof(int) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeModel> RenraRix.Api.IChallengeClient.GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId, string challengeId, string filteredGroupPlayId, System.Boolean isFutureDate, System.Int32 offset, System.String WhichView, System.Int32 pageSize)
            {
                
                // Seven elements in the same order as the public copy. Keep the two lists aligned
                // whenever the interface signature changes.
                var arguments = new object[] { communityId, challengeId, filteredGroupPlayId, isFutureDate, offset, WhichView, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeLeadearboardEntriesByWhichViewForGpAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool), typeof(int), typeof(string), typeof(int) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeModel>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.ChallengeEventInfoModel> RenraRix.Api.IChallengeClient.GetChallengeInfoAsync(string communityId, string challengeId, string actionPartialGroupPlay, string groupPlayManagerId)
            {
                
                var arguments = new object[] { communityId, challengeId, actionPartialGroupPlay, groupPlayManagerId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetChallengeInfoAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.ChallengeEventInfoModel>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Common.ReturnResult> RenraRix.Api.IChallengeClient.DeleteChallengeAttemptAsync(string communityId, string challengeId, string participantId, string entryId)
            {
                
                var arguments = new object[] { communityId, challengeId, participantId, entryId };
                var func = requestBuilder.BuildRestResultFuncForMethod("DeleteChallengeAttemptAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Common.ReturnResult>)func(Client, arguments);
            }

            /// <summary>
            /// The int Position stays in the middle here as well. The interface copy and the public
            /// copy must agree on that layout.
            /// </summary>
            System.Threading.Tasks.Task<RenraRix.Api.Models.Challenges.TeamChallengeModel> RenraRix.Api.IChallengeClient.GetTeamTrackerGroupContainersAsync(string communityId, System.Int32 Position, string UserId)
            {
                
                var arguments = new object[] { communityId, Position, UserId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetTeamTrackerGroupContainersAsync", new Type[] { typeof(string), typeof(int), typeof(string) });
                return (Task<RenraRix.Api.Models.Challenges.TeamChallengeModel>)func(Client, arguments);
            }

            /// <summary>
            /// The reject bool is boxed last, as in the public copy. The cast keeps RemovedRefunded
            /// from RenraRix.Common.Models.
            /// </summary>
            System.Threading.Tasks.Task<RenraRix.Common.Models.RemovedRefunded> RenraRix.Api.IChallengeClient.TeamTrackerApproveRejectAsync(string communityId, string TeamTrackerGroupId, string userId, string applicantId, System.Boolean reject)
            {
                
                var arguments = new object[] { communityId, TeamTrackerGroupId, userId, applicantId, reject };
                var func = requestBuilder.BuildRestResultFuncForMethod("TeamTrackerApproveRejectAsync", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool) });
                return (Task<RenraRix.Common.Models.RemovedRefunded>)func(Client, arguments);
            }

            /// <summary>
            /// Shares its parameter types with GetChallengeLeadearboardEntriesAsync, so the name
            /// literal alone keeps this interface call bound to the right member.
            /// </summary>
            System.Threading.Tasks.Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>> RenraRix.Api.IChallengeClient.GetIndividualChallengeLeaderboard(string communityId, string challengeId, System.Int32 offset, System.Int32 pageSize)
            {
                
                var arguments = new object[] { communityId, challengeId, offset, pageSize };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetIndividualChallengeLeaderboard", new Type[] { typeof(string), typeof(string), typeof(int), typeof(int) });
                return (Task<System.Collections.Generic.List<RenraRix.Api.Models.Challenges.LeaderboardEntryModel>>)func(Client, arguments);
            }

            System.Threading.Tasks.Task<RenraRix.Common.Models.OperationResult> RenraRix.Api.IChallengeClient.TeamTrackerGroupDelete(string communityId, string containerId, string userId)
            {
                
                var arguments = new object[] { communityId, containerId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("TeamTrackerGroupDelete", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Common.Models.OperationResult>)func(Client, arguments);
            }

            /// <summary>
            /// Through the interface, the result is still cast to Task&lt;bool&gt;. A function
            /// returning any other task type would throw InvalidCastException here.
            /// </summary>
            System.Threading.Tasks.Task<System.Boolean> RenraRix.Api.IChallengeClient.PublicPrivateTeamSwitch(string communityId, string userId, string participantId)
            {
                
                var arguments = new object[] { communityId, userId, participantId };
                var func = requestBuilder.BuildRestResultFuncForMethod("PublicPrivateTeamSwitch", new Type[] { typeof(string), typeof(string), typeof(string) });
                return (Task<System.Boolean>)func(Client, arguments);
            }

            /// <summary>
            /// The last explicit copy. It casts to AjaxResult from RenraRix.Common, the same type
            /// as its public twin, so both paths return the same result object type.
            /// </summary>
            System.Threading.Tasks.Task<RenraRix.Common.AjaxResult> RenraRix.Api.IChallengeClient.CancelApplication(string communityId, string challengeId, string groupPlayManagerId, string userId)
            {
                
                var arguments = new object[] { communityId, challengeId, groupPlayManagerId, userId };
                var func = requestBuilder.BuildRestResultFuncForMethod("CancelApplication", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                return (Task<RenraRix.Common.AjaxResult>)func(Client, arguments);
            }
        }
    }
}
