
/*
 * Login credentials plus device fields (OS type, UDID, token, application id), wrapped by
 * LoginObject under LoginData; nothing here validates them.
 */
namespace RenraRix.Common
{
    public class LoginModel
    {

        public LoginModel()
        {
        }
        public string UserName { get; set; }

        public string Password { get; set; }

        public string DeviceOSType { get; set; }

        public string DeviceUDID { get; set; }

        public string DeviceToken { get; set; }

        public string ApplicationID { get; set; }

    }
    public class LoginObject
    {
        public LoginModel LoginData { get; set; }

    }
}
