/*
 * Carries a new user's sign-up data: credentials with confirmation, name parts, birth date, gender
 * and location, a community code, consent flags with the texts and links shown beside them,
 * notification choices, and the device and application identifiers. The constructor fills the two
 * reference-type members, so callers can add errors or set message choices without null checks.
 * Every other member starts at its type default, which is null for strings and false for flags.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// Sign-up form and the registration details the server sends for it. Errors starts empty;
    /// MessagesRead starts as a set of choices (the notification popup writes into it).
    /// </summary>
    public class RegisterUserModel
    {
        public RegisterUserModel()
        {
            Errors = new List<string>();
            MessagesRead = new MessagesRead();
        }

        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Password and ConfirmPassword are two separate strings, and nothing in this class
        /// compares them.
        /// </summary>
        public string ConfirmPassword { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// DateOfBirth is a plain string, so its format is whatever the caller writes.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
        public string CommunityCode { get; set; }
        public bool IsParentUser { get; set; }
        public bool IsFromOnBoarding { get; set; }
        public bool MarketingOptin { get; set; }
        public string MarketingOptInMessage { get; set; }
        public bool PrivacyOptin { get; set; }
        public string PrivacyPolicyMessage { get; set; }
        public string PrivacyPolicyUrl { get; set; }
        public string PrivacyPolicyLink { get; set; }
        public bool EventsNotifications { get; set; }
        public bool PartnerNotifications { get; set; }
        public MessagesRead MessagesRead { get; set; }
        public string GoogleLocationApiKey { get; set; }
        public string DeviceOSType { get; set; }
        public string DeviceUDID { get; set; }
        public string DeviceToken { get; set; }
        public string ApplicationID { get; set; }
        public List<string> Errors { get; set; }
    }
}
