/*
 * A study parameter with a default value; Deserialize takes the "name" attribute and the text of
 * the "Default" child, throwing NullReferenceException if either is missing.
 */
using System;
using System.Xml.Linq;

namespace UI.Common.Data
{
    public class EnumParameter : StudyParameter
    {
        public EnumParameter()
        {
        }

        public string DefaultValue
        {
            get;
            set;
        }

        public static new EnumParameter Deserialize(XElement node)
        {
            EnumParameter param = new EnumParameter();
            param.Name = node.Attribute("name").Value;
            param.DefaultValue = node.Element("Default").Value;
            return param;
        }
    }
}
