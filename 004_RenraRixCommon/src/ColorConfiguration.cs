namespace RenraRix.Common
{
    public class ColorConfiguration
    {
    }
}
