/*
 * Contract for device queries and actions: notch and Dynamic Island checks, text fitting,
 * notification registration, status bar colour, map app presence and badge count.
 */
namespace RenraRix
{
    public interface IDevice
    {
        bool deviceHasNotch();

        bool deviceHasDynamicIsland();

        /// <summary>
        /// Returns a font size for text so that it fits within maxWidth, starting from fontSize.
        /// </summary>
        float GetMinFontSizeAsPerWidth(string text, int fontSize, double maxWidth);

        bool IsRegisteredForNotifications();

        void RegisteredForNotifications();

        void TransparentStatusBarColor();

        void RemoveStatusBarColor();

        void ApplyStatusBarColor();

        bool GoogleMapInstalled();

        void SetBadgeNumber(int count);
    }
}
