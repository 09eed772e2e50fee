using System;

namespace RenraRix.Common
{
    /// <summary>
    /// One reply or message post as the chat views show it.
    /// </summary>
    public class ChatComment
    {
        public string Body { get; set; }
        public DateTime DatePosted { get; set; }
        public string PostedByName { get; set; }
        public string PostedByUserId { get; set; }
    }
}
