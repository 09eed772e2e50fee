using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One chat post of a session, match or game: who posted it, to which list of names, and the
    /// replies under it.
    /// </summary>
    public class ChatItem
    {
        public string ChatId { get; set; }
        public DateTime DatePosted { get; set; }
        public string Body { get; set; }
        public string PostedByName { get; set; }
        public string PostedByUserId { get; set; }
        public string ListName { get; set; }
        public List<string> NameList { get; set; }
        public List<ChatComment> Comments { get; set; }
    }
}
