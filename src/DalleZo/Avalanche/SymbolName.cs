/*
 * Wraps a symbol string that is upper-cased with the invariant culture, unescaped, then passed
 * through the optional static GlobalSymbolNameMapper. It keeps both the pre-mapping text and the
 * result. Equality, ordering, hashing, ToString and serialization all use the mapped name. When
 * mapping changed the name, the static SymbolNameMappedEvent is raised with the new value.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche
{
    [Serializable]
    public struct SymbolName : IComparable, ISerializable
    {
        public static SymbolNameMapperDelegate GlobalSymbolNameMapper;

        private string myOriginalSymbolName;
        private string mySymbolName;

        public SymbolName(string s)
        {
            // Null or whitespace input is kept as is. Example: "abc" becomes "ABC"; if the mapper
            // reports a mapping to "XYZ", the value holds "XYZ", Original holds "ABC", and
            // IsMapped is true.
            var symbolNameUppercase = string.IsNullOrWhiteSpace(s) ? s : StringUtility.UnescapePunctuation(s.ToUpperInvariant());

            myOriginalSymbolName = symbolNameUppercase;
            mySymbolName = MapSymbolNameIfNeeded(symbolNameUppercase);

            FireSymbolNameMappedIfNeeded();
        }

        public SymbolName(SerializationInfo info, StreamingContext context)
        {
            // Only the mapped name was saved, so on load it becomes Original and is mapped again;
            // a round-tripped mapped name reports IsMapped false unless the mapper maps it once
            // more. Loaded text is not upper-cased or unescaped.
            var name = info.GetString("mySymbolName");

            myOriginalSymbolName = name;
            mySymbolName = MapSymbolNameIfNeeded(name);

            FireSymbolNameMappedIfNeeded();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("mySymbolName", mySymbolName);
        }

        public override string ToString()
        {
            return mySymbolName;
        }

        public int CompareTo(object other)
        {
            var otherSymbol = (SymbolName)other;
            return mySymbolName.CompareTo(otherSymbol.mySymbolName);
        }

        public static bool operator ==(SymbolName a, SymbolName b)
        {
            return a.ToString() == b.ToString();
        }

        public static bool operator !=(SymbolName a, SymbolName b)
        {
            return a.ToString() != b.ToString();
        }

        /// <summary>
        /// Two default instances compare equal, since both names are null.
        /// </summary>
        public override bool Equals(object other)
        {
            return (other != null) && (other is SymbolName) && (this == (SymbolName)other);
        }

        public override int GetHashCode()
        {
            if (mySymbolName == null) { return 0; }
            return ((mySymbolName.GetHashCode()));
        }

        // XML Serialization
        [XmlAttribute("value")]
        public string Value
        {
            get { return (mySymbolName); }
            // Sets only the mapped name, with no mapping or event; Original is unchanged, so
            // IsMapped reflects any difference.
            set { Param.NotNull(value); mySymbolName = value; }
        }

        public string Encoded
        {
            get { return SymbolNameEncoder.Encode(mySymbolName); }
        }

        public string Decoded
        {
            get { return SymbolNameEncoder.Decode(mySymbolName); }
        }

        public string Normalized
        {
            get { return SymbolNameEncoder.Normalize(mySymbolName); }
        }

        public string Original
        {
            get { return myOriginalSymbolName; }
            set { myOriginalSymbolName = value; }
        }

        public bool IsMapped
        {
            get { return myOriginalSymbolName != mySymbolName; }
        }

        public static event SymbolNameEventHandler SymbolNameMappedEvent;

        private void FireSymbolNameMappedIfNeeded()
        {
            if (SymbolNameMappedEvent != null && IsMapped)
            {
                SymbolNameMappedEvent(this);
            }
        }

        private static string MapSymbolNameIfNeeded(string originalSymbolName)
        {
            if (GlobalSymbolNameMapper != null)
            {
                bool symbolMapped;
                string newSymbolName;
                GlobalSymbolNameMapper(originalSymbolName, out symbolMapped, out newSymbolName);
                // The mapper's output is used only when it reports a mapping; otherwise the input
                // passes through.
                return symbolMapped ? newSymbolName : originalSymbolName;
            }
            return originalSymbolName;
        }
    }
}
