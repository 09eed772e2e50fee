/*
 * Names fixture payment rules, numbered from All as 0 to ParticipantFee as 5.
 */
namespace RenraRix.Common
{
    public enum FixturePaymentParticipantRules
    {
        All,
        Both,
        HomeParticipantOnly,
        Individual,
        MatchTypeFee,
        ParticipantFee
    }
}
