using System;
using System.Xml.Linq;

namespace UI.Common.Data
{
    public class DoubleParameter : StudyParameter
    {
        public DoubleParameter()
        {
        }

        public double Default
        {
            get;
            set;
        }

        public double Min
        {
            get;
            set;
        }

        public double Max
        {
            get;
            set;
        }

        /// <summary>
        /// double.Parse follows the current culture, so a decimal comma or point must match the
        /// culture that wrote the file; a missing element throws.
        /// </summary>
        public static new DoubleParameter Deserialize(XElement node)
        {
            DoubleParameter param = new DoubleParameter();
            param.Name = node.Attribute("name").Value;
            param.Default = double.Parse(node.Element("Default").Value);
            param.Min = double.Parse(node.Element("Min").Value);
            param.Max = double.Parse(node.Element("Max").Value);
            return param;
        }
    }
}
