/*
 * Declares no members, so Json.NET serialises it as an empty object.
 */
namespace RenraRix.Common
{
    public class AdvertAttachment
    {
    }
}
