namespace RenraRix.Common
{
    /// <summary>
    /// Borough list of the onboarding borough page; the page reads the boroughs as
    /// BoroughMultiSelectList rows and holds no more than this instance.
    /// </summary>
    public class BoroughModel
    {
    }
}
