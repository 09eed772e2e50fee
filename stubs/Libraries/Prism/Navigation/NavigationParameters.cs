// Stand-in for Prism's Prism.Navigation.NavigationParameters: a keyed parameter collection with typed reads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prism.Navigation
{
    /// <summary>
    /// Unlike Prism's class, this one does not implement INavigationParametersInternal, and has no
    /// indexer, Count, Keys or TryGetValue.
    /// </summary>
    public class NavigationParameters : INavigationParameters, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return _entries.Exists(e => e.Key == key);
        }

        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key != key)
                {
                    continue;
                }
                if (entry.Value == null)
                {
                    return default(T);
                }
                if (entry.Value is T value)
                {
                    return value;
                }
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (target.IsEnum)
                {
                    return (T)Enum.Parse(target, entry.Value.ToString());
                }
                return (T)Convert.ChangeType(entry.Value, target);
            }
            return default(T);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
