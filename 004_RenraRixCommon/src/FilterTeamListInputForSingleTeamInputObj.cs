/*
 * Wraps the single-team filter under one property, adding one level of nesting.
 */
namespace RenraRix.Common
{
    public class FilterTeamListInputForSingleTeamInputObj
    {
        public FilterTeamListInputForSingleTeam FilterTeamListInputForSingleTeam { get; set; }
    }
}
