using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A news item posted from the phone: the community (BaseCommunityInput's ids), the text, the
    /// group it goes to and the names of its attached files.
    /// </summary>
    public class EditNewsViewInputForMobile : BaseCommunityInput
    {
        public EditNewsViewInputForMobile()
        {
            AttachedFiles = new List<string>();
        }

        public string Title { get; set; }

        public string Body { get; set; }

        public bool SendNotification { get; set; }

        public bool CommentNotification { get; set; }

        public string MembershipProductId { get; set; }

        public List<string> AttachedFiles { get; set; }
    }
}
