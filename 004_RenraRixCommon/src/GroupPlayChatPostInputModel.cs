using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A new chat post on a group play session, sent to the members of the chosen list (NameList).
    /// </summary>
    public class GroupPlayChatPostInputModel
    {
        public GroupPlayChatPostInputModel()
        {
            this.NameList = new List<string>();
        }
        public string GroupPlayId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string GroupPlayManagerName { get; set; }
        public string SelectedDate { get; set; }
        public string Body { get; set; }
        public List<string> NameList { get; set; }
        public string CommunityName { get; set; }
        public string ListName { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
    }
}
