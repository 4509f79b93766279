/*
 * Pairs a token string with its ExpTokenType and identifies it by a Key of the form type name,
 * dot, value. Both Equals and GetHashCode use that Key.
 */
using System;
using System.Diagnostics;

namespace UI.Common.Data
{
    [DebuggerDisplay("{Value}")]
    public class ExpTokenValue
    {
        public ExpTokenType Type
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public string Key
        {
            get
            {
                // With type name Number and value 12 the key is Number.12. Both Type and Value
                // must be set, since a null in either throws here and so also in Equals and
                // GetHashCode.
                return String.Format("{0}.{1}", Type.TypeName, Value.ToString());
            }
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            ExpTokenValue other = obj as ExpTokenValue;

            if (other == null)
                return base.Equals(obj);

            return other.Key == this.Key;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
        
        public ExpTokenValue(string value, ExpTokenType type)
        {
            Value = value;
            Type = type;
        }
    }
}
