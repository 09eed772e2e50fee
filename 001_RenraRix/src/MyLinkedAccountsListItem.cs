using RenraRix.Common;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A row of the linked accounts list: the account, its picture (a photo URL or the default
    /// image) and the picture's tint.
    /// </summary>
    public class MyLinkedAccountsListItem
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public Photo ProfilePhoto { get; set; }
        public int UnreadNotification { get; set; }
        public string Profilepic { get; set; }
        public Color BGColor { get; set; }
    }
}
