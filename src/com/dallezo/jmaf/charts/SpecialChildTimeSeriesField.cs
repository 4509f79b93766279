namespace com.dallezo.jmaf.charts
{

	using ActiveField = com.dallezo.jmaf.tuple.ActiveField;




	/// <summary> Title: SpecialChildTimeSeriesField
	///
	/// Description:
	/// Represent a child field like OPEN, HIGH, LOW, CLOSE
	/// </summary>
	/// <seealso cref="TimeSeriesField">
	/// </seealso>
	public class SpecialChildTimeSeriesField : TimeSeriesField
	{
		/// <summary> the parent field like OHLC</summary>
		private SpecialTimeSeriesField parentField;

		public enum EType
		{
			M_OPEN,
			M_HIGH,
			M_LOW,
			M_CLOSE,
			M_AVERAGE,
			M_NONE
		}
		private EType myType = EType.M_NONE;

		/// <summary>
		/// The type is fixed at construction; the parent is attached afterwards through
		/// ParentField.
		/// </summary>
		public SpecialChildTimeSeriesField(string tickDisplayName, System.Type fieldType, int ordinal, bool isSourceField, ActiveField activeField, string internalName, EType type):base(tickDisplayName, fieldType, ordinal, isSourceField, activeField, internalName)
		{
			myType = type;
		}

		public virtual SpecialTimeSeriesField ParentField
		{
			/// <summary> returns the parent field like OHLC
			///
			/// </summary>
			/// <returns> SpecialTimeSeriesField
			/// </returns>
			get
			{
				return parentField;
			}


			/// <summary> sets the parent field like OHLC
			///
			/// </summary>
			set
			{
				parentField = value;
			}

		}

        public override bool IsSpecialChildField => true;

        public virtual EType ChildType => myType;

        /// <summary>
        /// Needs ParentField set first, otherwise it throws; for M_AVERAGE and M_NONE it returns
        /// null, since GetTypeName has no case for them.
        /// </summary>
        public override string ToString()
		{
			return GetTypeName(parentField.Name);
		}

		private string GetTypeName(string parentPart)
		{
			string result = null;
			switch (myType)
			{
				case EType.M_OPEN:
					result = parentPart + " Open";
					break;
				case EType.M_HIGH:
					result = parentPart + " High";
					break;
				case EType.M_LOW:
					result = parentPart + " Low";
					break;
				case EType.M_CLOSE:
					result = parentPart + " Close";
					break;
			}
			return result;
		}
	}
}
