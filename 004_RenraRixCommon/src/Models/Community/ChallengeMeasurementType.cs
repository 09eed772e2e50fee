namespace RenraRix.Common.Models.Community
{
    /// <summary>
    /// How a challenge's results are measured. It arrives as a number (0 to 3 in the mock data);
    /// no code names a value.
    /// </summary>
    public enum ChallengeMeasurementType
    {
    }
}
