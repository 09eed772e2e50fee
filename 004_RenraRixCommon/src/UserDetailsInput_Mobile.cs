/*
 * The profile details the mobile app sends and shows: identity, contact, location, a profile
 * photo, marketing and email consent with their messages, a licence card date and linked data
 * display names. UserServices.GetLinkedDatabyCommunityType posts it under the key
 * "UserDetailsInput".
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class UserDetailsInput_Mobile
    {
        public string Username { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Dates stay strings here, so nothing in this class parses or checks their format.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string Gender { get; set; }
        public List<SelectListItem> GenderChoices { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
        public string Borough { get; set; }
        public string PostCode { get; set; }
        public string Location { get; set; }
        public Photo ProfilePhoto { get; set; }
        public bool MarketingOptin { get; set; }
        public string MarketingOptInMessage { get; set; }
        public bool EmailNotify { get; set; }
        public string EmailOptInMessage { get; set; }
        public string EmailOptInHelpMessage { get; set; }
        public string LicenseCardDate { get; set; }
        public List<LinkedDataDisplayName> LinkedDataDisplayNames { get; set; }
    }
}
