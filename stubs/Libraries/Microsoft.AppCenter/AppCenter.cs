// Stand-in for Microsoft.AppCenter's AppCenter: starting the analytics and crash services, which have no backend here.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
