/*
 * Keeps a process-wide store of values of type T keyed by string, reached through the static
 * Instance that is created when the type is first used. The protected constructor leaves room for
 * subclasses. Entries live in a concurrent dictionary, and Add also locks it so that two Add calls
 * cannot interleave between the key check and the set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche
{
    public class Cache<T>
    {
        protected IDictionary<string, T> elements = new ConcurrentDictionary<string, T>();

        protected Cache() { }

        public static Cache<T> Instance
        {
            get { return instance; }
        }
        
        public delegate bool EvaluateCacheItem(T item);

        public virtual void Add(string key, T element)
        {
            lock (elements)
            {
                // An existing key keeps its first value, so a second Add with the same key is
                // ignored rather than overwriting it.
                if (!elements.ContainsKey(key))
                    elements[key] = element;
            }
        }

        public virtual void Remove(string key)
        {
            if (!elements.ContainsKey(key))
                return;

            elements.Remove(key);
        }

        public virtual bool ContainsKey(string key)
        {
            return elements.ContainsKey(key);
        }

        public virtual bool ContainsValue(T value)
        {
            // If no pair matches, FirstOrDefault gives a default pair whose Key is null, so the
            // result is false.
            return elements.FirstOrDefault(it => it.Value.Equals(value)).Key != null;
        }

        public virtual void RemoveValue(T value)
        {
            // Single needs exactly one entry holding the value, so zero or several matches throw
            // before anything is removed.
            elements.Remove(elements.Where(pair => pair.Value.Equals(value)).Select(pair => pair.Key).Single());
        }

        public virtual T this[string index]
        {
            get { return elements[index]; }
        }

        public virtual T Find(EvaluateCacheItem evaluateFunc)
        {
            // Returns the first value the delegate accepts, or default(T) when none does, which
            // looks the same as a stored default.
            return elements.FirstOrDefault(item => evaluateFunc(item.Value)).Value;
        }

        public virtual void Clear()
        {
            elements.Clear();
        }

        private static Cache<T> instance = new Cache<T>();
    }
}
