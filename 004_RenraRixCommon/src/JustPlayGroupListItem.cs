/*
 * A named group of members offered when creating a JustPlay. Each member has a name, id and
 * profile photo. Members is not initialised.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class JustPlayGroupListItem
    {
        public string Name { get; set; }
        public List<JustPlayGroupMember> Members { get; set; }
    }

    public class JustPlayGroupMember
    {
        public string Name { get; set; }
        public string MemberId { get; set; }
        public Photo ProfilePhoto { get; set; }
    }
}
