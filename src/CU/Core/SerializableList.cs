/*
 * Holds a public list whose contents Set replaces wholesale by clearing it and then adding the
 * given items.
 */
using System.Collections.Generic;

namespace CU.Core {
public class SerializableList<T> {
    public readonly List<T> Values = new List<T>();

    public void Clear() { Values.Clear(); }
    public void Set(IEnumerable<T> items) {
        Clear();
        Values.AddRange(items);
    }
}

} // namespace CU.Core
