/*
 * Generic interface with no members; implementing it requires nothing.
 */
namespace RenraRix.Common
{
    public interface IDependantSelectItem<T>
    {
    }
}
