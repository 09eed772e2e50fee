/*
 * Groups target rewards into team, overall and individual containers for display, each with rank,
 * total and name, plus a unit label. Each item records whether its target has been passed and the
 * colors shown before and after that milestone.
 */
using System.Collections.Generic;
using RenraRix.Common;

namespace RenraRix.Api.Models.Challenges
{
    public class TargetsView
    {
        public TargetItemContainer TeamTargets { get; set; }
        public TargetItemContainer OverallTargets { get; set; }
        public TargetItemContainer IndividualTargets { get; set; }
        public string UnitLabel { get; set; }
    }

    public class TargetItemContainer
    {
        public int? Rank { get; set; }
        public string TotalString { get; set; }
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// TargetItems has no default, so it is null until a caller assigns a list.
        /// </summary>
        public List<TargetItem> TargetItems { get; set; }

    }

    public class TargetItem
    {
        /// <summary>
        /// HasPassed tells which of the two milestone colors applies to this item.
        /// </summary>
        public bool HasPassed { get; set; }

        public TargetReward Target { get; set; }
        public Xamarin.Forms.Color AfterMileStoneColor { get; set; }
        public Xamarin.Forms.Color BeforeMileStoneColor { get; set; }
    }
}
