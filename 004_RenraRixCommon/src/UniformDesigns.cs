/*
 * Uniform design patterns; Stripes is the only value and the default.
 */
namespace RenraRix.Common
{
    public enum UniformDesigns
    {
        Stripes
    }
}
