namespace RenraRix.Common
{
    public class DisplayPair
    {
    }
}
