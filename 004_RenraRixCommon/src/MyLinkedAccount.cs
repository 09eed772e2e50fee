namespace RenraRix.Common
{
    /// <summary>
    /// One account of the user's family that the user can switch to.
    /// </summary>
    public class MyLinkedAccount
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public Photo ProfilePhoto { get; set; }
        public int UnreadNotification { get; set; }
    }
}
