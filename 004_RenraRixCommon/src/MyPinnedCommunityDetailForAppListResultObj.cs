/*
 * Holds a network's community cards as a list in Result.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MyPinnedCommunityDetailForAppListResultObj
    {
        public List<MyPinnedCommunityDetailForApp> Result { get; set; }
    }
}
