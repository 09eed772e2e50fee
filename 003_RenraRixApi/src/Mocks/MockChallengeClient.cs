/*
 * Answers every IChallengeClient call in memory, with no network access and no state kept between
 * calls. Most methods first await a fixed Task.Delay, usually one second, so callers see an
 * asynchronous pause. They then build a fresh result, either by deserializing a JSON literal with
 * Newtonsoft.Json or by returning a default value. Only offset and pageSize in three leaderboard
 * methods are ever read; every community, challenge, user, group and flag argument is ignored.
 * Each call builds new objects, so a change a caller makes to a returned model or list never shows
 * up in a later call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common.Models.Community;
using Refit;

namespace RenraRix.Api.Mocks
{
    /// <summary>
    /// Has no fields, so an instance holds no state and any two instances behave identically.
    /// </summary>
    public class MockChallengeClient : IChallengeClient
    {
        /// <summary>
        /// Ignores both ids and returns the same single challenge on every call. It has one
        /// target-reward entry, whose Target is written as the string "10" and whose Points is the
        /// number 100.
        /// </summary>
        public async Task<ChallengeModel> GetChallengeAsync(string communityId, string challengeId)
        {
            // Awaiting the delay makes the method hand back an incomplete task first and finish on
            // a later continuation, as a real remote call would.
            await Task.Delay(1000);

            // Newtonsoft matches JSON property names to model members case-insensitively by
            // default, so a casing change in the literal would still bind.
            return JsonConvert.DeserializeObject<ChallengeModel>(
                "{\"Id\":\"97-C\",\"CommunityId\":\"1128\",\"Name\":\"my challenge\",\"Description\":\"Hit 10 bulls eyes with darts\",\"TargetRewards\":[{\"Target\":\"10\",\"Points\":100}]}");
        }

        /// <summary>
        /// Reachable only through a reference typed as MockChallengeClient. A caller holding an
        /// IChallengeClient reaches the explicit GetCommunityChallengesAsync(string) further down,
        /// which returns a ListChallengesPartialModel instead of this list.
        /// </summary>
        public async Task<IReadOnlyList<PartialChallengeModel>> GetCommunityChallengesAsync(string communityId)
        {
            await Task.Delay(1000);

            // Returns sixteen challenges with ChallengeMeasurementType values covering 0 to 3. The
            // first two carry CanApproveResults true and the rest carry IsAdmin false; only one
            // sets ScorePropertyName. By default Newtonsoft skips JSON properties the target type
            // does not declare, so any flag PartialChallengeModel lacks is dropped without an
            // error.
            return JsonConvert.DeserializeObject<List<PartialChallengeModel>>(
                "[{\"Id\":\"865-B\",\"Name\":\"Run til\' you die\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"CanApproveResults\":true},{\"Id\":\"673-B\",\"Name\":\"Group Booking\'s Test \",\"ChallengeMeasurementType\":1,\"ScorePropertyName\":null,\"CanApproveResults\":true},{\"Id\":\"706-B\",\"Name\":\"challengeanalytics\",\"ChallengeMeasurementType\":2,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"769-B\",\"Name\":\"test display\",\"ChallengeMeasurementType\":3,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"833-B\",\"Name\":\"Permissions TEST\",\"ChallengeMeasurementType\":2,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"898-B\",\"Name\":\"Challenge 888\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"899-B\",\"Name\":\"Runner Runner\",\"ChallengeMeasurementType\":1,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"900-B\",\"Name\":\"Soccer\",\"ChallengeMeasurementType\":1,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"901-B\",\"Name\":\"jl test\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"929-B\",\"Name\":\"Test activity types\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"930-B\",\"Name\":\"test GPM datetime\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"903-B\",\"Name\":\"jl test2\",\"ChallengeMeasurementType\":3,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"904-B\",\"Name\":\"jl test3\",\"ChallengeMeasurementType\":3,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"961-B\",\"Name\":\"validation test\",\"ChallengeMeasurementType\":1,\"ScorePropertyName\":\"Skips\",\"IsAdmin\":false},{\"Id\":\"641-B\",\"Name\":\"Demo Challenge\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false},{\"Id\":\"1025-B\",\"Name\":\"Test Dates\",\"ChallengeMeasurementType\":0,\"ScorePropertyName\":null,\"IsAdmin\":false}]");
        }

        /// <summary>
        /// Pages a fixed leaderboard of 50 entries, positions 1 to 50, with scores given as quoted
        /// strings. Scores fall to 1799 at position 7 and stay tied at 1799 to the end. From
        /// position 18 on, the rows are identical except for Position.
        /// </summary>
        public async Task<IReadOnlyList<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesAsync(string communityId,
            string challengeId, int offset, int pageSize = 25)
        {
            await Task.Delay(1000);

            // Example: offset 0 with the default pageSize 25 gives positions 1 to 25, and offset
            // 25 gives 26 to 50. Offset 40 gives only 41 to 50, because Take stops at the end, and
            // offset 50 or more gives an empty list. Skip treats a negative offset as zero, and
            // Take with zero or a negative pageSize yields nothing. ToList is needed because Skip
            // and Take produce a lazy sequence, while the method returns a list.
            return JsonConvert
                .DeserializeObject<List<LeaderboardEntryModel>>(
                    "[{\"Position\":1,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/1.jpg\",\"Name\":\"Alan B. Carter\",\"Score\":\"3016\"},{\"Position\":2,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/1.jpg\",\"Name\":\"Beth C. Dunn\",\"Score\":\"2823\"},{\"Position\":3,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/2.jpg\",\"Name\":\"Carl D. Evans\",\"Score\":\"2634\"},{\"Position\":4,\"AvatarUrl\":\"\",\"Name\":\"Dan E. Foster\",\"Score\":\"2398\"},{\"Position\":5,\"AvatarUrl\":\"\",\"Name\":\"Ella F. Grant\",\"Score\":\"2045\"},{\"Position\":6,\"AvatarUrl\":\"\",\"Name\":\"Fay G. Hughes\",\"Score\":\"1834\"},{\"Position\":7,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/5.jpg\",\"Name\":\"Gina H. Irwin\",\"Score\":\"1799\"},{\"Position\":8,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/6.jpg\",\"Name\":\"Hope I. Jones\",\"Score\":\"1799\"},{\"Position\":9,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/4.jpg\",\"Name\":\"Ian J. Keller\",\"Score\":\"1799\"},{\"Position\":10,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/7.jpg\",\"Name\":\"Jane K. Lowe\",\"Score\":\"1799\"},{\"Position\":11,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/8.jpg\",\"Name\":\"Kate L. Moore\",\"Score\":\"1799\"},{\"Position\":12,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/9.jpg\",\"Name\":\"Lily M. Nash\",\"Score\":\"1799\"},{\"Position\":13,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/10.jpg\",\"Name\":\"Mia N. Olsen\",\"Score\":\"1799\"},{\"Position\":14,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/11.jpg\",\"Name\":\"Nora O. Price\",\"Score\":\"1799\"},{\"Position\":15,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/12.jpg\",\"Name\":\"Olga P. Quinn\",\"Score\":\"1799\"},{\"Position\":16,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/5.jpg\",\"Name\":\"Paul Q. Reed\",\"Score\":\"1799\"},{\"Position\":17,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/6.jpg\",\"Name\":\"Rob R. Stone\",\"Score\":\"1799\"},{\"Position\":18,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":19,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":20,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":21,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":22,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":23,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":24,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":25,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":26,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":27,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":28,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":29,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":30,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":31,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":32,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":33,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":34,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":35,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":36,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":37,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":38,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":39,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":40,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":41,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":42,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":43,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":44,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":45,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":46,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":47,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":48,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":49,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":50,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"}]")
                .Skip(offset)
                .Take(pageSize)
                .ToList();
        }

        /// <summary>
        /// Uses the same 50 entries and the same Skip and Take paging as
        /// GetChallengeLeadearboardEntriesAsync. WhichView is never read, so every view name yields
        /// identical pages. The return type is a mutable List rather than IReadOnlyList, as this
        /// member's signature requires.
        /// </summary>
        public async Task<List<LeaderboardEntryModel>> GetChallengeLeadearboardEntriesByWhichViewAsync(string communityId,
            string challengeId, int offset, string WhichView, int pageSize = 25)
        {
            await Task.Delay(1000);

            // This literal repeats the one in GetChallengeLeadearboardEntriesAsync entry for
            // entry, so a change to the leaderboard data has to be made in both places to keep the
            // two methods returning the same pages.
            return JsonConvert
                .DeserializeObject<List<LeaderboardEntryModel>>(
                    "[{\"Position\":1,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/1.jpg\",\"Name\":\"Alan B. Carter\",\"Score\":\"3016\"},{\"Position\":2,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/1.jpg\",\"Name\":\"Beth C. Dunn\",\"Score\":\"2823\"},{\"Position\":3,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/2.jpg\",\"Name\":\"Carl D. Evans\",\"Score\":\"2634\"},{\"Position\":4,\"AvatarUrl\":\"\",\"Name\":\"Dan E. Foster\",\"Score\":\"2398\"},{\"Position\":5,\"AvatarUrl\":\"\",\"Name\":\"Ella F. Grant\",\"Score\":\"2045\"},{\"Position\":6,\"AvatarUrl\":\"\",\"Name\":\"Fay G. Hughes\",\"Score\":\"1834\"},{\"Position\":7,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/5.jpg\",\"Name\":\"Gina H. Irwin\",\"Score\":\"1799\"},{\"Position\":8,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/6.jpg\",\"Name\":\"Hope I. Jones\",\"Score\":\"1799\"},{\"Position\":9,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/4.jpg\",\"Name\":\"Ian J. Keller\",\"Score\":\"1799\"},{\"Position\":10,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/7.jpg\",\"Name\":\"Jane K. Lowe\",\"Score\":\"1799\"},{\"Position\":11,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/8.jpg\",\"Name\":\"Kate L. Moore\",\"Score\":\"1799\"},{\"Position\":12,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/9.jpg\",\"Name\":\"Lily M. Nash\",\"Score\":\"1799\"},{\"Position\":13,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/10.jpg\",\"Name\":\"Mia N. Olsen\",\"Score\":\"1799\"},{\"Position\":14,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/11.jpg\",\"Name\":\"Nora O. Price\",\"Score\":\"1799\"},{\"Position\":15,\"AvatarUrl\":\"https://randomuser.me/api/portraits/women/12.jpg\",\"Name\":\"Olga P. Quinn\",\"Score\":\"1799\"},{\"Position\":16,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/5.jpg\",\"Name\":\"Paul Q. Reed\",\"Score\":\"1799\"},{\"Position\":17,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/6.jpg\",\"Name\":\"Rob R. Stone\",\"Score\":\"1799\"},{\"Position\":18,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":19,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":20,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":21,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":22,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":23,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":24,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":25,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":26,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":27,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":28,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":29,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":30,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":31,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":32,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":33,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":34,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":35,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":36,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":37,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":38,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":39,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":40,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":41,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":42,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":43,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":44,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":45,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":46,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":47,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":48,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":49,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"},{\"Position\":50,\"AvatarUrl\":\"https://randomuser.me/api/portraits/men/7.jpg\",\"Name\":\"Sean S. Tate\",\"Score\":\"1799\"}]")
                .Skip(offset)
                .Take(pageSize)
                .ToList();
        }

        /// <summary>
        /// Returns six attempts by one user on one challenge, with EntryIndex 0 to 5, a score
        /// string each, a Status of 0 or 1 and IsRejected false throughout. All but one carry a
        /// photo evidence URL, and none has video evidence or an avatar.
        /// </summary>
        public async Task<IReadOnlyList<ChallengeAttemptModel>> GetChallengeAttemptsAsync(string communityId,
            string challengeId)
        {
            await Task.Delay(1000);

            // EntryIndex rises in array order, but Date does not rise with it: the second entry's
            // timestamp is earlier than the first's, so a view that sorts by date shows a
            // different order than one that sorts by index.
            return JsonConvert.DeserializeObject<List<ChallengeAttemptModel>>(
                "[{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":0,\"Date\":\"2020-08-21T10:25:30.8619221\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"8\",\"PhotoEvidenceUrl\":\"https://storage.example/challenges/3ab56b1b-0754-4e6e-90f6-c5535e27afbe\",\"VideoEvidenceUrl\":null,\"Status\":1,\"IsRejected\":false},{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":1,\"Date\":\"2020-08-21T10:25:19.0504079\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"7\",\"PhotoEvidenceUrl\":\"https://storage.example/challenges/5f2d1e71-d87e-41cb-b5a7-ff60c7470318\",\"VideoEvidenceUrl\":null,\"Status\":1,\"IsRejected\":false},{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":2,\"Date\":\"2020-08-24T10:03:42.8967874\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"77\",\"PhotoEvidenceUrl\":null,\"VideoEvidenceUrl\":null,\"Status\":0,\"IsRejected\":false},{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":3,\"Date\":\"2020-08-24T11:36:40.5328752\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"45\",\"PhotoEvidenceUrl\":\"https://storage.example/challenges/86b265f3-99ed-43f4-ba9f-aed549d4b231\",\"VideoEvidenceUrl\":null,\"Status\":0,\"IsRejected\":false},{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":4,\"Date\":\"2020-08-24T11:38:42.5937788\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"100\",\"PhotoEvidenceUrl\":\"https://storage.example/challenges/e7cffa8f-23e0-4f8c-a06d-470c773d670a\",\"VideoEvidenceUrl\":null,\"Status\":1,\"IsRejected\":false},{\"UserId\":\"kqkqhy3jectuu\",\"ChallengeId\":\"705-B\",\"EntryIndex\":5,\"Date\":\"2020-08-24T11:59:00.8395943\",\"AvatarUrl\":null,\"Username\":\"Alex Sample\",\"Score\":\"12\",\"PhotoEvidenceUrl\":\"https://storage.example/challenges/648a3057-6771-4815-8c68-a0cf8b6313a2\",\"VideoEvidenceUrl\":null,\"Status\":1,\"IsRejected\":false}]");
        }

        /// <summary>
        /// Waits two seconds, twice as long as the other methods, then completes without reading
        /// updateModel. An approval or rejection sent here therefore leaves the list from
        /// GetChallengeAttemptsAsync unchanged.
        /// </summary>
        public async Task UpdateChallengeAttemptAsync(string communityId, string challengeId, ApproveChallengeAttemptModel updateModel)
        {
            await Task.Delay(2000);

            // A bare return in an async Task method is the same as reaching the closing brace; the
            // task completes successfully after the delay.
            return;
        }

        /// <summary>
        /// Returns two participants of one challenge, each with a user id, a participant id and a
        /// score string ("444" and "5").
        /// </summary>
        public async Task<IReadOnlyList<ChallengeParticipantModel>> GetChallengeParticipantsAsync(string communityId,
            string challengeId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<List<ChallengeParticipantModel>>(
                "[{\"UserId\":\"d586r78t3g4\",\"ParticipantId\":\"1313-B\",\"ChallengeId\":\"1316-B\",\"AvatarUrl\":\"\",\"Username\":\"Sam Tester\",\"Score\":\"444\"},{\"UserId\":\"yqjwfco9ldgpw6\",\"ParticipantId\":\"1268-B\",\"ChallengeId\":\"1316-B\",\"AvatarUrl\":\"\",\"Username\":\"Jordan Tester\",\"Score\":\"5\"}]");
        }

        /// <summary>
        /// Contains no await, so despite the async modifier it runs synchronously and returns an
        /// already-completed task, without the delay the other data methods add. The result carries
        /// UploadUrl set to string.Empty, and both ids are ignored.
        /// </summary>
        public async Task<AttemptMediaUploadModel> RequestAttemptMediaUploadUrl(string commnityId, string challengeId)
        {
            return new AttemptMediaUploadModel()
            {
                UploadUrl = string.Empty
            };
        }

        /// <summary>
        /// Refit reads [Body] only when it generates a client from an interface. This method is
        /// called directly, so the attribute has no effect here, and createModel is never read.
        /// </summary>
        public async Task<ChallengeEntryResult> CreateChallengeAttemptAsync(string communityId, string challengeId, [Body] CreateChallengeAttemptModel createModel)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<ChallengeEntryResult>("");        }


        /// <summary>
        /// Ignores its ids and waits one second, like the other literal-based methods below.
        /// Nothing here derives participant results from the attempts or participants the methods
        /// above return.
        /// </summary>
        public async Task<ChallengeParticipantsResultsModel> GetChallengeParticipantResultsAsync(string communityId, string challengeId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<ChallengeParticipantsResultsModel>("");
        }


        /// <summary>
        /// Contains no await and no delay, so the async method completes synchronously; userId is
        /// not read, like the other ids.
        /// </summary>
        public async Task<OtherResultsModalView> GetChallengeAttemptsForUserAsync(string communityId, string challengeId, string userId)
        {
            return JsonConvert.DeserializeObject<OtherResultsModalView>("");
        }

        /// <summary>
        /// Not marked async: it returns the Task.Delay task itself, so awaiting it simply waits one
        /// second. createModel is never read, and [Body] has no effect on a method called directly.
        /// </summary>
        public Task RequestVideoProcess(string communityId, [Body] ChallengeEntryResult createModel)
        {
            return Task.Delay(1000);
        }

        /// <summary>
        /// Explicit interface implementation, so it is the only GetCommunityChallengesAsync(string)
        /// a caller holding IChallengeClient can reach. It returns a completed task at once, with
        /// no delay, carrying default(ListChallengesPartialModel), which is null if that type is a
        /// class.
        /// </summary>
        Task<Common.Models.Community.ListChallengesPartialModel> IChallengeClient.GetCommunityChallengesAsync(string communityId)
        {
            return Task.FromResult(default(Common.Models.Community.ListChallengesPartialModel));
        }

        /// <summary>
        /// Of the two overloads with this name, this one has no isFutureDate parameter. It waits
        /// one second and never uses offset or pageSize, unlike the leaderboard methods above that
        /// page their data.
        /// </summary>
        public async Task<ChallengeModel> GetChallengeLeadearboardEntriesForGPAsync(string communityId, string challengeId, string filteredGroupPlayId, int offset, int pageSize = 25)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<ChallengeModel>("");
        }

        /// <summary>
        /// Takes the same arguments as the overload above plus WhichView. Neither WhichView nor the
        /// paging arguments are read.
        /// </summary>
        public async Task<ChallengeModel> GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId, string challengeId, string filteredGroupPlayId, int offset, string WhichView, int pageSize = 25)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<ChallengeModel>("");
        }

        /// <summary>
        /// Waits one second; actionPartialGroupPlay and groupPlayManagerId are not read, like the
        /// ids.
        /// </summary>
        public async Task<ChallengeEventInfoModel> GetChallengeInfoAsync(string communityId, string challengeId, string actionPartialGroupPlay, string groupPlayManagerId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<ChallengeEventInfoModel>("");
        }

        /// <summary>
        /// Uses Task.FromResult, so it returns an already-completed task with default(ReturnResult)
        /// and no delay. Nothing is removed, so later attempt lists are unchanged.
        /// </summary>
        public Task<Common.ReturnResult> DeleteChallengeAttemptAsync(string communityId, string challengeId, string participantId, string entryId)
        {
            return Task.FromResult(default(Common.ReturnResult));
        }

        /// <summary>
        /// Differs from the overload without isFutureDate in timing: it returns a completed task at
        /// once through Task.FromResult instead of awaiting a delay. It reads none of its
        /// arguments.
        /// </summary>
        public Task<ChallengeModel> GetChallengeLeadearboardEntriesForGPAsync(string communityId, string challengeId, string filteredGroupPlayId, bool isFutureDate, int offset, int pageSize = 25)
        {
            return Task.FromResult(default(ChallengeModel));
        }

        /// <summary>
        /// Follows the same immediate Task.FromResult pattern as the isFutureDate overload above;
        /// WhichView and isFutureDate are not read.
        /// </summary>
        public Task<ChallengeModel> GetChallengeLeadearboardEntriesByWhichViewForGpAsync(string communityId, string challengeId, string filteredGroupPlayId, bool isFutureDate, int offset, string WhichView, int pageSize = 25)
        {
            return Task.FromResult(default(ChallengeModel));
        }

        /// <summary>
        /// Waits one second; Position and UserId are not read, so every position and user gets the
        /// same outcome.
        /// </summary>
        public async Task<TeamChallengeModel> GetTeamTrackerGroupContainersAsync(string communityId, int Position, string UserId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<TeamChallengeModel>("");
        }

        /// <summary>
        /// Returns at once with the type's default value. The reject flag does not change the
        /// result, so approving and rejecting behave the same and no applicant's state changes.
        /// </summary>
        public Task<Common.Models.RemovedRefunded> TeamTrackerApproveRejectAsync(string communityId, string TeamTrackerGroupId, string userId, string applicantId, bool reject)
        {
            return Task.FromResult(default(Common.Models.RemovedRefunded));
        }

        /// <summary>
        /// Applies the same Skip and Take rules as GetChallengeLeadearboardEntriesAsync, but to the
        /// empty literal rather than the 50-entry data. pageSize has no default here, so every
        /// caller must pass it.
        /// </summary>
        public async Task<List<LeaderboardEntryModel>> GetIndividualChallengeLeaderboard(string communityId, string challengeId, int offset, int pageSize)
        {
            await Task.Delay(1000);

            return JsonConvert
              .DeserializeObject<List<LeaderboardEntryModel>>("")
              .Skip(offset)
              .Take(pageSize)
              .ToList();
        }

        /// <summary>
        /// Waits one second and deletes nothing; containerId and userId are not read.
        /// </summary>
        public async Task<Common.Models.OperationResult> TeamTrackerGroupDelete(string communityId, string containerId, string userId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<Common.Models.OperationResult>("");
        }

        /// <summary>
        /// Waits one second and switches nothing. The result does not depend on the user or
        /// participant passed, so repeated calls give the same answer.
        /// </summary>
        public async Task<bool> PublicPrivateTeamSwitch(string communityId, string userId, string participantId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<bool>("");
        }

        /// <summary>
        /// Waits one second and cancels nothing. All four ids are ignored, so a later call reports
        /// the same outcome and a cancelled application is not remembered.
        /// </summary>
        public async Task<Common.AjaxResult> CancelApplication(string communityId, string challengeId, string groupPlayManagerId, string userId)
        {
            await Task.Delay(1000);

            return JsonConvert.DeserializeObject<Common.AjaxResult>("");
        }
    }
}
