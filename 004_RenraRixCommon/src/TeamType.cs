/*
 * Kinds of team or entry, in ordinal name order with lower-case players last, numbered 0 to 12.
 */
namespace RenraRix.Common
{
    public enum TeamType
    {
        Dee,
        DoublesPartner,
        ERanking,
        Individual,
        Multiple,
        Pairs,
        Single,
        Singles,
        SocialText,
        Team,
        TeamLeague,
        TeamTournament,
        players
    }
}
