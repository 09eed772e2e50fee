/*
 * Gathers what a team listing binds to: existing and current teams, groups, members, team
 * categories, venues, genders, category lists and team types. It also carries captain, group and
 * merchant selections and a team sheet deadline flag. The constructor gives each collection an
 * empty list, including Errors from BaseCommunityView, except CurrentTeams, which stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ListTeamView : BaseCommunityView
    {
        public string Captain { get; set; }

        public string Group { get; set; }

        public string MerchantId { get; set; }

        public IList<Teams> ExistingTeams { get; set; }

        public List<SelectListItem> Groups { get; set; }

        public List<CommunityGroup> CommunityGroups { get; set; }

        public IList<SelectListItem> AllMembers { get; set; }

        public IList<SelectListItem> CategoryMembers { get; set; }

        public List<TeamCategory> TeamCategories { get; set; }

        public IList<SelectListItem> TeamCategoriesList { get; set; }

        /// <summary>
        /// Typed as IEnumerable, so it starts as a List, but through this property callers can only
        /// enumerate it, not add to it.
        /// </summary>
        public IEnumerable<SelectListItem> VenueList { get; set; }

        public IList<SelectListItem> Genders { get; set; }

        public IList<CategoryListItem> CategoriesList { get; set; }

        public bool IsTeamSheetDeadlinePassed { get; set; }

        public MemberListItem PrimaryContactDetail { get; set; }

        public IList<TeamModel> CurrentTeams { get; set; }

        public IList<SelectListItem> TeamTypes { get; set; }

        public ListTeamView()
        {
            AllMembers = new List<SelectListItem>();
            CategoryMembers = new List<SelectListItem>();
            ExistingTeams = new List<Teams>();
            Errors = new List<string>();
            Groups = new List<SelectListItem>();
            TeamCategoriesList = new List<SelectListItem>();
            VenueList = new List<SelectListItem>();
            CommunityGroups = new List<CommunityGroup>();
            TeamCategories = new List<TeamCategory>();
            Genders = new List<SelectListItem>();
            CategoriesList = new List<CategoryListItem>();
            TeamTypes = new List<SelectListItem>();
        }
    }
}
