/*
 * Wraps a single string under the property Result, with no other structure.
 */
namespace RenraRix.Common
{
    public class FilterTeamListInputForSingleTeamStringObj
    {
        public string Result { get; set; }
    }
}
