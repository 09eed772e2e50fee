using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A feature tile of a community's home with its items.
    /// </summary>
    public class FeatureItem
    {
        public ActivityType Activitytype { get; set; }

        public string DisplayText { get; set; }

        public List<FeatureSubItem> FeatureSubItemList { get; set; }
    }
}
