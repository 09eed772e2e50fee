namespace RenraRix.Common
{
    /// <summary>
    /// The fixtures of one player league division; the fixture list holds these and reads
    /// nothing from them.
    /// </summary>
    public class DivisionFixturesInput
    {
    }
}
