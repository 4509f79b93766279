/*
 * Evaluates a text expression whose symbols name instrument fields, tracks the instruments it
 * mentions in an InstrumentSet, and caches the result. Setting Expression refills the set with the
 * upper-cased instrument name of each symbol. The ExpressionEvaluator then calls back into
 * Evaluate for each symbol to read its value from the set. Content changes clear the cache and are
 * passed on as ContentChangedEvent, status is read straight from the set, and Dispose unhooks and
 * disposes the set.
 */
using System;
using DalleZo.Utility;
using DalleZo.Avalanche.InstrumentSuite;


namespace DalleZo.Avalanche.Utility
{
	public class InstrumentExpressionEvaluator : ISymbolMatcher, ISymbolEvaluator, IDisposable, StatusSource
	{
		/// <summary>
		/// This object is passed as both matcher and evaluator, so symbol parsing and value lookup
		/// come back to the explicit interface members below.
		/// </summary>
		public InstrumentExpressionEvaluator(InstrumentSource instrumentSource, string defaultFieldName)
		{
			myInstrumentSource = instrumentSource;
			myExpressionEvaluator = new ExpressionEvaluator(this, this);
			mySymbolNameParser = new SymbolNameParser();
			mySymbolNameParser.DefaultFieldName = defaultFieldName;

			myInstrumentSet = new InstrumentSet(myInstrumentSource);
			myInstrumentSet.ContentChangedEvent += new EventHandler(OnContentChanged);
			myInstrumentSet.StatusChangedEvent += new StatusChanged(OnStatusChanged);
		}

		public void Dispose()
		{
			myInstrumentSet.ContentChangedEvent -= new EventHandler(OnContentChanged);
			myInstrumentSet.StatusChangedEvent -= new StatusChanged(OnStatusChanged);

			myInstrumentSet.Dispose();

			myInstrumentSet = null;
			mySymbolNameParser = null;
			myExpressionEvaluator = null;
			myInstrumentSource = null;
		}

		int ISymbolMatcher.MaxSymbolLenght
		{
			get
			{
				return 128;
			}
		}

		string ISymbolMatcher.FindLongestMatch(string fromStr)
		{
			SymbolNameParser symbolNameParser = new SymbolNameParser(fromStr);
			return symbolNameParser.GetSymbolAndFieldName();
		}

		/// <summary>
		/// Returns null if the symbol cannot be split into symbol and field, or if the set has no
		/// value for it; a Price is converted to double, and other values pass through unchanged.
		/// </summary>
		object ISymbolEvaluator.Evaluate(string symbol)
		{
			mySymbolNameParser.StringToParse = symbol;
			string symbolName;
			string fieldName;
			if(!mySymbolNameParser.ExtractSymbolAndFieldName(out symbolName, out fieldName)) return null;

			object val = myInstrumentSet.GetValue(symbolName, fieldName);
			if(val == null) return null;
			if(val.GetType() == typeof(Price)) return (double)(Price)val;

			return val;
		}

		public string Expression
		{
			get
			{
				return myExpressionEvaluator.Expression;
			}
			set
			{
				// An identical expression keeps the set and the cached value; any other expression
				// rebuilds the set before listeners are told.
				if(myExpressionEvaluator.Expression == value) return;

				myExpressionEvaluator.Expression = value;
				myInstrumentSet.Clear();
				System.Collections.Specialized.StringCollection symbols = myExpressionEvaluator.GetSymbols();
				foreach(string symbol in symbols)
				{
					myInstrumentSet.Add(extractInstrumentName(symbol));
				}

				OnContentChanged();
			}
		}

		public object Value
		{
			get
			{
				if(!mySavedValueUpToDate)
				{
					mySavedValue = myExpressionEvaluator.Evaluate();
					mySavedValueUpToDate = true;
				}

				return mySavedValue;
			}
		}

		public string FormattedPriceValue
		{
			get
			{
				object val = this.Value;
				// Null means evaluation failed, so the error text is shown instead. NaN gives an
				// empty string, and so does a value that is not a boxed double, because the cast
				// fails.
				if(val == null) return this.LastError;

				double doubleVal;
				try
				{
					doubleVal = (double)val;
					if(double.IsNaN(doubleVal)) return "";

					Price price = new Price(doubleVal);
					return myInstrumentSet.FormatCombinedPrice(price);
				}
				catch {}


				return "";
			}
		}

		public string LastError
		{
			get
			{
				return myExpressionEvaluator.LastError;
			}
		}

		public event StatusChanged StatusChangedEvent;

		public StatusCode StatusCode
		{
			get
			{
				return myInstrumentSet.StatusCode;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return myInstrumentSet.StatusDescription;
			}
		}

		protected void OnStatusChanged(StatusSource s)
		{
			if(StatusChangedEvent != null) StatusChangedEvent(this);
		}

		public event EventHandler ContentChangedEvent;

		protected void OnContentChanged(object source, EventArgs e)
		{
			OnContentChanged();
		}

		protected void OnContentChanged()
		{
			// Only a valid cache fires the event, so several changes between two reads of Value
			// notify listeners once.
			if(mySavedValueUpToDate)
			{
				mySavedValueUpToDate = false;
				if(ContentChangedEvent != null) ContentChangedEvent(this, null);
			}
		}

		public InstrumentSet InstrumentSet
		{
			get
			{
				return myInstrumentSet;
			}
		}

		private string extractInstrumentName(string symbolName)
		{
			SymbolNameParser symbolNameParser = new SymbolNameParser(symbolName);
			return symbolNameParser.GetSymbolName().ToUpper();
		}
		private InstrumentSource myInstrumentSource;
		private ExpressionEvaluator myExpressionEvaluator;
		private SymbolNameParser mySymbolNameParser;
		private InstrumentSet myInstrumentSet;

		private object mySavedValue;
		private bool mySavedValueUpToDate;

	}
}
