/*
 * Lists distance units: Kilometers is 0, Kilometres 1 and Miles 2.
 */
namespace RenraRix.Common
{
    public enum DistanceMeasurement
    {
        Kilometers,
        Kilometres,
        Miles
    }
}
