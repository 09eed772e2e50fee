/*
 * Checks the registration validator, which takes the model, a flag that brings back the email
 * message when false, and a country code. Filled gives a complete model that passes. Each test
 * breaks fields of a fresh copy to see which message is returned, including the order in which the
 * password and name checks fire.
 */
using RenraRix.Common;
using Xunit;

namespace RenraRix.Tests
{
    public class RegistrationRulesTests
    {
        private static RegisterUserModel Filled()
        {
            return new RegisterUserModel
            {
                UserName = "ann@example.com",
                Password = "secret!",
                ConfirmPassword = "secret!",
                FirstName = "Ann",
                SecondName = "Lee",
                Name = "Ann Lee",
                DateOfBirth = "1990-5-3"
            };
        }

        [Fact]
        public void Register_AcceptsCompleteDetails()
        {
            Assert.Equal("Success", RegisterUserUtility.IsValidRegisterUserDetail(Filled(), true, "GB"));
        }

        [Fact]
        public void Register_AsksForDetailsThenForAValidEmail()
        {
            Assert.Equal("Please insert all details", RegisterUserUtility.IsValidRegisterUserDetail(new RegisterUserModel { DateOfBirth = "" }, true, "GB"));
            Assert.Equal("Please insert correct email", RegisterUserUtility.IsValidRegisterUserDetail(Filled(), false, "GB"));
        }

        [Fact]
        public void Register_AppliesPasswordRules()
        {
            var input = Filled();
            // "ab!" has a symbol but only three characters, so it gets the length message.
            // "secret1" has seven characters but no symbol. Then only Password changes, so just
            // the match check fails.
            input.Password = input.ConfirmPassword = "ab!";
            Assert.Equal("Password must be 6 characters long and contain at least one symbol (!, @, #, etc).", RegisterUserUtility.IsValidRegisterUserDetail(input, true, "GB"));
            input.Password = input.ConfirmPassword = "secret1";
            Assert.Equal("Password needs to contain at least one symbol (!, @, #, etc).", RegisterUserUtility.IsValidRegisterUserDetail(input, true, "GB"));
            input.Password = "secret!";
            Assert.Equal("Password and confirm password are not matched", RegisterUserUtility.IsValidRegisterUserDetail(input, true, "GB"));
        }

        [Fact]
        public void Register_NeedsBothNames()
        {
            var input = Filled();
            input.SecondName = "";
            Assert.Equal("Please insert second name", RegisterUserUtility.IsValidRegisterUserDetail(input, true, "GB"));
            // With both names now missing, the first-name message wins, so first name is checked
            // before second name.
            input.FirstName = null;
            Assert.Equal("Please insert first name", RegisterUserUtility.IsValidRegisterUserDetail(input, true, "GB"));
        }
    }
}
