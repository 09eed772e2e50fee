
/*
 * Holds a TeamMatchInput, not a TeamPlayMatch, under the TeamPlayMatch property.
 */
namespace RenraRix.Common
{
    public  class TeamPlayMatchModel
    {
        public TeamMatchInput TeamPlayMatch { set; get; }
    }
}
