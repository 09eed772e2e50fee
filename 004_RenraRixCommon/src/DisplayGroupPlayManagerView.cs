namespace RenraRix.Common
{
    public class DisplayGroupPlayManagerView
    {
    }
}
