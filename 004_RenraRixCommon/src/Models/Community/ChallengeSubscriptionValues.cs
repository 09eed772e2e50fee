using System.Collections.Generic;

namespace RenraRix.Common.Models.Community
{
    /// <summary>
    /// What the community has paid for: a challenge opens if its kind is upgraded or its id is in
    /// that kind's free list.
    /// </summary>
    public class ChallengeSubscriptionValues
    {
        public bool HasUpgradedEvidenceBased { get; set; }

        public bool HasUpgradedActivityTracker { get; set; }

        public List<string> FreeInstanceIdsEvidenceBased { get; set; }

        public List<string> FreeInstanceIdsActivityTracker { get; set; }
    }
}
