namespace RenraRix.Common
{
    public class KeyValueClass
    {
    }
}
