using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// Profile data for display and editing, with the choice lists for dropdowns.
    /// </summary>
    public class UserDetailsInput
    {
        public UserDetailsInput()
        {
            // Errors starts as an empty list, so callers can add to it without a null check.
            this.Errors = new List<string>();
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        public string EmailAddress { get; set; }

        public string Borough { get; set; }

        public string County { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country { get; set; }
        public string PostCode { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Date of birth is kept as text, with a separate form for the app.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string DateOfBirthForApp { get; set; }
        public string Gender { get; set; }

        public string Username { get; set; }
        public int UnreadNotification { get; set; }
        public string AppName { get; set; }
        /// <summary>
        /// Messages collected for the user. The constructor makes this an empty list.
        /// </summary>
        public List<string> Errors { get; set; }

        /// <summary>
        /// None of these lists is set up by the constructor, so they stay null until they are
        /// filled.
        /// </summary>
        public Photo ProfilePhoto { get; set; }
        public List<SelectListItem> Countries { get; set; }
        public List<SelectListItem> Counties { get; set; }
        public List<SelectListItem> SubRegions { get; set; }
        public List<SelectListItem> GenderChoices { get; set; }
        public bool IsExpire { get; set; }
        public string Location { get; set; }
        public bool HasLinkedAccounts { get; set; }
        public List<LinkedDataDisplayName> LinkedDataDisplayNames { get; set; }
        public bool IsChildAccount { get; set; }
        /// <summary>
        /// The consent flags go with the message text that is shown for each choice.
        /// </summary>
        public bool MarketingOptin { get; set; }
        public string MarketingOptInMessage { get; set; }
        public bool PrivacyOptin { get; set; }
        public List<string> PrivacyPolicyMessage { get; set; }
        public string PrivacyPolicyUrl { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The subscription state sent with the login result (read by the app's SubscriptionHelper):
        /// the user's own subscription, the ids of the user's communities that hold one, and
        /// whether team score entry is free for the user.
        /// </summary>
        public bool HasUpgradedFeature { get; set; }
        public List<string> UpgradedCommunityIds { get; set; }
        public bool EnableFreeTeamScoreEntry { get; set; }
    }
}
