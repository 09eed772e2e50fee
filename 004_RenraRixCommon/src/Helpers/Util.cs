using System.Collections.Generic;
using System.Linq;

namespace RenraRix.Common.Helpers
{
    public static class Util
    {
        public static bool IsNotNull<T>(T thing)
        {
            return thing != null;
        }

        /// <summary>
        /// True when the sequence is non-null and has at least one item.
        /// </summary>
        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        /// <summary>
        /// "CommunityDocuments/abc" gives "abc"; null or empty gives an empty string.
        /// </summary>
        public static string StripCollectionName(this string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            if (!id.Contains("/"))
            {
                return id;
            }
            return id.Substring(id.IndexOf("/") + 1);
        }

        /// <summary>
        /// "abc" gives "CommunityDocuments/abc"; an id that already holds the collection name is
        /// returned as it is, and null or empty gives null.
        /// </summary>
        public static string AddCollectionName(this string id, string collectionName = "CommunityDocuments")
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (id.Contains(collectionName))
            {
                return id;
            }
            return $"{collectionName}/{id}";
        }
    }
}
