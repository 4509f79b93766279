/*
 * Gives time series fields an identity that can be compared cheaply. Each named field is keyed by
 * its type, its upper-cased name and its unit code. A process-wide static table gives each
 * distinct key an integer id, and the equality operators compare only these ids. As a result,
 * separately built instances with the same type, name (in any case) and unit are equal, while
 * display name, forex flag, unit properties and subclass extras play no part. StandardFields holds
 * shared, statically built instances and fixed arrays of them.
 */
using CommonUtility;
using System;
using System.Runtime.Serialization;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    #region TimeSeriesField class

    /// <summary>
    /// Serialization writes only the name, the display name and the type's assembly and full name.
    /// Identity is recomputed from those values wherever they are read back.
    /// </summary>
    [Serializable]
    public class TimeSeriesField : ISerializable
    {
        /// <summary>
        /// Built with the parameterless constructor, so its id stays 0. Named fields never get id
        /// 0, because GetId increments the counter before handing it out. None therefore equals
        /// only other parameterless instances.
        /// </summary>
        public static readonly TimeSeriesField None = new TimeSeriesField();

        public TimeSeriesField() { }

        /// <summary>
        /// The given name serves both as the display name and, once upper-cased, as the identity
        /// key. For example, "close" and "Close" with typeof(double) and the same unit get the same
        /// id.
        /// </summary>
        public TimeSeriesField(string name, Type cl, bool isForexConvertible = false, string uomCode = "")   // UoMCode is here because we were told it will eventually appear in the field constructor api
        {
            fieldDisplayName = name;
            fieldName = Normalize(name);
            fieldClass = cl;
            fieldUoM = uomCode;
            myId = GetId(fieldClass, fieldName, uomCode);
            IsForexConvertible = isForexConvertible;
        }

        /// <summary>
        /// The display name is kept apart from the key and is ignored by equality. ExtQualifiers,
        /// shown as "Qualifiers", is still distinct from Qualifiers because its key name differs.
        /// </summary>
        public TimeSeriesField(string name, Type cl, string displayName, bool isForexConvertible = false, string uomCode = "")   // UoMCode is here because we were told it will eventually appear in the field constructor api
        {
            fieldName = Normalize(name);
            fieldClass = cl;
            fieldDisplayName = displayName;
            fieldUoM = uomCode;
            myId = GetId(fieldClass, fieldName, uomCode);
            IsForexConvertible = isForexConvertible;
        }

        /// <summary>
        /// Virtual; this base version returns the field itself, and no subclass in this document
        /// overrides it.
        /// </summary>
        public virtual TimeSeriesField Underlying
        {
            get { return this; }
        }

        #region ISerializable Members

        /// <summary>
        /// A null type is written as null for both its assembly and class entries. Otherwise the
        /// type is stored as two strings so it can be found again by name.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", fieldName);
            info.AddValue("DisplayName", fieldDisplayName);
            info.AddValue("Assembly", (fieldClass != null) ? fieldClass.Assembly.FullName : null);
            info.AddValue("Class", (fieldClass != null) ? fieldClass.FullName : null);
        }

        #endregion ISerializable Members

        public Type FieldType { get { return fieldClass; } }

        public string Name { get { return fieldName; } }

        public string DisplayName { get { return fieldDisplayName; } }

        public bool IsForexConvertible { get; private set; }

        public string UnitType { get; set; }

        public string UnitCode { get; set; }

        public bool IsRelativeUnit { get; set; }

        public Type FormatType { get; set; }

        /// <summary>
        /// Looks up the (type, name, unit) key in the shared table and returns its id, or assigns
        /// the next counter value. For example, the first key seen gets 1 and a new key gets 2,
        /// while a repeat of the first gets 1 again. Ids therefore depend on construction order
        /// within one process.
        /// </summary>
        private static int GetId(Type cls, string name, string UoM = "")
        {
            FieldIdentity id = new FieldIdentity();
            id.fieldClass = cls;
            id.fieldName = name;
            id.fieldUoM = UoM;

            // The Hashtable stores the id boxed as object, so a found entry is unboxed back to int
            // below.
            object val = ourFieldIdentities.ContainsKey(id) ? ourFieldIdentities[id] : null;

            if (val != null)
            {
                return (int)val;
            }

            ++ourFieldIdentityCount;
            ourFieldIdentities[id] = ourFieldIdentityCount;

            return ourFieldIdentityCount;
        }

        /// <summary>
        /// Two null references are equal, and exactly one null is unequal. Both casts to object
        /// make these tests use reference comparison rather than call this operator again.
        /// </summary>
        public static bool operator ==(TimeSeriesField f1, TimeSeriesField f2)
        {
            if ((object)f1 == null)
                return (object)f2 == null;
            if ((object)f2 == null)
                return false;

            return (f1.myId == f2.myId);
        }

        public static bool operator !=(TimeSeriesField f1, TimeSeriesField f2)
        {
            return !(f1 == f2);
        }

        private static string Normalize(string s)
        {
            return s?.ToUpperInvariant();
        }

        /// <summary>
        /// Defers to the id-based operator, so objects of any other type are never equal to a
        /// field.
        /// </summary>
        public override bool Equals(object other)
        {
            return (other is TimeSeriesField) ? this == (TimeSeriesField)other : false;
        }

        /// <summary>
        /// Equal fields share an id, hence the same type and name, so they also get the same hash
        /// here. The unit is left out, which only makes more keys share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return fieldClass.GetHashCode() * 1000 + fieldName.GetHashCode();
        }

        /// <summary>
        /// Linear scan using the id-based ==, so a freshly built field with the same key is found.
        /// Returns the first matching index, or -1 when there is no match or the array is empty.
        /// </summary>
        public static int IndexOf(TimeSeriesField[] array, TimeSeriesField field)
        {
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i] == field)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only for fields whose id matches Volume or OpenInterest.
        /// </summary>
        public static bool IsFieldInverseUoMLogic(TimeSeriesField field)
        {
            return field == StandardFields.Volume || field == StandardFields.OpenInterest;
        }

        /// <summary>
        /// Shows the upper-cased key name, for example "CLOSE[System.Double]", with empty brackets
        /// when there is no type.
        /// </summary>
        public override string ToString()
        {
            return fieldName + "[" + (fieldClass != null ? fieldClass.ToString() : "") + "]";
        }

        /// <summary>
        /// The table key. Equality compares the types by reference and the strings by value across
        /// all three members.
        /// </summary>
        private class FieldIdentity
        {
            public override bool Equals(object other)
            {
                FieldIdentity otherField = other as FieldIdentity;

                return otherField != null && this.fieldClass == otherField.fieldClass && this.fieldName == otherField.fieldName && this.fieldUoM == otherField.fieldUoM;
            }

            public override int GetHashCode()
            {
                // Consistent with Equals because it mixes exactly the three members that Equals
                // compares.
                return fieldClass.GetHashCode() * 30000 + fieldName.GetHashCode() + fieldUoM.GetHashCode() * 65535;
            }

            public Type fieldClass;
            public string fieldName;
            public string fieldUoM = "";
        }

        private readonly Type fieldClass;
        private readonly string fieldName;
        private readonly string fieldUoM;
        private readonly string fieldDisplayName;

        /// <summary>
        /// 0 for parameterless instances; otherwise 1 or more, taken from the shared counter.
        /// </summary>
        private readonly int myId;
        private static int ourFieldIdentityCount = 0;
        /// <summary>
        /// Shared by every instance in the process, including all StandardFields statics, so their
        /// ids are fixed by the order of static initialization.
        /// </summary>
        private static System.Collections.Hashtable ourFieldIdentities = new System.Collections.Hashtable();
    }

    #endregion TimeSeriesField class

    #region TimeSeriesFieldWithParent class

    /// <summary>
    /// Parent is not part of identity, so two instances with the same name and type but different
    /// parents compare equal.
    /// </summary>
    public class TimeSeriesFieldWithParent : TimeSeriesField
    {
        public TimeSeriesFieldWithParent(string name, Type cl, bool isForexConvertible)
            : base(name, cl, isForexConvertible, "")
        {
        }

        public string Parent { get; set; }
    }

    #endregion TimeSeriesFieldWithParent class

    #region TimeSeriesFieldWithParentAndEvalFlavor

    /// <summary>
    /// As with the class above, Parent and EvalFlavor do not affect equality.
    /// </summary>
    public class TimeSeriesFieldWithParentAndEvalFlavor : TimeSeriesField
    {
        public TimeSeriesFieldWithParentAndEvalFlavor(string name, Type cl, bool isForexConvertible) : base(name, cl, isForexConvertible, "")
        {
        }

        public string Parent { get; set; }

        public string EvalFlavor { get; set; }
    }

    #endregion TimeSeriesFieldWithParentAndEvalFlavor

    #region HiddenTimeSeriesField class

    /// <summary>
    /// Unlike the other subclasses, the forex flag defaults to true here.
    /// </summary>
    public class HiddenTimeSeriesField : TimeSeriesField
    {
        public HiddenTimeSeriesField(string name, Type cl, bool isForexConvertible = true) : base(name, cl, isForexConvertible, "") { }
    }

    #endregion HiddenTimeSeriesField class

    #region StandardFields class

    /// <summary>
    /// A struct with only static members. Its static initializers run in textual order, so AsArray
    /// and DWMSet at the end see every field already built.
    /// </summary>
    [Serializable]
    public struct StandardFields
    {
        public static readonly TimeSeriesField Open = new TimeSeriesField("Open", typeof(double), "Open", true, "");
        public static readonly TimeSeriesField High = new TimeSeriesField("High", typeof(double), "High", true, "");
        public static readonly TimeSeriesField Low = new TimeSeriesField("Low", typeof(double), "Low", true, "");
        public static readonly TimeSeriesField Close = new TimeSeriesField("Close", typeof(double), "Close", true, "");
        public static readonly TimeSeriesField Settlement = new TimeSeriesField("Settlement", typeof(double), "Settlement", true, "");
        public static readonly TimeSeriesField Volume = new TimeSeriesField("Volume", typeof(double), "Volume", false, "");
        public static readonly TimeSeriesField TickCount = new TimeSeriesField("TickCount", typeof(int), "Tick Count", false, "");
        public static readonly TimeSeriesField Size = new TimeSeriesField("Size", typeof(int), "Size", false, "");
        public static readonly TimeSeriesField OpenInterest = new TimeSeriesField("OpenInterest", typeof(int), "Open Interest", false, "");
        public static readonly TimeSeriesField MidPoint = new TimeSeriesField("Midpoint", typeof(double), "Midpoint", false, "");
        public static readonly TimeSeriesField Average = new TimeSeriesField("Average", typeof(double), "Average", false, "");
        public static readonly TimeSeriesField DefaultDoubleField = new TimeSeriesField("Default", typeof(double), "Default", false, "");

        #region Trade intraday
        /// <summary>
        /// These use the unit default of "", so their keys match fields built elsewhere with the
        /// same name and type and no unit.
        /// </summary>
        public static readonly TimeSeriesField Last = new TimeSeriesField("Last", typeof(double), "Last",       /*bIsForexConvertible:*/ true);
        public static readonly TimeSeriesField BidAskSettleOrTrade = new TimeSeriesField("Type", typeof(BidAskSettleOrTrade), "Type", false);
        public static readonly TimeSeriesField BidAskSettleOrTradeFlags = new TimeSeriesField("Flags", typeof(BidAskSettleOrTradeFlags), "Flags", false);
        #endregion

        #region UPS
        /// <summary>
        /// The key name is "VALUE", so Price equals any double field named "value".
        /// </summary>
        public static readonly TimeSeriesField Price = new TimeSeriesField("Value", typeof(double), "Value", true, "");
        #endregion UPS

        /// <summary>
        /// Unlike TimeSeriesField.None, this one is named and gets a positive id, so the two Nones
        /// are not equal.
        /// </summary>
        public static readonly TimeSeriesField None = new TimeSeriesField("None", typeof(void), "None", false, "");
        public static readonly TimeSeriesField All = new TimeSeriesField("All", typeof(void), "All", false, "");

        #region IntradaySnapshot/Midmarket Snapshot
        public static readonly TimeSeriesField SequenceNumber = new TimeSeriesField("Sequence", typeof(System.Int64), "Seq Num", false);
        public static readonly TimeSeriesField ExchangeTime = new TimeSeriesField("ExchangeTime", typeof(DateTime), "ExchangeTime", isForexConvertible: false);
        #endregion

        #region MEVInteractive fields
        public static readonly TimeSeriesField HLCAvg = new TimeSeriesField("HLCAvg", typeof(double), "HLCAvg");

        public static readonly TimeSeriesField Bid = new TimeSeriesField("Bid", typeof(double), "Bid", true);
        public static readonly TimeSeriesField Ask = new TimeSeriesField("Ask", typeof(double), "Ask", true);
        public static readonly TimeSeriesField BidSize = new TimeSeriesField("BidSize", typeof(int), "BidSize");
        public static readonly TimeSeriesField AskSize = new TimeSeriesField("AskSize", typeof(int), "AskSize");

        public static readonly TimeSeriesField Qualifiers = new TimeSeriesField("Qualifiers", typeof(string), "Qualifiers");
        public static readonly TimeSeriesField ExtQualifiers = new TimeSeriesField("ExtQualifiers", typeof(string), "Qualifiers");
        #endregion

        public static readonly TimeSeriesField NOT_YET_DEFINED = new TimeSeriesField("undefined", typeof(void), "undefined");

		#region AnVIL Analytic. Interval series fields
		/// <summary>
		/// Spaces are kept when the name is upper-cased, giving keys such as "UNADJUSTED OPEN".
		/// </summary>
		public static readonly TimeSeriesField UnadjustedOpen = new TimeSeriesField("Unadjusted Open", typeof(double), "Unadjusted Open", isForexConvertible: true);
		public static readonly TimeSeriesField UnadjustedHigh = new TimeSeriesField("Unadjusted High", typeof(double), "Unadjusted High", isForexConvertible: true);
		public static readonly TimeSeriesField UnadjustedLow = new TimeSeriesField("Unadjusted Low", typeof(double), "Unadjusted Low", isForexConvertible: true);
		public static readonly TimeSeriesField UnadjustedClose = new TimeSeriesField("Unadjusted Close", typeof(double), "Unadjusted Close", isForexConvertible: true);
		public static readonly TimeSeriesField UnadjustedLast = new TimeSeriesField("Unadjusted Last", typeof(double), "Unadjusted Last", isForexConvertible: true);

		public static readonly TimeSeriesField UnadjustedVolume = new TimeSeriesField("Unadjusted Volume", typeof(long), "Unadjusted Volume");
		#endregion


		/// <summary>
		/// Replaces the DefaultDoubleField placeholder with the collection's DefaultField. Any
		/// other field is returned as is.
		/// </summary>
		public static TimeSeriesField Resolve(FieldCollection fc, TimeSeriesField fld)
        {
            return fld == DefaultDoubleField ? fc.DefaultField : fld;
        }

        /// <summary>
        /// Does not contain Settlement, None, All, DefaultDoubleField, Qualifiers, NOT_YET_DEFINED
        /// or the Unadjusted fields.
        /// </summary>
        public static readonly TimeSeriesField[] AsArray = new[] { Open, High, Low, Close, Volume, TickCount, Size, OpenInterest, MidPoint, Average, Last, BidAskSettleOrTrade, BidAskSettleOrTradeFlags, Price, SequenceNumber, ExchangeTime, HLCAvg, Bid, Ask, BidSize, AskSize };
        public static readonly TimeSeriesField[] DWMSet = new[] { ExchangeTime, Open, High, Low, Close, HLCAvg, Volume, OpenInterest };
    }

    #endregion
}
