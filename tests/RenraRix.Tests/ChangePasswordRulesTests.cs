/*
 * Checks the message ChangePasswordUtility.Validate returns for each rule, and "Success" when
 * every rule passes. Each case builds its input through one helper with a fixed current user.
 */
using RenraRix.Common;
using Xunit;

namespace RenraRix.Tests
{
    public class ChangePasswordRulesTests
    {
        private static ChangePasswordInputModel Input(string oldPassword, string newPassword, string confirm)
        {
            return new ChangePasswordInputModel { CurrentUser = "ann@example.com", OldPassword = oldPassword, NewPassword = newPassword, ConfirmNewPassword = confirm };
        }

        [Fact]
        public void Validate_AcceptsSymbolPasswordTypedTwice()
        {
            Assert.Equal("Success", ChangePasswordUtility.Validate(Input("old-pass", "secret!", "secret!")));
        }

        [Fact]
        public void Validate_TreatsBlankFieldsAsMissing()
        {
            // A field holding only spaces counts as missing, just like a null one.
            Assert.Equal("Please insert current password", ChangePasswordUtility.Validate(Input("   ", "secret!", "secret!")));
            Assert.Equal("Please insert new password", ChangePasswordUtility.Validate(Input("old-pass", null, "secret!")));
            Assert.Equal("Please insert confirm password", ChangePasswordUtility.Validate(Input("old-pass", "secret!", " ")));
        }

        [Fact]
        public void Validate_NeedsSixCharactersASymbolAndAMatchingConfirm()
        {
            // "ab!" has a symbol but only three characters, so it gets the message naming both
            // rules.
            Assert.Equal("Password must be 6 characters long and contain at least one symbol (!, @, #, etc).", ChangePasswordUtility.Validate(Input("old-pass", "ab!", "ab!")));
            // "secret1" has seven characters but no symbol, so only the symbol rule fails.
            Assert.Equal("Password needs to contain at least one symbol (!, @, #, etc).", ChangePasswordUtility.Validate(Input("old-pass", "secret1", "secret1")));
            // "Secret!" differs from "secret!" only in case, so the match check is case-sensitive.
            Assert.Equal("Password and confirm password are not matched", ChangePasswordUtility.Validate(Input("old-pass", "secret!", "Secret!")));
        }
    }
}
