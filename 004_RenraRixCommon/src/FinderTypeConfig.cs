/*
 * Configures one result type of a finder: its labels, image and checkout URLs, map switch, booking
 * labels, header filters, ordering options, filter groups, result fields and promotion.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FinderTypeConfig
    {
        public string FooterText { get; set; }
        public FinderType Type { get; set; }
        public string DisplayName { get; set; }
        public string ChildActivityName { get; set; }
        public string ChildCapacityName { get; set; }
        public string DefaultImageUrl { get; set; }
        public string CheckoutUrl { get; set; }
        public bool EnableMap { get; set; }
        public FinderBookingTxtOptions BookingTxt { get; set; }

        public List<FinderFilterConfig> HeaderFilters { get; set; }
        public List<FinderOrderingConfig> OrderingOptions { get; set; }
        public List<FinderFilterGroup> FilterGroups { get; set; }

        public FinderResultsConfig ResultDisplaySettings { get; set; }
        public FinderTypePromotion PromotionSettings { get; set; }

        /// <summary>
        /// Only ResultDisplaySettings and FilterGroups are created here. HeaderFilters,
        /// OrderingOptions, BookingTxt and PromotionSettings start null, so the default labels in
        /// FinderBookingTxtOptions apply only once one is assigned.
        /// </summary>
        public FinderTypeConfig()
        {
            ResultDisplaySettings = new FinderResultsConfig();
            FilterGroups = new List<FinderFilterGroup>();
        }
    }
}
