namespace RenraRix.Helpers{
    /// <summary>
    /// Contract for starting a phone call or composing an email.
    /// </summary>
    public interface PhoneCallEmail {
        void MakeQuickCall(string PhoneNumber);
        void ComposerEmail(string email);
    }
}
