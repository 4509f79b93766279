namespace com.dallezo.jmaf.tuple
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Represents a compound field composed of additional sub fields.
	/// </summary>
    public class LRTCompoundActiveField : ActiveField
    {
        /// <summary>
        /// Fixed at construction; the LRTCode setter ignores assignments, so this value never
        /// changes after the constructor runs.
        /// </summary>
        readonly int myLRT;
        readonly string myName;
        string myDescription = "";
        string myExternalName = "";
        /// <summary>
        /// Keyed by sub field type, so each type holds at most one sub field and adding the same
        /// type again replaces the earlier one.
        /// </summary>
        Dictionary<FieldType, ActiveField> myFields = new Dictionary<FieldType, ActiveField>();

		// the below are possible values for LRTCompound Subfields, linked by a bitwise OR
		[Flags]
		public enum FieldType {
			/// <summary>
			/// Each member is a single bit, so an option word can carry several of them OR'd
			/// together; GetLRTSubFieldType reports only the highest one set.
			/// </summary>
			M_SEQUENCE   = 0x40000000, // 1073741824
			M_PRICE      = 0x20000000, //  536870912
			M_TIME       = 0x10000000, //  268435456
			M_LINE_ID    = 0x08000000, //  134217728
			M_SERIES     = 0x04000000, //   67108864
			M_FLAGS      = 0x02000000, //   33554432
			M_QUALIFIER_1= 0x01000000, //   16777216
			M_QUALIFIER_2= 0x00800000, //    8388608
			M_QUALIFIER_3= 0x00400000, //    4194304
			M_QUALIFIER_4= 0x00200000, //    2097152
			M_SIZE       = 0x00100000, //    1048576
			M_EXCHANGE   = 0x00080000, //     524288

			// ff or'd together
			M_UNKNOWN = -1
        }

		/// <summary> 
		/// </summary>
		/// <param name="lrt">the LRT code
		/// </param>
		/// <param name="name">a human readable description
		/// </param>
		public LRTCompoundActiveField(int lrt, string name)
		{
			myLRT = lrt;
			// The display string is built once here. For lrt 5 and name "Trade" it reads "LRT
			// Compound: Trade (5)", and Name, AbbreviatedName and DisplayName all return it.
			myName = "LRT Compound: " + name + " (" + lrt + ")";
		}
		
		/// <summary>
		/// Spec member method.
		/// <p>Note: we do not accept change programmatically, for this is constructed via LRT code rather than inbound fields.
		/// </summary>
		public string Name => myName;

        /// <summary>
        /// Spec member method.
        /// </summary>
        /// <p>We do not accept change programmatically, for this is constructed via LRT code rather than inbound fields.
        public string AbbreviatedName => myName;

        /// <summary>
        /// Spec member method.
        /// </summary>
        /// <p>We do not accept change programmatically, for this is constructed via LRT code rather than inbound fields.
        public string DisplayName => myName;

        /// <summary>
        /// Spec member method.
        /// </summary>
        /// <p>We do not accept change programmatically, for this is constructed via LRT code rather than inbound fields.
        public string Description => myDescription;

        /// <summary>
		/// Spec member method.
		/// </summary>
		public string ExternalName
		{
			get
			{
				return myExternalName;
            }
            set
            {
                myExternalName = value;
            }
        }

        /// <summary> 
        /// Spec member method.
        /// </summary>
        /// <p>Ordinals are not applicable to this object.
        public int Ordinal => 0;

        /// <summary> Spec member method.
        /// </summary>
        /// <p>The class type of this compound field, i.e. the map of its sub fields.
        public Type Type => typeof(Dictionary<FieldType, ActiveField>);

        /// <summary>
        /// Spec member method.
        /// </summary>
        /// <p>No format type applies to this compound field.
        public Type FormatType => null;

        /// <summary>
        /// Spec member method.
		/// </summary>
		/// <returns> always false.
		/// </returns>
		public bool isCurrencyConvertable()
		{
			return false;
		}
		
		/// <summary> 
		/// Spec member method.
		/// Feature is not supported on any active fields. Subsequently this is no operation, though it
		/// does no warn on this being called.
		/// </summary>
		/// <param name="currencyConvertable">if true, this field exposes its own currency conversion
		/// </param>
		public void setCurrencyConvertable(bool currencyConvertable)
		{
			// nop
		}
		
		/// <summary> 
        /// Spec member method.
        /// </summary>
        /// <returns> false since this needs no further conversion
        /// </returns>
        public bool isUnitConvertable()
		{
			return false;
		}
		
		/// <summary> 
		/// Spec member method.
		/// Feature is not supported on any active fields. Subsequently this is no operation, though it
		/// does no warn on this being called.
		/// </summary>
		/// <param name="unitConvertable">if true, this field exposes its own unit conversion method
		/// </param>
		public void  setUnitConvertable(bool unitConvertable)
		{
			// nop
		}
		
		/// <summary>
		/// Spec member method.
		/// <p>Returns this compound field's original LRT code. Setting it has no effect.
		/// </summary>
		public int LRTCode
		{
			get
			{
				return myLRT;
			}
			set
			{
				//we do not accept change programmatically, for this is constructed via LRT code rather than inbound fields.
			}
		}

		/// <summary>
		/// These auto-properties are separate from isCurrencyConvertable and isUnitConvertable,
		/// which always return false whatever is stored here.
		/// </summary>
		public bool CurrencyConvertable { get; set; }

        public bool UnitConvertable { get; set; }

        public bool IsCompoundActiveField => true;

        public ICollection<ActiveField> GetSubFields() {
			// Returns the dictionary's live value view, so later calls to Add show through to
			// callers that kept it.
			return myFields.Values;
        }

        public ICollection<FieldType> GetSubTypes()
        {
			return myFields.Keys;
        }

        /// <summary> 
        /// Spec member method.
        /// </summary>
        /// <returns> always true.
        /// </returns>
        public bool IsPresentable => true;

        /// <summary>
        /// Carries the field value including its compound fields.
		/// <p>Intended to be called while constructing this field.
        /// </summary>
        /// <param name="fieldType">the enum representing the field sub type.
        /// </param>
        /// <param name="field">the calculated field value.
        /// </param>
        public void Add(FieldType fieldType, ActiveField field)
		{
			// A null field is dropped silently, leaving any existing entry for that type and the
			// description unchanged.
			if (field != null)
			{
				myFields[fieldType] = field;
				// The description is rebuilt from every sub field on each Add, so building a field
				// with n sub fields costs O(n squared) appends.
				CalculateDescription();
			}
		}

		/// <summary> 
		/// Returns the sub field stored for the given sub field type.
		/// </summary>
		/// <param name="fieldType"> a sub field type.
		/// </param>
		/// <returns> the sub field for this type or null if none was added.
		/// </returns>
		public ActiveField GetSubfield(FieldType fieldType)
		{
			if (!myFields.ContainsKey(fieldType))
				return null;
			return myFields[fieldType];
		}

		public override string ToString()
		{
			return myName + " ---> " + myDescription;
		}

		private void CalculateDescription()
		{
			if (myFields.Count > 0)
			{
				StringBuilder buf = new StringBuilder();
                // The order follows the Dictionary's enumeration, which is not guaranteed, so the
                // description order may not match the order of the Add calls.
                foreach(ActiveField f in myFields.Values) {
                    buf.Append(f.DisplayName).Append('|');
                }
				
				if (buf.Length > 0)
				{
					// Drops the trailing separator, so sub fields "Price" and "Size" give
					// "Price|Size".
					myDescription = buf.ToString().Substring(0, (buf.Length - 1) - (0));
					return ;
				}
			}
			myDescription = "";
		}

        public static FieldType GetLRTSubFieldType(int fieldOption)
        {
            // The tests run from the highest bit down, so the first match wins. For example
            // 0x20100000 (price and size) yields M_PRICE.
            if ((fieldOption & (int)FieldType.M_SEQUENCE) != 0)
            {
                return FieldType.M_SEQUENCE;
            }
            else if ((fieldOption & (int)FieldType.M_PRICE) != 0)
            {
                return FieldType.M_PRICE;
            }
            else if ((fieldOption & (int)FieldType.M_TIME) != 0)
            {
                return FieldType.M_TIME;
            }
            else if ((fieldOption & (int)FieldType.M_LINE_ID) != 0)
            {
                return FieldType.M_LINE_ID;
            }
            else if ((fieldOption & (int)FieldType.M_SERIES) != 0)
            {
                return FieldType.M_SERIES;
            }
            else if ((fieldOption & (int)FieldType.M_FLAGS) != 0)
            {
                return FieldType.M_FLAGS;
            }
            else if ((fieldOption & (int)FieldType.M_QUALIFIER_1) != 0)
            {
                return FieldType.M_QUALIFIER_1;
            }
            else if ((fieldOption & (int)FieldType.M_QUALIFIER_2) != 0)
            {
                return FieldType.M_QUALIFIER_2;
            }
            else if ((fieldOption & (int)FieldType.M_QUALIFIER_3) != 0)
            {
                return FieldType.M_QUALIFIER_3;
            }
            else if ((fieldOption & (int)FieldType.M_QUALIFIER_4) != 0)
            {
                return FieldType.M_QUALIFIER_4;
            }
            else if ((fieldOption & (int)FieldType.M_SIZE) != 0)
            {
                return FieldType.M_SIZE;
            }
            else if ((fieldOption & (int)FieldType.M_EXCHANGE) != 0)
            {
                return FieldType.M_EXCHANGE;
            }
			else
			{
				// Returned when none of the known bits are set, including for zero.
				return FieldType.M_UNKNOWN;
			}
        }
    }
}
