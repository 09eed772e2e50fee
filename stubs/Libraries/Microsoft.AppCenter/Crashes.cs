// Stand-in for Microsoft.AppCenter.Crashes' Crashes: reports handled errors, here to the trace log instead of App Center.
using System;
using System.Diagnostics;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Trace.TraceError(exception?.ToString());
        }
    }
}
