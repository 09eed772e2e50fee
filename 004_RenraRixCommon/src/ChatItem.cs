using System;

namespace RenraRix.Common
{
    public class ChatItem
    {
        public string ChatId { get; set; }
        public DateTime DatePosted { get; set; }
    }
}
