/*
 * Describes one field by its id, names, presentability, composite flag and leg count; ToString
 * serializes the whole object to XML through the ToXML extension.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Xml.Serialization;


namespace DORLABEX.CScreen.Model
{
    public class CSField : ICSField
    {
        public string DisplayName { get; set; }
        public int FieldID { get; set; }
        public bool IsPresentable { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// XmlSerializer skips this property, so ToXML output omits the type.
        /// </summary>
        [XmlIgnore]
        public Type Type { get; set; }
        public bool IsComposite { get; set; }
        public int LegsNo { get; set; }

        public override string ToString()
        {
            return this.ToXML();
        }
    }
}
