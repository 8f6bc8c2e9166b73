// Stand-in for Prism.Forms: Prism.Common.ParametersBase, the key/value list behind NavigationParameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prism.Common
{
    /// <summary>
    /// Ordered key/value pairs (keys compared ordinally). Reading a value of another type converts it
    /// (enums from names or numbers, otherwise Convert.ChangeType with the invariant culture).
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        public object this[string key] => Find(key, out var value) ? value : null;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => Find(key, out _);

        /// <summary>The value under key converted to T; default(T) when the key is missing or holds null.</summary>
        public T GetValue<T>(string key)
        {
            if (!Find(key, out var value) || value == null)
                return default(T);
            return value is T typed ? typed : (T)ConvertTo(value, typeof(T));
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (!Find(key, out var raw))
                return false;
            if (raw is T typed)
            {
                value = typed;
                return true;
            }
            if (raw == null)
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            try
            {
                value = (T)ConvertTo(raw, typeof(T));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Replaces every entry under key with one entry.</summary>
        internal void Set(string key, object value)
        {
            _entries.RemoveAll(e => e.Key == key);
            Add(key, value);
        }

        private bool Find(string key, out object value)
        {
            foreach (var e in _entries)
            {
                if (string.Equals(e.Key, key, StringComparison.Ordinal))
                {
                    value = e.Value;
                    return true;
                }
            }
            value = null;
            return false;
        }

        private static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
