// Analytics stand-in: the app's analytics call its challenge pages make; nothing is recorded.
namespace RenraRix.DependencyInterfaces
{
    public static class AnalyticsService
    {
        public static void Track(string eventName)
        {
        }
    }
}
