/*
 * Holds the top-level list of a dependent select tree for any item type T meeting the constraint;
 * the list starts empty.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DependantSelectListFormatter<T> where T : IDependantSelectItem<T>, new()
    {
        public DependantSelectListFormatter()
        {
            SelectList = new List<T>();
        }

        public List<T> SelectList { get; set; }
    }
}
