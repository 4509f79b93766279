/*
 * Keeps a collection of instruments keyed by normalized symbol name, creates them through an
 * InstrumentSource, relays their content-change events and folds their statuses into one
 * CompositeStatus. Each insertion path normalizes the symbol, hooks OnContentChanged, registers
 * the instrument with myStatus and then stores it. Remove undoes those steps and disposes the
 * instrument. The Frozen and AnalyticsName setters push a new value to every held instrument.
 * Serialize writes the analytics name, a count and each instrument in a fixed order, and the
 * stream constructor reads them back in that same order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using CommonUtility;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility.Serialization;

namespace DalleZo.Avalanche.InstrumentSuite
{
	public class InstrumentSet : DictionaryBase, IDisposable, StatusSource
	{
		private InstrumentSource mySource;
		/// <summary>
		/// Set to true only by the Kit constructor, which builds its own source; Dispose disposes
		/// mySource only when this flag is set.
		/// </summary>
		private bool myOwnsSource;
		private string myAnalyticsName;
		/// <summary>
		/// Aggregates the statuses of the held instruments; its change event is relayed through
		/// OnStatusChanged as this set's StatusChangedEvent.
		/// </summary>
		private volatile CompositeStatus myStatus;
		private volatile bool myFrozen;

		public object Tag;

		/// <summary>
		/// The chained constructor runs first, so the ownership flag is set after the source and
		/// status are ready.
		/// </summary>
		public InstrumentSet(Kit kit) : this(new InstrumentSource(kit))
			{ myOwnsSource = true; }
		public InstrumentSet(InstrumentSource source)
		{
			mySource = source;
			myAnalyticsName = DalleZo.Avalanche.PlugIn.RecordAnalyticsManager.Instance.DefaultTemplateName;
			myStatus = new CompositeStatus();
			myStatus.StatusChangedEvent += new StatusChanged(OnStatusChanged);
		}
		public InstrumentSet(InstrumentSource source, string analyticsName)
		{
			mySource = source;
			myAnalyticsName = analyticsName;
			myStatus = new CompositeStatus();
			myStatus.StatusChangedEvent += new StatusChanged(OnStatusChanged);
		}
		/// <summary>
		/// The copy shares the same source without owning it, so disposing the copy leaves the
		/// source alive. Instruments are not shared: the stored keys go through AddRange(string[]),
		/// which creates fresh instruments from the source.
		/// </summary>
		public InstrumentSet(InstrumentSet other)
		{
			mySource = other.mySource;
			myAnalyticsName = other.myAnalyticsName;
			myStatus = new CompositeStatus();
			myStatus.StatusChangedEvent += new StatusChanged(OnStatusChanged);
			AddRange(other.GetAllSymbols());
			// Note that this does not copy the tag or the contents changed event delegate!!
		}
		public InstrumentSet(InstrumentSource source, IFormatter formatter, Stream stream)
		{
			// Expects a NamedValues holding "DefaultAnalyticsName" and "Instruments", which is the
			// shape Serialize produces.
			NamedValues serializedData = (NamedValues)formatter.Deserialize(stream);
			mySource = source;
			myAnalyticsName = (string)serializedData["DefaultAnalyticsName"];
			myStatus = new CompositeStatus();
			myStatus.StatusChangedEvent += new StatusChanged(OnStatusChanged);
			HierarchicalXmlFormatter aFormatter = (HierarchicalXmlFormatter)serializedData["Instruments"];
			aFormatter.BeginRead();
			// The count is read before the instruments, matching Serialize, which writes Count
			// first so the reader knows how many instruments follow.
			int instrumentCount = (int)aFormatter.Deserialize();
			for (int i = 0; i < instrumentCount; i++)
			{
				Instrument aInstrument = new Instrument(source, aFormatter, aFormatter.ReadStream);
				AddInstrument(aInstrument);
			}
			aFormatter.EndRead();
		}
		public void Serialize(IFormatter formatter, Stream stream)
		{
			NamedValues serializedData = new NamedValues("InstrumentSet");
			serializedData.Add("DefaultAnalyticsName", myAnalyticsName);
			HierarchicalXmlFormatter aFormatter = new HierarchicalXmlFormatter();
			aFormatter.BeginWrite();
			aFormatter.Serialize(Count, "Count");
			foreach (Instrument aInstrument in this.Dictionary.Values)
				aInstrument.Serialize(aFormatter, aFormatter.WriteStream);
			aFormatter.EndWrite();
			// The nested formatter is stored as a value, and the outer formatter then serializes
			// the whole NamedValues in one call.
			serializedData.Add("Instruments", aFormatter);
			formatter.Serialize(stream, serializedData);
		}

		public InstrumentSet Clone()
		{
			return new InstrumentSet(this);
		}
		public InstrumentSet Clone(bool frozen)
		{
			InstrumentSet rValue = new InstrumentSet(this);
			// Frozen is set after the copy so the setter reaches every copied instrument; when
			// frozen is false the setter returns early because a new set starts unfrozen.
			rValue.Frozen = frozen;
			return rValue;
		}

		#region States
		public bool Frozen
		{
			get { return myFrozen; }
			set
			{
				// Returns early on an unchanged value, which avoids walking all instruments.
				if (value == myFrozen) return;
				myFrozen = value;

				foreach (Object obj in this.Dictionary.Values)
				{
					Instrument aInstrument = obj as Instrument;
					aInstrument.Frozen = value;
				}
			}
		}
		#endregion

		public void Dispose()
		{
			// Clearing first unhooks and disposes every instrument before the source they were
			// created from is disposed.
			Clear();
			if (myOwnsSource)
			{
				mySource.Dispose();
				mySource = null;
			}
		}
		public bool Contains(string symbolName)
		{
			string sym = SymbolNameEncoder.Normalize(symbolName);
			return Dictionary.Contains(sym);
		}

		/// <summary>
		/// Returns the existing instrument when the normalized key is present. Otherwise the source
		/// receives the caller's original name, and a null result stores nothing and returns null.
		/// </summary>
		public Instrument Add(string symbolName)
		{
			string sym = SymbolNameEncoder.Normalize(symbolName);
			// The Hashtable behind DictionaryBase returns null for a missing key, so this lookup
			// does not throw.
			Instrument instrument = Dictionary[sym] as Instrument;
			if (instrument != null)
				return instrument;
			
			instrument = mySource.CreateInstrument(symbolName, myAnalyticsName);
			if (instrument == null)
				return null;
			else
			{
				instrument.Frozen = myFrozen;
				instrument.ContentChangedEvent += new EventHandler(OnContentChanged);
				myStatus.Add(instrument);
				Dictionary.Add(sym, instrument);
				return instrument;
			}
		}

		public bool AddInstrument(Instrument instrument)
		{
			Param.NotNull(instrument);
			if (instrument == null) return false;

			string sym = SymbolNameEncoder.Normalize(instrument.Symbol);
			if (Dictionary.Contains(sym))
				return false;

			instrument.ContentChangedEvent += new EventHandler(OnContentChanged);
			myStatus.Add(instrument);
			Dictionary.Add(sym, instrument);
			return true;
		}

		/// <summary>
		/// Counts each name that ends up with an instrument, including names already in the set.
		/// </summary>
		public int AddRange(StringCollection symbolNames)
		{
			int count = 0;
			foreach(string aSymbol in symbolNames)
			{
				Instrument instrument = Add(aSymbol);
				if (instrument != null)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Fetches record and symbol-info objects for each name from the base kit, then releases
		/// each by decrementing its reference count, and traces how long each phase took. The set's
		/// own contents are not touched.
		/// </summary>
		public void SubscriptionPerformanceTest(String[] symbolNames)
		{
			int count = symbolNames.Length;
			Record[] records = new Record[count];
			LiveFormatDef[] formatDefs = new LiveFormatDef[count];
			ErgonomicName[] ergoNames = new ErgonomicName[count];
			TimeZoneOffset[] tzOffsets = new TimeZoneOffset[count];

			RecordFacet recordFacet = (object)PlugIn.RecordAnalyticsManager.Instance.BaseKit as RecordFacet;
			SymbolInfoFacet symFacet = (object)PlugIn.RecordAnalyticsManager.Instance.BaseKit as SymbolInfoFacet;

			DateTime start0 = DateTime.Now;
			for (int i = 0; i < symbolNames.Length; i++)
			{
				SymbolName sym = new SymbolName(symbolNames[i]);
				records[i] = recordFacet.GetRecordFor(sym);
				formatDefs[i] = symFacet.GetFormatDefFor(sym);
				ergoNames[i] = symFacet.GetErgonomicNameFor(sym);
				tzOffsets[i] = symFacet.GetTimeZoneOffsetFor(sym);
			}
			DateTime end0 = DateTime.Now;

			for (int i = 0; i < symbolNames.Length; i++)
			{
				records[i].DecrementRefCount();
				formatDefs[i].DecrementRefCount();
				ergoNames[i].DecrementRefCount();
				tzOffsets[i].DecrementRefCount();
			}
			DateTime end1 = DateTime.Now;

			Trace.WriteLine("Record & SymbolInfo creation for " + count + " symbols took " + (end0 - start0).Seconds + " seconds");
			Trace.WriteLine("Record & SymbolInfo disposing for " + count + " symbols took " + (end1 - end0).Seconds + " seconds");
		}

		/// <summary>
		/// Creates all instruments in one batch call. Any non-null instrument that AddInstrument
		/// rejects because its key already exists is disposed. The return value is the length of
		/// the created array, so for 3 names where one is already present the result is 3.
		/// </summary>
		public int AddRange(string[] symbolNames)
		{
			Instrument[] instruments = mySource.CreateInstruments(symbolNames, myAnalyticsName);

			foreach (Instrument instrument in instruments)
				if (!AddInstrument(instrument) && instrument != null)
					instrument.Dispose();

			return instruments.Length;
		}

		/// <summary>
		/// The instrument is dropped from the dictionary, unhooked and removed from the composite
		/// status before it is disposed.
		/// </summary>
		public bool Remove(string symbolName)
		{
			string sym = SymbolNameEncoder.Normalize(symbolName);
			if (!Dictionary.Contains(sym))
				return false;

			Instrument aInstrument = (Instrument)Dictionary[sym];
			Dictionary.Remove(sym);
			aInstrument.ContentChangedEvent -= new EventHandler(OnContentChanged);
			myStatus.Remove(aInstrument);
			aInstrument.Dispose();
			return true;
		}

		public void Clear()
		{
			// Takes a snapshot of the keys first, because Remove changes the Dictionary and
			// enumerating it while removing would throw.
			string[] symbols = GetAllSymbols();
			foreach (string s in symbols)
				this.Remove(s);
		}

		/// <summary>
		/// Returns normalized keys in the Hashtable's enumeration order.
		/// </summary>
		public string[] GetAllSymbols()
		{
			string[] rValue = new string[this.Dictionary.Keys.Count];
			int i = 0;
			foreach (DictionaryEntry entry in this.Dictionary)
				rValue[i++] = (string)entry.Key;
			return rValue;
		}
		public Instrument[] GetAllInstruments()
		{
			Instrument[] rValue = new Instrument[this.Dictionary.Keys.Count];
			int i = 0;
			foreach (DictionaryEntry entry in this.Dictionary)
				rValue[i++] = (Instrument)entry.Value;
			return rValue;
		}

		/// <summary>
		/// Returns null for an unknown symbol instead of throwing.
		/// </summary>
		public Instrument this[string symbolName]
		{
			get
			{
				string sym = SymbolNameEncoder.Normalize(symbolName);
				if (!Dictionary.Contains(sym)) return null;
				return (Instrument) Dictionary[sym];
			}
		}

		public object GetValue(string symbolName, string fieldName)
		{
			Instrument instrument = this[symbolName];
			if (instrument != null)
				return instrument.ReadFieldValue(fieldName);
			else
				return null;
		}

		public object[] GetAllValues(RecordField recordField)
		{
			string[] symbols = GetAllSymbols();
			object[] rValue = new object[symbols.Length];
			for (int i = 0; i < symbols.Length; i++)
				rValue[i] = this[symbols[i]].ReadFieldValue(recordField);
			return rValue;
		}
		public object[] GetAllValues(string fieldName)
		{
			string[] symbols = GetAllSymbols();
			object[] rValue = new object[symbols.Length];
			for (int i = 0; i < symbols.Length; i++)
				rValue[i] = this[symbols[i]].ReadFieldValue(fieldName);
			return rValue;
		}
		
		public string GetFormattedValue(string symbolName, string fieldName)
		{
			Instrument instrument = this[symbolName];
			if (instrument != null)
				return instrument.ReadFormattedFieldValue(fieldName);
			else
				return null;
		}

		/// <summary>
		/// Picks the first decimal definition found during enumeration; if none is decimal, it uses
		/// the first instrument's definition. An empty set keeps the created default. The flag
		/// first means that a fallback has already been taken.
		/// </summary>
		public FormatDefinition GetCombinedFormatDefinition()
		{
			FormatDefinition rValue = FormatDefinition.Create(5, 1, 1);
			bool first = false;
			foreach (Object  obj in this.Dictionary.Values)
			{
				Instrument instrument = obj as Instrument;
				FormatDefinition fd = instrument.FormatDefinition;
				if (fd.IsDecimal)
				{
					rValue = fd;
					break;
				}
				if (!first)
				{
					rValue = fd;
					first = true;
				}
			}

			return (rValue);
		}

		public string FormatCombinedPrice(Price p)
		{
			// An empty set formats the price as a plain double instead of using the default
			// definition.
			if (this.Dictionary.Count == 0)
				return ((Double) p).ToString();
			return GetCombinedFormatDefinition().Format(p);

		}

		#region StatusSource implementation
		public StatusCode StatusCode
		{
			get { return myStatus.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myStatus.StatusDescription; }
		}

		public event StatusChanged StatusChangedEvent;

		public string AnalyticsName
		{
			get { return (myAnalyticsName); }
			set 
			{
				// Stores the new name, which Add and AddRange pass to the source for later
				// instruments, and pushes it to every instrument already held.
				if (value == myAnalyticsName)
					return;
				myAnalyticsName = value;
				foreach (Object obj in Dictionary.Values)
				{
					Instrument instrument = obj as Instrument;
					instrument.AnalyticsName = value;
				}
			}
		}

		protected void OnStatusChanged(StatusSource s)
		{
			// Raises the event with the set as sender rather than the inner status s.
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}

		public event EventHandler ContentChangedEvent;
		#endregion

		protected void OnContentChanged(object source, EventArgs e)
		{
			// Passes the original instrument through as sender, so handlers can see which
			// instrument changed.
			if (ContentChangedEvent != null)
				ContentChangedEvent(source, e);
		}

		/// <summary>
		/// Counts all three status codes in one pass and ignores other codes. Each of the
		/// properties below runs a full pass, so reading all three properties costs three passes
		/// where one call to this method would do.
		/// </summary>
		public void CountStatuses(out int okCount, out int downloadingCount, out int errorCount)
		{
			okCount = downloadingCount = errorCount = 0;
			foreach (Object obj in Dictionary.Values)
			{
				Instrument instrument = obj as Instrument;
				if (instrument != null)
				{
					switch (instrument.StatusCode)
					{
						case StatusCode.Ok: okCount++; break;
						case StatusCode.Downloading: downloadingCount++; break;
						case StatusCode.Error: errorCount++; break;
					}
				}
			}
		}
		public int OkStatusCount
		{
			get { int ok, down, error; CountStatuses(out ok, out down, out error); return ok; }
		}
		public int DownloadingStatusCount
		{
			get { int ok, down, error; CountStatuses(out ok, out down, out error); return down; }
		}
		public int ErrorStatusCount
		{
			get { int ok, down, error; CountStatuses(out ok, out down, out error); return error; }
		}

		/// <summary>
		/// Collects distinct instrument types in the order they are first met during enumeration;
		/// ArrayList.Contains compares with Equals.
		/// </summary>
		public InstrumentType[] GetInstrumentTypes()
		{
			ArrayList aList = new ArrayList();
			foreach (Object obj in Dictionary.Values)
			{
				Instrument instrument = obj as Instrument;
				if (instrument != null)
				{
					InstrumentType type = instrument.InstrumentType;
					if (!aList.Contains(type))
						aList.Add(type);
				}
			}
			return (InstrumentType[])aList.ToArray(typeof(InstrumentType));
		}
	}
}
