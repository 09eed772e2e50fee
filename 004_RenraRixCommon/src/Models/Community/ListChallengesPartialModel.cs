using System.Collections.Generic;

namespace RenraRix.Common.Models.Community
{
    /// <summary>
    /// A community's challenges split into the three tabs of the challenge list.
    /// </summary>
    public class ListChallengesPartialModel
    {
        public List<PartialChallengeModel> CurrentChallenges { get; set; }

        public List<PartialChallengeModel> MyChallenges { get; set; }

        public List<PartialChallengeModel> FinishedChallenges { get; set; }

        public ChallengeSubscriptionValues ChallengeSubscriptionValues { get; set; }
    }
}
