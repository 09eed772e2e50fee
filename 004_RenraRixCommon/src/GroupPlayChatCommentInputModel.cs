/*
 * Carries a chat reply together with the session it belongs to. The session is identified by the
 * activity ids and a selected date, and the reply also holds the community name, the sender's user
 * name and the RavenId.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A reply to the chat post ChatId of a group play session.
    /// </summary>
    public class GroupPlayChatCommentInputModel
    {
        public GroupPlayChatCommentInputModel()
        {
            // NameList starts empty, so names can be added without a null check first.
            this.NameList = new List<string>();
        }
        public string GroupPlayId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string GroupPlayManagerName { get; set; }
        public string SelectedDate { get; set; }
        public string ChatId { get; set; }
        public string Body { get; set; }
        public List<string> NameList { get; set; }
        public string CommunityName { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
    }
}
