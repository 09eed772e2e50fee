/*
 * Holds a key together with its items for grouped lists; the items are copied in once, at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenraRix
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
