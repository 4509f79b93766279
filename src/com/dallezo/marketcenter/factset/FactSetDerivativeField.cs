/*
 * Builds, for one report type of an origin field, the chain of period fields that run from the
 * future periods down to three periods back. CreateFields creates one FactSetField per period,
 * links each one back to this field and to the origin, and sorts it into a past list or a future
 * list. The combined list holds the past fields first and the future fields after them. Every
 * field takes its ordinal from the counter shared with FactSetField, so ordinals depend on the
 * order in which fields are created.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;


namespace com.dallezo.marketcenter.factset
{

	//~--- classes ----------------------------------------------------------------

	public class FactSetDerivativeField : StandardActiveField
	{
		private readonly FactSetOriginField _originField;

		/// <summary>
		/// The getters hand out these lists themselves and not copies, so changes made by a caller
		/// show up here too.
		/// </summary>
		private readonly List<object> _derivativeFields; // FactSetField
		private readonly List<object> _derivativePastFields; // FactSetField
		private readonly List<object> _derivativeFutureFields; // FactSetField

		public FactSetDerivativeField(string name, string abbreviatedName, string longName, Type type, FactSetOriginField originField) : base(FactSetField.NextOrdinal, name, abbreviatedName, longName, type)
		{
			_originField = originField;
			_derivativeFields = new List<object>();
			_derivativePastFields = new List<object>();
			_derivativeFutureFields = new List<object>();
		}

		//--------------------------------------------------------------------------
		//
		//  Public Methods
		//
		//--------------------------------------------------------------------------

		public virtual void CreateFields(FactSetOriginField.DisplayNames displayNames, string type, int startPeriod)
		{
			// Counts down from startPeriod to -3. With startPeriod 3 the values are 3, 2, 1, 0,
			// -1, -2, -3. With startPeriod 0 only the current period and the three past periods
			// are made.
			for (int i = startPeriod; i > -4; i--)
			{
				string shortName = displayNames.ShortName;
				string dataSetRequest = _originField.Request;
				// Periods above zero read from the future data set. The report type key is then
				// appended, so "MQ_FS_KEYITEMS_" followed by "RESTATED" gives
				// "MQ_FS_KEYITEMS_RESTATED".
				string dataSet = i > 0 ? _originField.DataSetFuture : _originField.DataSet;

				// The field name joins the short code, the request and the period code. For
				// example "AR", "SALES" and period 1 give "FCT_AR_SALES_F1".
				FactSetField field = new FactSetField(FactSetManager.ParseName(shortName, dataSetRequest, FactSetManager.ParseYearName(i)), _parseDisplay(_originField.AbbreviatedName, shortName, "C" + i), _parseDisplay(_originField.DisplayName, displayNames.LongName, "C" + i), Type, dataSet + type, dataSetRequest, i, "C");

				field.ParentField = this;
				field.OriginField = _originField;

				if (i > 0)
				{
					// Inserting at the front turns the countdown 3, 2, 1 into the ascending order
					// 1, 2, 3.
					_derivativeFutureFields.Insert(0, field);
				}
				else
				{
					_derivativePastFields.Add(field);
				}
			}

			// The lists are appended, not replaced, so with startPeriod 3 Derivatives ends up in
			// the period order 0, -1, -2, -3, 1, 2, 3.
			_derivativeFields.AddRange(_derivativePastFields);
			_derivativeFields.AddRange(_derivativeFutureFields);
		}

		//--------------------------------------------------------------------------
		//
		//  Private Methods
		//
		//--------------------------------------------------------------------------

		private string _parseDisplay(string name, string fieldType, string year)
		{
			return name + " " + fieldType + " " + year;
		}

		//--------------------------------------------------------------------------
		//
		//  Getter/Setter
		//
		//--------------------------------------------------------------------------

		public List<object> Derivatives
		{
			get
			{
				return _derivativeFields;
			}
		}

		public List<object> PastDerivatives
		{
			get
			{
				return _derivativePastFields;
			}
		}

		public List<object> FutureDerivatives
		{
			get
			{
				return _derivativeFutureFields;
			}
		}

		public string Description2 => DisplayName;

		//--------------------------------------------------------------------------
		//
		//  Overriden Methods
		//
		//--------------------------------------------------------------------------

		public override string ToString()
		{
			return _originField.DisplayName + " " + DisplayName;
		}
	}
}
