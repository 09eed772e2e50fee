/*
 * Team status kinds; no named values are declared here.
 */
namespace RenraRix.Common
{
    public enum TeamStatus
    {
    }
}
