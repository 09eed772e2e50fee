using Newtonsoft.Json;
using System;

namespace RenraRix.Common
{
    /// <summary>
    /// One row in a member listing.
    /// </summary>
    public class MemberView
    {
        public string UserId { get; set; }
        public string MemberId { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public string EmailAddress { get; set; }
        /// <summary>
        /// Flag Indicating Whether the Member Profile is only Invited and Not a Member (This Flag is True in case of only Invited)
        /// or Invited and also a Member (This Flag is again False in case of both Invited and Member Case)
        /// </summary>
        public bool Invite { get; set; }
        /// <summary>
        /// If User is Admin (This Flag is True When User is an Admin)
        /// </summary>
        public bool IsAdmin { get; set; }
        /// <summary>
        /// If User is Member (This Flag is True When User is an Member)
        /// </summary>
        public bool IsMember { get; set; }
        /// <summary>
        /// Name of the User
        /// </summary>
        public string Username { get; set; }
        //Community I'd of User
        public string CommunityId { get; set; }
        //User Id of Memeber
        public string Id { get; set; }
        public MemberState State { get; set; }

        public bool IsParentUser { get; set; }

        public Photo ThumbnailPhoto { get; set; }
        /// <summary>
        /// Name In LowerCase which helps in filter search
        /// </summary>
        public string NameInLowerCase { get; set; }
    }

    public class Photo
    {

        /// <summary>
        /// An int, so sizes are limited to int.MaxValue bytes.
        /// </summary>
        public int Size { get; set; }
        public string Key { get; set; }
        public string CommunityId { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        /// <summary>
        /// Excluded from JSON, so after a round trip Data is null and the image must be loaded
        /// again through Url or Key.
        /// </summary>
        [JsonIgnore]
        public Func<System.IO.Stream> Data { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
    }


}
