/*
 * A study parameter that carries a list of fields; the constructor starts with an empty list, and
 * Deserialize reads the "name" attribute and turns each child of the "Fields" element into a
 * field. If the attribute or the "Fields" element is missing, it throws NullReferenceException.
 * Because the method hides the base Deserialize with new, only calls made through this type reach
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UI.Common.Data
{
    public class DataSourceAndFieldParameter : StudyParameter
    {
        public DataSourceAndFieldParameter()
        {
            Fields = new List<StudyParameterField>();
        }

        public List<StudyParameterField> Fields { get; set; }

        public static new DataSourceAndFieldParameter Deserialize(XElement node)
        {
            DataSourceAndFieldParameter param = new DataSourceAndFieldParameter();
            param.Name = node.Attribute("name").Value;
            foreach (XElement n in node.Element("Fields").Elements())
            {
                StudyParameterField field = StudyParameterField.Deserialize(n);
                param.Fields.Add(field);
            }
            return param;
        }
    }
}
