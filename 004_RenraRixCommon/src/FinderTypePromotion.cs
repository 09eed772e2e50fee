/*
 * Holds a promotion switch, its description text and a link stored as a Uri.
 */
using System;

namespace RenraRix.Common
{
    public class FinderTypePromotion
    {
        public bool IncludePromotion { get; set; }
        public string DescriptionText { get; set; }
        public Uri Link { get; set; }
    }
}
