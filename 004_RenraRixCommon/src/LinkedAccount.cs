namespace RenraRix.Common
{
    /// <summary>
    /// A family member's account to add under the user (Username); the birth date travels as
    /// day, month and year as picked.
    /// </summary>
    public class LinkedAccount
    {
        public string Username { get; set; }
        public string LAFirstName { get; set; }
        public string LASecondName { get; set; }
        public string LAGender { get; set; }
        public string LADateOfBirthDay { get; set; }
        public string LADateOfBirthMonth { get; set; }
        public string LADateOfBirthYear { get; set; }
    }
}
