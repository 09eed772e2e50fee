/*
 * Holds the fields of a profile edit and checks them with one static method that returns the first
 * failing message or "Success".
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class EditUserProfileInputModel
    {
        public EditUserProfileInputModel()
        {
            // ProfilePhoto starts as an empty list so callers can add entries without a null
            // check.
            ProfilePhoto = new List<string>();
        }
        public string CurrentUserName { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }


        public string OldEmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public string DateOfBirth { get; set; }

        public string Gender { get; set; }
        
        public List<string> ProfilePhoto { get; set; }

        public string Borough { get; set; }

        public string County { get; set; }

        public string Country { get; set; }

        public string PostCode { get; set; }
        
        public string Location { get; set; }

        public bool MarketingOptin { get; set; }

        public bool EmailNotify { get; set; }
        
    }
    public class EditUserProfileObj
    {
        public EditUserProfileInputModel EditUserProfileDetail { get; set; }

    }
    public class EditUserProfileUtility
    {
        /// <summary>
        /// Email format is not checked here; the caller passes the outcome as validEmail. Order
        /// matters: the all-empty test runs first, then the email flag, then the name.
        /// </summary>
        public static string IsValidUserDetail(EditUserProfileInputModel EditUserDetail, bool validEmail)
        {
            // Uses && throughout, so this fires only when all seven fields are empty; email is not
            // among them, and filling just PostCode skips this branch.
            if (string.IsNullOrEmpty(EditUserDetail.Name) && string.IsNullOrEmpty(EditUserDetail.PhoneNumber) && string.IsNullOrEmpty(EditUserDetail.DateOfBirth) &&
                string.IsNullOrEmpty(EditUserDetail.Gender) && string.IsNullOrEmpty(EditUserDetail.Country) && string.IsNullOrEmpty(EditUserDetail.County) && string.IsNullOrEmpty(EditUserDetail.PostCode))
            {
                return "Please insert all details";
            }
            else if (!validEmail)
            {
                return "Please insert correct email";
            }
            else if (string.IsNullOrEmpty(EditUserDetail.Name) || string.IsNullOrEmpty(EditUserDetail.Name.Trim()))
            {
                // Reached when the name is null, empty or whitespace, e.g. "  ", even though other
                // fields are filled.
                return "Please insert name";
            }
            return "Success";
        }
    }

}
