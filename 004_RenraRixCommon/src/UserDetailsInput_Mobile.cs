namespace RenraRix.Common
{
    public class UserDetailsInput_Mobile
    {
    }
}
