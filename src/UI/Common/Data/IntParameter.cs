using System.Xml.Linq;

namespace UI.Common.Data
{
    /// <summary>A whole-number study parameter with its default and bounds.</summary>
    public class IntParameter : StudyParameter
    {
        public int Default { get; set; }

        public int Min { get; set; }

        public int Max { get; set; }

        /// <summary>Reads the name attribute and the Default, Min and Max elements, as DoubleParameter does.</summary>
        public static IntParameter Deserialize(XElement node)
        {
            IntParameter param = new IntParameter();
            param.Name = node.Attribute("name").Value;
            param.Default = int.Parse(node.Element("Default").Value);
            param.Min = int.Parse(node.Element("Min").Value);
            param.Max = int.Parse(node.Element("Max").Value);
            return param;
        }
    }
}
