/*
 * A community's membership product as stored, with its validity dates, acquisition deadlines,
 * renewal rules, pro rata and sharing flags, deletion flag, space cap and list of prices.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A membership product as stored: its period, renewal, prices, spaces and acquisition
    /// deadline.
    /// </summary>
    public class MembershipProductDetail
    {
        public string Id { get; set; }
        public string CommunityId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// All dates are nullable and stay null when the product sets none; AcquisitionDeadlineSafe
        /// is a second deadline value kept beside AcquisitionDeadline.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime? AcquisitionDeadline { get; set; }
        public DateTime? AcquisitionDeadlineSafe { get; set; }
        public bool IsRecurring { get; set; }
        public RenewalType RenewalType { get; set; }
        public bool RecursOnFixedDate { get; set; }
        public bool IsProRata { get; set; }
        public bool IsShared { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Null when the product stores no space cap.
        /// </summary>
        public int? MaxSpaces { get; set; }
        /// <summary>
        /// Each MembershipPricing holds one amount as a double.
        /// </summary>
        public List<MembershipPricing> MembershipPricings { get; set; }
    }
}
