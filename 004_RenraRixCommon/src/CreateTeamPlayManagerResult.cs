/*
 * Two strings, Result and TeamPlayID, both null until set; ReturnTMResult wraps them.
 */
namespace RenraRix.Common
{
    public class CreateTeamPlayManagerResult
    {
        public string Result { get; set; }
        public string TeamPlayID { get; set; }
    }
}
