using System;
using System.Globalization;
using DalleZo.Utility;

namespace DalleZo.Avalanche.RecordSuite
{
	/// <summary>
	/// Summary description for WField.
	/// </summary>
	public class RecordField {

		/// <summary>
		/// Construct a Record Field
		/// </summary>
		/// <param name="name">The name of this field</param>
		/// <param name="abbreviatedName">Abbreviated name for this field</param>
		/// <param name="type">The Type of information contained in this field</param>
		public RecordField(string name, string abbreviatedName, Type type,bool isPresentable,
			bool isForexConvertible=false,bool isUnitConvertible=false,
            Type formatType = null)  
		{
			// All parameters are stored as given; name and type are not checked here, but the hash
			// code below needs a non-null type.
			myName=name;
			myAbbreviatedName=abbreviatedName;
			myType=type;
			myIsPresentable=isPresentable;
			myIsForexConvertible=isForexConvertible;
			myIsUnitConvertible=isUnitConvertible;
            myFormatType = formatType;
			IsRelativeUnit = false;
            // The upper-case name and hash code are computed once, so the name and type must not
            // change after construction; a changed name would leave the hash stale.
            myUpperName = safeUpper(myName);
            // Two fields with the same name in different case and the same type get the same hash
            // code; equality is not overridden, so identity still decides equality.
            myHashCode = myUpperName.GetHashCode()+myType.GetHashCode();
            // Each instance takes a fresh ID from a shared counter, so two fields built with
            // identical arguments still differ in every ID-keyed set and cache.
            myID = getNextID();
        }

        public RecordField(string name, string abbreviatedName, string rtdName,Type type, bool isPresentable,
            bool isForexConvertible = false, bool isUnitConvertible = false,
            Type formatType = null) : this(name,abbreviatedName,type,isPresentable,
                isForexConvertible,isUnitConvertible,formatType)
        {
            // Set after the chained constructor so the external name overrides the default of
            // using Name.
            myRtdName = rtdName;
        }

        public RecordField(string name,string abbreviatedName,Type type ) : this(name, abbreviatedName, type,
            true, false, false, null) {}
        /// <summary>
        /// Same defaults as the three-argument form: presentable, not convertible, no format type.
        /// </summary>
        public RecordField(string name,string abbreviatedName, string rtdName,Type type ) : this(name, abbreviatedName, type,
            true, false, false, null) {
            myRtdName = rtdName;
        }

        public string Name { get { return myName; } }
        public string UpperName { get { return myUpperName; } }
        public string AbbreviatedName { get { return myAbbreviatedName; } }

        /// <summary>
        /// Computed on each call, unlike UpperName, which is cached at construction.
        /// </summary>
        public string UpperAbbreviatedName {  get { return safeUpper(AbbreviatedName); } }

        public string ExtRefName {
            get;    set;
        }
        /// <summary>
        /// The Data Type of this field
        /// </summary>
        public Type FieldType { get { return myType; } }


		/// <summary>
		/// This is the Value Type to use when returning format information for this field.  
		/// In some cases, the fields FieldType will be a non-specific value, such as a Variant, 
		/// but we still want to specify the format to use.  For example, the Volatility field
		/// will be returned by Bloomberg&reg; as a Price but we want to return it with three decimal 
		/// digits instead of the usual 2 we use for prices.  We want FormatTypeCode to return 3
		/// as the number of decimals in this case but FieldType won't support it.
		/// </summary>
		public Type FormatType { get { return myFormatType; } }


        public bool IsBlackScholes() {
            if (myType == typeof(TGreek) || myType == typeof(TVolatility)) {
                return true;
            }
            return false;
		}

		public bool IsForexConvertible() {
			// A field is currency-convertible when flagged, when its type is Price, when its
			// external name matches the previous-settle field, or when its upper name is one of
			// the listed names.
			if (myIsForexConvertible || myType==typeof(Price) || UpperRtdName.Equals(StandardRecordFields.PREV_SETTLE.UpperRtdName) || Array.IndexOf(ZEcurrencyConveribleFields,UpperName)>-1) {
				return true;
			}
			return false;
		}


		public bool IsUnitConvertible() {
			// Anything currency-convertible is also unit-convertible; volume and open interest are
			// unit-convertible only. The stored unit flag is not consulted here.
			return IsForexConvertible() || UpperRtdName.Equals(StandardRecordFields.VOLUME.UpperRtdName) || UpperRtdName.Equals(StandardRecordFields.OPEN_INT.myUpperRtdName);
		}

        public string RtdFieldType {
            get {
                // The format type, when given, wins over the field type, so a Price field with a
                // double format type still maps through the double entry.
                Type t = myFormatType != null ? myFormatType : myType;
                if (t == typeof(Price))  return "F";
                if (t == typeof(double))    return "F";
                if (t == typeof(int))       return "I32";
                if (t == typeof(long))      return "I64";
                if (t == typeof(Date))      return "D";
                if (t == typeof(DateTime))  return "T";
                // Nullable DateTime gets its own code, while DateTime and DateOrDateTime share
                // "T".
                if (t == typeof(DateTime?))  return "DT";
                if (t == typeof(DateOrDateTime))  return "T";
                if (t == typeof(bool))      return "B";
                if (t == typeof(string))    return "S";
                if (t == typeof(InstrumentType))    return "S"; 
                if (t == typeof(SymbolName)) return "S";
                if (t == typeof(char))      return "S";
                if (t == typeof(TVolatility))    return "F";
                if (t == typeof(TGreek))    return "F"; 
                if (t == typeof(TCurrency)) return "F";
                // Any type not listed above yields "?" rather than failing.
                return "?";
            }
        }

		/// <summary>
		/// Compared against UpperName, so entries must stay in upper case to match.
		/// </summary>
		private string[] ZEcurrencyConveribleFields=new string[]{"ZEGRAVITY_ADJUSTMENT", "ZEPRICE"};
		public string UnitType { get; set; }
		public string UnitCode {get; set; }
        public bool IsRelativeUnit { get; set; }

		public bool IsPresentable { get { return myIsPresentable; } }

        public override int GetHashCode() {
            return myHashCode;
        }

        public object UndefinedValue { get { return Value.GetUndefinedFor(FieldType); } }
        #region ID Stuff
        private static int ourIDCounter;
        public int ID { get { return myID; } }

        /// <summary>
        /// The lock makes the increment atomic so concurrent constructors never receive the same
        /// ID.
        /// </summary>
        private static int getNextID() {
            lock (typeof(RecordField)) {
                return ourIDCounter += 1;
            }
        }
        #endregion

        #region External Field Names Stuff

        /// <summary>
        /// The external name (if any) associated with this field
        /// </summary>
        public string RtdName {
            get {
                // A null external name falls back to Name, so assigning null restores the default.
                return (myRtdName==null) ? myName : myRtdName;
            }
            set {
                myRtdName=value;
                // Clears the cached upper-case copy so UpperRtdName is recomputed from the new
                // value on next read.
                myUpperRtdName=null;    // flush
            }
        }

        /// <summary>
        /// The external nameRtdName in upper case
        /// </summary>
        public string UpperRtdName {
            get {
                // Computed lazily because RtdName can change after construction.
                if (myUpperRtdName==null) {
                    myUpperRtdName=safeUpper(RtdName);
                }
                return myUpperRtdName;
            }
        }

        /// <summary>
        /// Caption -- a more polite form of Name meant for display purposes
        /// </summary>
        public string Caption {
            get {
                return (myCaption==null) ? myName : myCaption;
            }
            set {
                myCaption=value;
            }
        }
        
        /// <summary>
        /// Caption in upper case
        /// </summary>
        public string UpperCaption {
            get {
                return safeUpper(Caption);
            }
        }

        /// <summary>
        /// Abbreviated caption -- process logger cannot handle long names
        /// </summary>
        public string AbbreviatedCaption {
            get {
                // Falls back to the abbreviated name, not to Caption.
                return (myAbbreviatedCaption==null) ? myAbbreviatedName : myAbbreviatedCaption;
            }
            set {
                myAbbreviatedCaption=value;
            }
        }
        /// <summary>
        /// AbbreviatedCaption in upper case
        /// </summary>
        public string UpperAbbreviatedCaption {
            get {
                return safeUpper(AbbreviatedCaption);
            }
        }

        /// <summary>
        /// Description -- a really nice form of Name meant for display purposes to the user
        ///  (e.g. tool tip)
        /// </summary>
        public string Description {
            get {
                // Falls back through Caption, so an unset description ends at Caption and then at
                // Name.
                return (myDescription==null) ? Caption : myDescription;
            }
            set {
                myDescription=value;
            }
        }
        #endregion


        /// <summary>
        /// The name of the field
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return myName;
        }

        private static string safeUpper(string s) {
            // Invariant culture keeps upper-case keys the same on every machine locale; null
            // passes through as null.
            return (s==null) ? null : s.ToUpper(CultureInfo.InvariantCulture);
        }

        public bool IsFactSet { get; set; }

        #region Declarations

		/// <summary>
		/// The name of this WField
		/// </summary>
		private string myName;
        private string myAbbreviatedName;
        private string myUpperName;
        private string myCaption;
        private string myAbbreviatedCaption;
        private string myRtdName;
        private string myUpperRtdName;
        private string myDescription;
		/// <summary>
		/// The type of information returned by this WField
		/// </summary>
		private Type myType=null;

        /// <summary>
        /// The format type is allowed to be different for the field type as a way of having special format.
        /// For example, the field type may be a Price but we can specify that it should be returned
        /// without rounding we should set formatType to TDouble instead of TPrice.  If this is left
        /// as null, then the formatType is assumed to be the same as myType.
        /// </summary>
        private readonly Type myFormatType=null;

		protected bool myIsPresentable;
		private bool myIsForexConvertible;
		private readonly bool myIsUnitConvertible;

		/// <summary>
		/// Cache some useful values
		/// </summary>
        private int myHashCode;

		/// <summary>
		/// The ID of this particular field instance.  No two instances will have the same ID
		/// since it comes from a shared counter. It is possible that some instances could have
		/// the same name even if they have different IDs.
		/// </summary>
		private int myID;
		#endregion
	}
}
