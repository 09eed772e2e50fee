/*
 * Full view of one JustPlay arrangement: arranger, schedule, place, interested and overflow
 * members, an optional preference list and chat posts.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class JustPlayArrangement
    {
        public string JustPlayId { get; set; }
        public Member Arranger { get; set; }
        public string Group { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// OverflowMembers is kept as a separate list from InterestedMembers. NumberOfPeople is
        /// nullable and is null when unset.
        /// </summary>
        public List<PlayerInput> InterestedMembers { get; set; }
        public List<PlayerInput> OverflowMembers { get; set; }
        public DateTime? Date { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public string LocationNonMap { get; set; }
        public string PostCode { get; set; }
        public int? NumberOfPeople { get; set; }
        public bool WithPreferenceList { get; set; }
        public List<PreferenceList> PreferenceList { get; set; }

        public List<ChatItem> ChatPosts { get; set; }
        public bool IsViewer { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// Only the two member lists start empty. PreferenceList and ChatPosts stay null until
        /// assigned, so check them before iterating.
        /// </summary>
        public JustPlayArrangement()
        {
            InterestedMembers = new List<PlayerInput>();
            OverflowMembers = new List<PlayerInput>();
        }
    }
}
