/*
 * Value types of a variable: Bool, Integer and String, numbered 0 to 2.
 */
namespace RenraRix.Common
{
    public enum VariableType
    {
        Bool,
        Integer,
        String
    }
}
