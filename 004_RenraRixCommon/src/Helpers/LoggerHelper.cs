using System.Diagnostics;

namespace RenraRix.Common.Helpers
{
    /// <summary>
    /// Writes service calls and their replies to the debug output.
    /// </summary>
    public static class LoggerHelper
    {
        public static void ServiceLog(string url, string data)
        {
            Debug.WriteLine($"{url} {data}");
        }

        public static void Log(string message)
        {
            Debug.WriteLine(message);
        }
    }
}
