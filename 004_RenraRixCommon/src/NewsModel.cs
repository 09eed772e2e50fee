/*
 * A community news item with its title, body, author, attachments and comments.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A news item of a community with its comments.
    /// </summary>
    public class NewsModel
    {
        public NewsModel()
        {
            // Starting both lists empty lets a freshly built item be iterated without null checks.
            Attachments = new List<NewsAttchment>();
            Comments = new List<NewsComment>();
        }

        public string Id { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }

        public DateTime CreatedDate { get; set; }

        public string PostedByUserId { get; set; }

        public string PostedByUsername { get; set; }

        public List<NewsAttchment> Attachments { get; set; }

        public List<NewsComment> Comments { get; set; }
    }
}
