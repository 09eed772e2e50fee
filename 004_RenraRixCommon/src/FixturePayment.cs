namespace RenraRix.Common
{
    /// <summary>
    /// The fixture fee state of both sides of a fixture.
    /// </summary>
    public class FixturePayment
    {
        public FixtureParticipantPayment HomePayment { get; set; }

        public FixtureParticipantPayment AwayPayment { get; set; }
    }
}
