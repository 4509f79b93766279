/*
 * Represents the root of one FactSet item, such as sales, and holds one derivative field for each
 * report type that the type mask enables. CreateDerivativeFields goes through
 * FactSetManager.FIELD_TYPES, checks each entry against the mask position of the same index, and
 * asks each new derivative to build its period fields. Whether future periods are created depends
 * on whether a future data set name was given. The origin takes its own ordinal from the shared
 * FactSetField counter before any of its derivatives do.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;


namespace com.dallezo.marketcenter.factset
{

	//~--- classes ----------------------------------------------------------------

	public class FactSetOriginField : StandardActiveField, FactSet_CompoundOrigin
	{
		/// <summary>
		/// Pairs a short code, which is used in field names such as "AR", with a long label, which
		/// is used for display, such as "Restated Annual".
		/// </summary>
		public sealed class DisplayNames
		{
			internal readonly string myShortName;
			internal readonly string myLongName;

			public DisplayNames(string shortName, string longName)
			{
				myShortName = shortName;
				myLongName = longName;
			}

			public string ShortName
			{
				get
				{
					return myShortName;
				}
			}

			public string LongName
			{
				get
				{
					return myLongName;
				}
			}
		}

		private readonly string _dataSet; // normally MQ_FS_KEYITEMS_RESTATED
		private readonly string _dataSetFuture; // normally underscore separated, may need adjusted
		private readonly string _request; // normally SALES

		private readonly List<object> _derivativeFields; // FactSetDerivativeField

		public FactSetOriginField(string name, string abbreviatedName, string displayName, Type clazz, string dataSet, string dataSetFuture, string request) : base(FactSetField.NextOrdinal, name, abbreviatedName, displayName, clazz)
		{
			_dataSet = dataSet;
			_dataSetFuture = dataSetFuture;
			_request = request;

			_derivativeFields = new List<object>();
		}

		//--------------------------------------------------------------------------
		//
		//  Public Methods
		//
		//--------------------------------------------------------------------------

		public virtual void CreateDerivativeFields(string typeMask)
		{
			// The mask index goes up for every type that is enumerated, whether or not it is
			// enabled, so position i always stays paired with the i-th entry.
			int i = 0;

			foreach (var kvp in FactSetManager.FIELD_TYPES)
			{
				if (!FactSetManager.IsType(typeMask, i++))
				{
					continue;
				}

				DisplayNames value = kvp.Value;
				string displayName = value.LongName;

				// The derivative is named after the upper-cased short code, for example
				// "FCT_DERIVATIVE_AR". It gets the long label as both its abbreviated and its
				// display name.
				FactSetDerivativeField derivativeField = new FactSetDerivativeField("FCT_DERIVATIVE_" + value.ShortName.ToUpper(), displayName, displayName, Type, this);

				// The three future periods are built only when a future data set exists. One case
				// is left out: the restated type of the origin named "FCT_ReportingPeriod" starts
				// at period 0. The name comparison is case-sensitive.
				derivativeField.CreateFields(value, kvp.Key, _isFuture() && (Name != "FCT_ReportingPeriod" || kvp.Key != "RESTATED") ? 3 : 0);

				_derivativeFields.Add(derivativeField);
			}
		}

		//--------------------------------------------------------------------------
		//
		//  Getter/Setter
		//
		//--------------------------------------------------------------------------

		public virtual string Request
		{
			get
			{
				return _request;
			}
		}

		public virtual string DataSet
		{
			get
			{
				return _dataSet;
			}
		}

		public virtual string DataSetFuture
		{
			get
			{
				return _dataSetFuture;
			}
		}

		public List<object> Derivatives
		{
			get
			{
				return _derivativeFields;
			}
		}

		//--------------------------------------------------------------------------
		//
		//  Private Methods
		//
		//--------------------------------------------------------------------------

		private bool _isFuture()
		{
			// _createOriginField passes an empty string when the future flag is off, which makes
			// this false.
			return !string.IsNullOrEmpty(_dataSetFuture);
		}
	}
}
