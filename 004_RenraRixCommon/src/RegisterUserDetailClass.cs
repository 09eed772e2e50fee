namespace RenraRix.Common
{
    /// <summary>
    ///     RegisterUserDetailClass Use to pass RegisterUser in arguments. 
    /// </summary>
    public class RegisterUserDetailClass
    {
        /// <summary>
        /// Wraps the sign-up model so it can be passed as a single argument.
        /// </summary>
        public RegisterUserModel RegisterUserDetail { get; set; }
    }
}
