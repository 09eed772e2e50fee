/*
 * Holds GetTeamListWithCategory as a plain string; GetTeamsObj uses the same property name with a
 * typed ListTeamView.
 */
namespace RenraRix.Common
{
    public class GetTeamListWithCategoryStringObj
    {
        public string GetTeamListWithCategory { get; set; }
    }
}
