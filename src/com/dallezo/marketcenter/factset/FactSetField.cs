/*
 * Describes one period of one report type of a FactSet item, such as the restated sales two
 * periods back, together with a matching date field. Ordinals come from one static counter that
 * starts at 110000. Each construction uses two ordinals, the first for the field and the second
 * for its date field. The display names are built on demand from the origin and the parent
 * derivative field, so both links have to be set before the names are read. Equality and hashing
 * use the ordinal alone.
 */
using System;
using com.dallezo.jmaf.tuple;


namespace com.dallezo.marketcenter.factset
{

	//~--- classes ----------------------------------------------------------------

	public class FactSetField : StandardAdditionalyProvidedActiveField, FactSet_CompoundField
	{
		private readonly string _dataSet; // i.e. MQ_FS_KEYITEMS_RESTATED
		private readonly string _request; // i.e. SALES

		private FactSetOriginField _originField;
		private FactSetDerivativeField _parentField;

		private readonly ActiveField _dateField;

		private readonly int _period;
		private readonly string _periodPrefix;

		/// <summary>
		/// Get the next ordinal value.
		/// </summary>
		/// <returns> The ordinal. </returns>
		public static int NextOrdinal
		{
			get
			{
				// Post-increment: the value is returned first and then the counter goes up. The
				// first call after a reset therefore returns 110000.
				return ourOrdinal++;
			}
		}

		/// <summary>
		/// Starting the ordinals from 110,000 as specified.
		/// </summary>
		public static void ResetOrdinals()
		{
			// After a reset, new fields are numbered from 110000 again and can share ordinals with
			// fields created before it. Equals would then treat those fields as equal.
			ourOrdinal = 110000;
		}

		//--------------------------------------------------------------------------
		//
		//  Constructors
		//
		//--------------------------------------------------------------------------

		public FactSetField(string name, string abbreviatedName, string displayName, Type type, string dataSet, string request, int period, string periodPrefix) : base(NextOrdinal, name, abbreviatedName, displayName, displayName, type)
		{
			_dataSet = dataSet;
			_request = request;

			_period = period;
			_periodPrefix = periodPrefix;

			// The body runs after the base constructor has taken its ordinal, so the date field
			// always gets the next number. For example, the field gets 110004 and its date field
			// gets 110005.
			_dateField = new StandardAdditionalyProvidedActiveField(NextOrdinal, name + "_date", name + "_date", displayName + " Date", typeof(DateTime));
		}

		//--------------------------------------------------------------------------
		//
		//  Getter/Setter
		//
		//--------------------------------------------------------------------------

		public virtual bool Future => _period > 0;

        public override string AbbreviatedName
        {
            get
            {
                // Reads _originField and _parentField without checking them, so this is only
                // usable after CreateFields, or the caller, has set OriginField and ParentField.
                return _originField.AbbreviatedName + " " + _parentField.AbbreviatedName + " " + _parseYearDisplay(_periodPrefix, _period);
            }
        }

        public override string DisplayName
		{
			get
			{
				return _originField.DisplayName + " " + _parentField.DisplayName + " " + _parseYearDisplay(_periodPrefix, _period);
			}
		}

        public virtual string PeriodDescription
		{
			get
			{
				if (_period == 0)
				{
					return "Current Period";
				}

				// Negative periods already carry their minus sign. For example -1 gives
				// "Current-1", 2 gives "Current+2", and 0 returns earlier as "Current Period".
				return "Current" + _getPeriod(_period);
			}
		}

        public virtual FactSetOriginField OriginField
		{
			get
			{
				return _originField;
			}
			set
			{
				_originField = value;
			}
		}

		public virtual string DataSet
		{
			get
			{
				return _dataSet;
			}
		}

		public virtual string Request
		{
			get
			{
				return _request;
			}
		}

		public FactSetDerivativeField Parent
		{
			get
			{
				return _parentField;
			}
		}

		public virtual ActiveField DateField
		{
			get
			{
				return _dateField;
			}
		}

		internal virtual FactSetDerivativeField ParentField
		{
			set
			{
				_parentField = value;
			}
		}

		//--------------------------------------------------------------------------
		//
		//  Overriden Methods
		//
		//--------------------------------------------------------------------------

		public override int GetHashCode()
		{
			return Ordinal;
		}

		public override bool Equals(object obj)
		{
			// A null or a non-FactSetField is compared as -1, which never matches an ordinal taken
			// from the counter that starts at 110000.
			return Ordinal == ((obj as FactSetField)?.Ordinal ?? -1);
		}

		//--------------------------------------------------------------------------
		//
		//  Private Methods
		//
		//--------------------------------------------------------------------------

		private string _getPeriod(int period)
		{
			return (period > 0 ? "+" : "") + period;
		}

		private string _parseYearDisplay(string periodPrefix, int year)
		{
			// Period code for display. With prefix "C", -2 gives "C-2", 0 gives "C" alone, and 3
			// gives "C+3".
			string yearString = periodPrefix;

			if (year < 0)
			{
				yearString += "-" + Math.Abs(year);
			}
			else if (year > 0)
			{
				yearString += "+" + year;
			}

			return yearString;
		}

		//--------------------------------------------------------------------------
		//
		//  Variables
		//
		//--------------------------------------------------------------------------

		private static int ourOrdinal = 110000;
	}
}
