/*
 * Holds one numeric study setting, a default value with its lower and upper bounds, and fills it
 * from an XML element through Deserialize, which also sets the Name inherited from StudyParameter.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace UI.Common.Data
{
    public class DoubleParameter : StudyParameter
    {
        public DoubleParameter()
        {
        }

        /// <summary>
        /// Default, Min and Max all start at 0.0 until Deserialize or a caller sets them.
        /// </summary>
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
        /// double.Parse uses the invariant culture, so values must use a decimal point;
        /// a missing element throws.
        /// </summary>
        public static new DoubleParameter Deserialize(XElement node)
        {
            DoubleParameter param = new DoubleParameter();
            // A missing name attribute also throws, because Attribute then returns null.
            param.Name = node.Attribute("name").Value;
            param.Default = double.Parse(node.Element("Default").Value, CultureInfo.InvariantCulture);
            param.Min = double.Parse(node.Element("Min").Value, CultureInfo.InvariantCulture);
            // The three values are stored as read, without being compared to one another.
            param.Max = double.Parse(node.Element("Max").Value, CultureInfo.InvariantCulture);
            return param;
        }
    }
}
