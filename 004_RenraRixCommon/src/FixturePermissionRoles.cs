/*
 * Declares an enum with no named values, so its default is zero.
 */
namespace RenraRix.Common
{
    public enum FixturePermissionRoles
    {
    }
}
