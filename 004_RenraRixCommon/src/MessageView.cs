using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The user's message threads (MessageManager) with the posts of the open one.
    /// </summary>
    public class MessageView
    {
        public MessageView()
        {
            MessageManager = new List<MessageManager>();
            MessagePosts = new List<ChatComment>();
        }

        public List<MessageManager> MessageManager { get; set; }

        public List<ChatComment> MessagePosts { get; set; }
    }
}
