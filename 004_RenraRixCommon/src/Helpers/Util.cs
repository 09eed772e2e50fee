using System.Collections.Generic;
using System.Linq;

namespace RenraRix.Common.Helpers
{
    /// <summary>
    /// Document id helpers shared by the models: a stored id carries its collection name
    /// ("CommunityDocuments/abc"), a plain id does not ("abc").
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Drops everything up to and including the first slash; null or empty gives "".
        /// </summary>
        public static string StripCollectionName(string id)
        {
            if (string.IsNullOrEmpty(id))
                return string.Empty;
            if (!id.Contains("/"))
                return id;
            return id.Substring(id.IndexOf("/") + 1);
        }

        /// <summary>
        /// Prefixes the collection name unless the id already contains it; null or empty gives null.
        /// </summary>
        public static string AddCollectionName(string id, string collectionName = "CommunityDocuments")
        {
            if (string.IsNullOrEmpty(id))
                return null;
            if (id.Contains(collectionName))
                return id;
            return $"{collectionName}/{id}";
        }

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
    }
}
