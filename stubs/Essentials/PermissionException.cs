// Stand-in for Xamarin.Essentials.PermissionException (caught by the app).
using System;

namespace Xamarin.Essentials
{
    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message)
            : base(message)
        {
        }
    }
}
