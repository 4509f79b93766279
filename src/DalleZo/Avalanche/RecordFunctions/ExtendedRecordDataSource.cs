/*
 * Wraps an expression, built from a function name and its parameters, as a record data source.
 * Record, format and time-zone queries are delegated to the data source parsed from that
 * expression. The record and the ergonomic name are created lazily, each caller gets its own
 * reference, and dispose releases them together with the inner data source.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using System.Diagnostics.CodeAnalysis;
using DalleZo.Avalanche.ExtendedFunctionsCommon;

namespace DalleZo.Avalanche.RecordFunctions
{
	[Serializable]
	public class ExtendedRecordDataSource : RefCountedImpl, RecordDataSource
	{
        private Kit myKit;
		private string myExpression;
		private string myDisplayName;
		private string[] myInputParameters;
		private string myToolTipText = "";

        private RecordDataSource myDataSource;
		private Record myRecord = null;
		private SimpleErgonomicName myErgonomicName;

        public ExtendedRecordDataSource(Kit kit, string name, string[] parameters)
		{
            myKit = kit;
            myDataSource = null;

            ExtendedExpressionGenerator expGenerator = new ExtendedExpressionGenerator(name, parameters, true);
            myExpression = expGenerator.Expression;

            // A null expression becomes "0", which the creator turns into a constant data source
            // instead of a parse failure.
            if (myExpression == null)
                myExpression = "0";

            myDisplayName = expGenerator.DisplayName;
            myInputParameters = expGenerator.InputParameters;

			// Create strips the leading "=", and fullCreate false asks the parser for a partial
			// create.
			myDataSource = RecordExpressionCreator.Create("=" + myExpression, myKit, false);
		}

		public Record GetRecord()
		{
            if (myDataSource == null)
                return null;

            if (myRecord == null)
                myRecord = myDataSource.GetRecord();
			
			// Each call adds a reference for the caller, while the cached record keeps the
			// reference taken at creation for dispose to release.
			myRecord.IncrementRefCount();
			return myRecord;
		}


		public LiveFormatDef GetFormatDef()
		{
			return myDataSource.GetFormatDef();
		}

		public ErgonomicName GetErgonomicName()
		{
			// The tooltip text also stays empty until this first builds the names.
			if(myErgonomicName == null)
				InitializeDataSource();
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			return myDataSource.GetTimeZoneOffset();
		}

		public string ToolTipText
		{
			get
			{
				return myToolTipText;
			}
		}

		protected override void dispose()
		{
			if(myErgonomicName!=null)
			{
				myErgonomicName.DecrementRefCount();
				myErgonomicName = null;
			}
            if (myRecord != null)
            {
                myRecord.DecrementRefCount();
                myRecord = null;
            }
            if (myDataSource != null)
            {
                myDataSource.DecrementRefCount();
                myDataSource = null;
            }
		}

		private void InitializeDataSource()
		{
			if(myErgonomicName == null)
				myErgonomicName = new SimpleErgonomicName("", "");

			// For display name X with parameters A and B, the short name becomes "X(A, B)" and the
			// long name is the expression wrapped in braces.
			myErgonomicName.SetNames(myDisplayName + "(" + String.Join(", ", myInputParameters) + ")", "{" + myExpression + "}");
			SetToolTipText();
		}

		private void OnResolverSymbolsChanged()
		{
			InitializeDataSource();
		}

		private void SetToolTipText()
		{
			myToolTipText = myExpression;
		}
	}
}
