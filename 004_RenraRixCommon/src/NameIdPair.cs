namespace RenraRix.Common
{
    public class NameIdPair
    {
    }
}
