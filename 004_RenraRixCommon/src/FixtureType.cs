namespace RenraRix.Common
{
    /// <summary>
    /// Fixture list filter; the fixture filter input carries its number, and All sends none.
    /// </summary>
    public enum FixtureType
    {
        All,
        Competition,
        Friendly
    }
}
