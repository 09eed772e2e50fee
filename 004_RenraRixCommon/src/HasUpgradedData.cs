namespace RenraRix.Common
{
    /// <summary>
    /// Which features of the community its subscription has upgraded (all their items open).
    /// </summary>
    public class HasUpgradedData
    {
        public bool HasUpgradedTournament { get; set; }

        public bool HasUpgradedLadders { get; set; }

        public bool HasUpgradedLeague { get; set; }

        public bool HasUpgradedLeaderboards { get; set; }
    }
}
