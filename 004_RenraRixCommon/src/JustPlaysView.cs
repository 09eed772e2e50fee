/*
 * Defines two view objects for listing arrangements. JustPlayListView carries the arrangements
 * shown, the groups, a ModalId and a separate AllArrangements list, while MyJustPlayListView
 * carries only member details, arrangements and groups. Each constructor starts its lists empty so
 * a view with no data still enumerates without null checks.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class JustPlayListView : BaseCommunityView
    {
        public JustPlayListView()
        {
            Arrangements = new List<JustPlayArrangement>();
            JustPlayGroups = new List<JustPlayGroupListItem>();
            AllArrangements = new List<JustPlayArrangement>();
        }

        public string MemberSlug { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        public List<JustPlayArrangement> Arrangements { get; set; }
        public int ModalId { get; set; }
        /// <summary>
        /// Declared as IList but created as a List, so any IList implementation may be assigned
        /// later.
        /// </summary>
        public IList<JustPlayGroupListItem> JustPlayGroups { get; set; }
        public List<JustPlayArrangement> AllArrangements { get; set; }
    }

    public class MyJustPlayListView : BaseCommunityView
    {
        public MyJustPlayListView()
        {
            Arrangements = new List<JustPlayArrangement>();
            JustPlayGroups = new List<JustPlayGroupListItem>();
        }

        public string MemberSlug { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        public List<JustPlayArrangement> Arrangements { get; set; }
        public IList<JustPlayGroupListItem> JustPlayGroups { get; set; }
    }
}
