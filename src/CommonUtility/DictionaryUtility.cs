using System.Collections.Generic;

namespace CommonUtility
{
    /// <summary>
    /// Dictionary reads that do not throw on a missing key.
    /// </summary>
    public static class DictionaryUtility
    {
        /// <summary>The value under key; defaultValue when the dictionary is null or lacks the key.</summary>
        public static TValue SafeGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>The value under key, first stored as a new TValue when the key is missing.</summary>
        public static TValue ComputeIfAbsent<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = new TValue();
                dictionary[key] = value;
            }
            return value;
        }
    }
}
