/*
 * Label/value pair with value equality: Equals matches only LabelValue instances with the same
 * label and value, and GetHashCode hashes both together so equal pairs share a hash.
 */
using System;
using ValraTix.DorriRo;

namespace ValraTix
{
    public class LabelValue : labelValue
    {
        public LabelValue(String label, String value)
        {
            this.label = label;
            this.value = value;
        }

        public LabelValue(labelValue other)
        {
            this.label = other.label;
            this.value = other.value;
        }

        public LabelValue Clone()
        {
            return new LabelValue(label, value);
        }

        public override bool Equals(Object obj)
        {
            LabelValue other = obj as LabelValue;
            if (other == null)
                return false;

            return label == other.label && value == other.value;
        }

        public override int GetHashCode()
        {
            // The separator keeps pairs such as ("a","bc") and ("ab","c") from hashing the same
            // string.
            return (label + "~~~" + value).GetHashCode();
        }
    }

}
