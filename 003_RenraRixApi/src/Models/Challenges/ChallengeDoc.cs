/*
 * Holds a challenge's stored definition. It covers the owning community, group and manager ids, a
 * description with optional video, photo and PDF attachments, and the measurement, participant,
 * best-result and overall-result settings. It also holds attempt and media rules, visibility and
 * ranking flags, rewards, points tables and tracker options. Newtonsoft.Json maps it by declared
 * property names and skips only IdStripped, which returns Id unchanged.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeDoc
    {
        public string Id { get; set; }
        [JsonIgnore]
        public string IdStripped
        {
            get
            {
                return Id;
            }
        }
        public string CommunityId { get; set; }
        public string GroupId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public RenraRixAttachment DescriptionVideoAttachment { get; set; }
        public RenraRixAttachment DescriptionPhotoAttachment { get; set; }
        public RenraRixAttachment DescriptionPdfAttachment { get; set; }
        public string ActivityType { get; set; }
        public ChallengeType ChallengeType { get; set; }
        public string CategoryId { get; set; }
        public ChallengeMeasurementType ChallengeMeasurementType { get; set; }
        public ChallengeParticipantType ChallengeParticipantType { get; set; }
        public ChallengeBest ChallengeBest { get; set; }
        public ChallengeOverallResult ChallengeOverallResult { get; set; }
        public int? NumberAttempts { get; set; }
        public bool MustUploadMedia { get; set; }
        public bool IsFinished { get; set; }
        public bool IsHidden { get; set; }
        public bool HasRankingTable { get; set; }
        public List<string> LinkedDataFields { get; set; }
        public List<TargetReward> TargetRewards { get; set; }
        public string UnitLabel { get; set; }
        public int? MaxPoints { get; set; }
        public string PointSetId { get; set; }
        public string PointTableId { get; set; }
        public TrackerActivity TrackerActivity { get; set; }
        public bool IsTrackerEventChallenge { get; set; }
        public bool AdminOnlyTeams { get; set; }

       
        /// <summary>
        /// Newtonsoft.Json runs this constructor before setting the fields present in the JSON, so
        /// these defaults survive deserialization. A payload without MustUploadMedia gives true,
        /// and one without ChallengeParticipantType gives User. The two lists start empty instead
        /// of null. Only the PDF attachment is pre-created, so the video and photo attachments stay
        /// null unless sent.
        /// </summary>
        public ChallengeDoc()
        {
            ChallengeParticipantType = ChallengeParticipantType.User;
            LinkedDataFields = new List<string>();
            MustUploadMedia = true;
            TargetRewards = new List<TargetReward>();

            DescriptionPdfAttachment = new RenraRixAttachment();
        }
    }
}
