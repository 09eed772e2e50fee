/*
 * Checks the edit-profile validator: a filled model passes, an empty one asks for all details, and
 * a whitespace-only name is rejected. With the second argument false, the email message comes back
 * even though the name is blank, so that flag is checked before the name.
 */
using RenraRix.Common;
using Xunit;

namespace RenraRix.Tests
{
    public class ProfileRulesTests
    {
        [Fact]
        public void EditProfile_AcceptsNamedProfileWithValidEmail()
        {
            var input = new EditUserProfileInputModel { Name = "Ann Lee", EmailAddress = "ann@example.com", Country = "GB" };
            Assert.Equal("Success", EditUserProfileUtility.IsValidUserDetail(input, true));
        }

        [Fact]
        public void EditProfile_RejectsEmptyFormBadEmailAndBlankName()
        {
            Assert.Equal("Please insert all details", EditUserProfileUtility.IsValidUserDetail(new EditUserProfileInputModel(), true));
            var input = new EditUserProfileInputModel { Name = "   ", Country = "GB" };
            Assert.Equal("Please insert correct email", EditUserProfileUtility.IsValidUserDetail(input, false));
            Assert.Equal("Please insert name", EditUserProfileUtility.IsValidUserDetail(input, true));
        }
    }
}
