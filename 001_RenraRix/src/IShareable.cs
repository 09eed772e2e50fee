/*
 * Contract for sharing a link string with other apps.
 */
namespace RenraRix
{
    public interface IShareable
    {
        void ShareLink(string str);
    }
}
