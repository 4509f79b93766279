/*
 * Converts a single LINQ to XML element into a value of type T.
 */
using System.Xml.Linq;

namespace ValraTix {
    public interface XMLElementExtractor<T> {
        T Extract(XElement elem);
    }    
}
