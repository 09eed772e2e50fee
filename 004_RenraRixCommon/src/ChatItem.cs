namespace RenraRix.Common
{
    public class ChatItem
    {
    }
}
