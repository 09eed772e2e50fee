/*
 * Request objects, each deriving from `BaseData`, that carry team, organisational unit, league,
 * tournament and player filters for fixture, standings, photo gallery, hall of fame and global
 * settings queries, plus product fields in `SpinActivity`. Only the gallery and hall of fame
 * requests have constructors; the others are filled through their setters.
 */
using RenraRix.Common.BaseEntities;
using StravaSharp;

namespace RenraRix.Common.Requests
{
    public class GetLeagueFixtures : BaseData
    {
        public int TeamId { get; set; }
    }

    public class GetLeagueStandings : BaseData
    {
        public int TeamId { get; set; }
    }

    public class GetPhotoGalleryRequest : BaseData
    {
        public string OrganisationalUnitUniqueId{get;set;}
        public string LeagueHierarchyUniqueId { get; set; }
        public string TournamentUniqueId { get; set; }
        public string TeamUniqueId { get; set; }
        public bool IsShuffle { get; set; }
        public int SkipTake { get; set; }
        public int TakeCount { get; set; }

        /// <summary>
        /// `skiptake` defaults to 0 and `TakeCount` to 30 when the caller omits them.
        /// </summary>
        public  GetPhotoGalleryRequest(string ouniqueId,string leagueId,string tournamentId,string teamId,bool IsShuffle=false,int skiptake=0,int TakeCount=30)
        {
            this.OrganisationalUnitUniqueId = ouniqueId;
            this.LeagueHierarchyUniqueId = leagueId;
            this.TournamentUniqueId = tournamentId;
            this.TeamUniqueId = teamId;
            // The parameter shares the property's name, so `this.` is what makes this assign the
            // property; without it the parameter would be assigned to itself and the property
            // would stay false.
            this.IsShuffle = IsShuffle;
            SkipTake = skiptake;
            // As with `IsShuffle`, `this.` is needed here because the parameter `TakeCount` hides
            // the property.
            this.TakeCount = TakeCount;
        }
    }

    public class GetHallOfFameRequest : BaseData
    {
        public string OrganisationalUnitUniqueId { get; set; }
        public string LeagueHierarchyUniqueId { get; set; }
        public string TournamentUniqueId { get; set; }
        public string TeamUniqueId { get; set; }
        public string ListType { get; set; }
        public string CategoryType { get; set; }
        public string PlayerUniqueIds { get; set; }
        public string PlayerNameFilter { get; set; }
        public int SkipTake { get; set; }
        public int TakeCount { get; set; }

        /// <summary>
        /// The eight identifier and filter strings are required, with no defaults, while `skiptake`
        /// defaults to 0 and `TakeCount` to 30. Every string is stored unchanged, including null.
        /// </summary>
        public GetHallOfFameRequest(string ouniqueId, string leagueId, string tournamentId, string teamId,string listType, string categoryType,string playerIds, string playerNameFilter, int skiptake = 0, int TakeCount = 30)
        {
            this.OrganisationalUnitUniqueId = ouniqueId;
            this.LeagueHierarchyUniqueId = leagueId;
            this.TournamentUniqueId = tournamentId;
            this.TeamUniqueId = teamId;
            this.ListType = listType;
            this.CategoryType = categoryType;
            this.PlayerUniqueIds = playerIds;
            this.PlayerNameFilter = playerNameFilter;
            SkipTake = skiptake;
            // Without `this.` the parameter `TakeCount` would be assigned to itself and the
            // property would stay 0.
            this.TakeCount = TakeCount;
        }
    }

    public class GetOUGlobalSettingsRequest : BaseData
    {
        public string OrganisationalUnitUniqueId { get; set; }
    }

    /// <summary>
    /// Holds one product's category, name, price and currency code, with separate Apple and Google
    /// product ids.
    /// </summary>
    public class SpinActivity : BaseData
    {
        public string productCategory { get; set; }
        public string productName { get; set; }
        public decimal productPrice { get; set; }
        public string currencyCode { get; set; }
        public string appleProductId { get; set; }
        public string googleProductId { get; set; }
        public string uniqueId { get; set; }
        public string conversionCode { get; set; }
        public string itemCode { get; set; }
    }

}
