/*
 * Describes messages as plain data: DisplayMessage wraps a list of MessageModel entries, and each
 * MessageModel carries its text, sender, community and team details, display flags and a list of
 * Attachments. None of the types holds logic, so every value is filled in by the code that builds
 * them.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DisplayMessage
    {
        /// <summary>
        /// A public field rather than a property, and no constructor creates the list, so it starts
        /// null and readers must check it before iterating.
        /// </summary>
        public List<MessageModel> message;
    }

    

public class MessageModel
    {
        public string messageId { get; set; }
        public string team { get; set; }
        public string teamId { get; set; }
        /// <summary>
        /// page and Categories are untyped, so callers must cast or inspect their contents before
        /// use.
        /// </summary>
        public object page { get; set; }
        public string community { get; set; }
        public string communityId { get; set; }
        public string communityType { get; set; }
        public bool hidden { get; set; }
        public string communityLogo { get; set; }
        public string communityFlag { get; set; }
        public string logoWidth { get; set; }
        public string primaryColour { get; set; }
        public List<object> Categories { get; set; }
        public string displayDate { get; set; }
        public string createdBy { get; set; }
        public string createdById { get; set; }
        public bool createdByDeleted { get; set; }
        public string createdByAdmin { get; set; }
        public string createdByAdminId { get; set; }
        public string roleName { get; set; }
        public string message { get; set; }
        /// <summary>
        /// subject is only a flag; the subject text itself is kept in subjectLine.
        /// </summary>
        public bool subject { get; set; }
        public string subjectLine { get; set; }
        public bool important { get; set; }
        public bool highlight { get; set; }
        public bool share { get; set; }
        public bool Comments { get; set; }
        public bool gpm { get; set; }
        public int gpmCount { get; set; }
        public bool email { get; set; }
        public string messageCreatedByUserId { get; set; }
        /// <summary>
        /// Email and email are two separate members because C# names are case-sensitive; each keeps
        /// its own value.
        /// </summary>
        public bool Email { get; set; }
        public bool isMember { get; set; }
        public DateTime messageDate { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Also starts null, since nothing in these classes creates the list.
        /// </summary>
        public List<Attachments> attachments { get; set; }
        public bool readFlag { get; set; }
        public bool slideUp { get; set; }
        public bool Show { get; set; }
        


    }


    public class Attachments
    {
        public string fileName { get; set; }
        public string friendlyFileName { get; set; }
        public string contentType { get; set; }
        public string url { get; set; }
        public int size { get; set; }
    }

}
