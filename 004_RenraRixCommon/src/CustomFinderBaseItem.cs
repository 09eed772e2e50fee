namespace RenraRix.Common
{
    public class CustomFinderBaseItem
    {
    }
}
