/*
 * Describes a composite field holding child fields at fixed positions: open 0, high 1, low 2,
 * close 3, midpoint 4. Children are looked up by position or by reference. With no children,
 * lookups return StandardFields.defaultDoubleField, and a position beyond the array falls back to
 * the first child.
 */
namespace com.dallezo.jmaf.charts
{

	using ActiveField = com.dallezo.jmaf.tuple.ActiveField;



	/// <summary> Title: SpecialTimeSeriesField
	///
	/// Description:
	/// A Special Field like AggregateField that needs special handling.
	/// </summary>
	/// <seealso cref="SpecialChildTimeSeriesField">
	/// </seealso>
	public class SpecialTimeSeriesField:TimeSeriesField
	{
		private readonly TimeSeriesField[] myChildren;
		public const int OPEN_INDEX = 0;
		public const int HIGH_INDEX = 1;
		public const int LOW_INDEX = 2;
		public const int CLOSE_INDEX = 3;
		public const int MIDPOINT_INDEX = 4;

		/// <summary>
		/// Uses internalName also as the real internal name.
		/// </summary>
		public SpecialTimeSeriesField(string name, System.Type fieldType, int ordinal, bool isSourceField, ActiveField activeField, string internalName, TimeSeriesField[] ohlcChildren):this(name, fieldType, ordinal, isSourceField, activeField, internalName, internalName, ohlcChildren)
		{
		}

		public SpecialTimeSeriesField(string name, System.Type fieldType, int ordinal, bool isSourceField, ActiveField activeField, string internalName, string realInternalName, TimeSeriesField[] ohlcChildren):base(name, fieldType, ordinal, isSourceField, true, activeField, internalName, realInternalName)
		{
			myChildren = ohlcChildren;
		}

        /// <summary>
        /// Sets the currency and unit conversion flags after the shared constructor chain has run.
        /// </summary>
        public SpecialTimeSeriesField(string name, System.Type fieldType, int ordinal, bool isSourceField, ActiveField activeField, string internalName, TimeSeriesField[] ohlcChildren, bool isCurrencyConvertable, bool isUnitConvertable) : this(name, fieldType, ordinal, isSourceField, activeField, internalName, internalName, ohlcChildren)
        {
            CurrencyConvertable = isCurrencyConvertable;
            UnitConvertable = isUnitConvertable;
        }

        /// <summary> returns the children of this field like OPEN, HIGH, LOW, CLOSE
		///
		/// </summary>
		/// <returns>    TimeSeriesField[]
		/// </returns>
		public virtual TimeSeriesField[] Children
		{
			get
			{
				return myChildren;
			}
		}

		public virtual bool IsParent(TimeSeriesField field)
		{
			// Compares by reference, returning true when field is one of the children.
			for (int i = 0; i < myChildren.Length; i++)
			{
				if (field == myChildren[i])
				{
					return true;
				}
			}
			return false;
		}

        public override bool IsSpecialField => true;

        public virtual bool HasMidPpoint()
        {
            // True only with at least five children, so that index 4 exists.
            return myChildren.Length > MIDPOINT_INDEX;
        }

        public virtual TimeSeriesField DefaultChildField
		{
			get
			{
				if (myChildren == null || myChildren.Length == 0)
				{
                    return StandardFields.defaultDoubleField;
				}
				// Four or more children give the close child; one to three give child 0, e.g. a
				// three-child array returns its first entry.
				if (myChildren.Length >= 4)
				{
					return myChildren[CLOSE_INDEX];
				}
				return myChildren[OPEN_INDEX];
			}
		}

		public virtual TimeSeriesField GetChildFieldAt(int index)
		{
			if (myChildren == null || myChildren.Length == 0)
			{
                return StandardFields.defaultDoubleField;
			}
			// An index past the end falls back to child 0: with four children, index 4 returns the
			// first child.
			if (myChildren.Length > index)
			{
				return myChildren[index];
			}
			return myChildren[0];
		}

		public virtual int GetChildFieldIndex(SpecialChildTimeSeriesField childField)
		{
			// Reference match; -1 when there are no children or none matches.
			if (myChildren != null)
			{
				for (int i = 0; i < myChildren.Length; i++)
				{
					if (myChildren[i] == childField)
					{
						return i;
					}
				}
			}
			return -1;
		}
	}
}
