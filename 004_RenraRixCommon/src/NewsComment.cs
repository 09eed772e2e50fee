/*
 * One comment on a news item: its text, when it was posted, and by whom.
 */
using System;

namespace RenraRix.Common
{
    public class NewsComment
    {
        public string Body { get; set; }

        public DateTime DatePosted { get; set; }

        public string PostedByName { get; set; }

        public string PostedByUserId { get; set; }
    }
}
