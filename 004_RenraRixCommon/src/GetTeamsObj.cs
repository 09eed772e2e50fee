/*
 * Holds GetTeamListWithCategory as a typed ListTeamView, the counterpart of
 * GetTeamListWithCategoryStringObj.
 */
namespace RenraRix.Common
{
    public class GetTeamsObj
    {
        public ListTeamView GetTeamListWithCategory { get; set; }

    }

}
