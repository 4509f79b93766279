/*
 * Marker attribute carrying no data; the compiler permits it only on fields.
 */
using System;

namespace DalleZo.Serialization.CleanXml {
    
    [AttributeUsage(AttributeTargets.Field)]
    public class CleanXmlSerializableAttribute : Attribute {
        public CleanXmlSerializableAttribute() {
        }
    }
}
