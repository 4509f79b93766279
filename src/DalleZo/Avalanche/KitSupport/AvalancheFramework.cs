/*
 * Wraps a Kit in a dynamic proxy that also answers an UnderlyingKit property with the wrapped
 * object, and declares two exception types; the second namespace builds per-symbol instruments on
 * top of a Kit. FieldDictionary keys RecordFields by upper-cased name, InstrumentUtility picks
 * display suffixes for a few standard fields, and InstrumentSource turns a Kit into its record and
 * symbol-info facets. Instrument wraps one symbol's record plus format, name and time-zone
 * objects. It either follows them live through event subscriptions or, when frozen, answers from a
 * cache captured at freeze time. An InstrumentSource needs a Kit before any Instrument is built
 * from it, because Init reads its facets.
 */
namespace DalleZo.Avalanche.KitSupport
{
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Runtime.Serialization;
  using System.IO;
  using DalleZo.Utility;
  using DalleZo.Avalanche.RecordSuite;
  using DalleZo.Utility.Serialization;
  using DalleZo.Avalanche.Utility;

  public class SerializableKit
  {
    /// <summary>
    /// Runs before the first use of SerializableKit, so the UnderlyingKit getter is registered
    /// before any proxy is built by Create.
    /// </summary>
    static SerializableKit()
    {
      SerializableKitProxyMethodRegistry.AddMethod(typeof (SerializableKitInterface).GetProperty("UnderlyingKit").GetGetMethod(), new HijackedMethodImplementation(GetUnderlyingKit));
    }

    public static Kit Create(Kit underlyingKit)
    {
      // The hijacker pairs the real kit with the registry's method map; its Target is what the
      // proxy forwards calls to.
      ObjectHijacker hijacker = new ObjectHijacker(underlyingKit, SerializableKitProxyMethodRegistry.GetMap()); 
      // The proxy's interface list is the kit's own interfaces with SerializableKitInterface put
      // first; a kit with 3 interfaces gives a 4-slot array, originals copied to slots 1 to 3.
      Type [] types1 = underlyingKit.GetType().GetInterfaces();
      Type [] types2 = new Type[types1.Length + 1];
		
      Array.Copy(types1, 0, types2, 1, types1.Length);

      types2[0] = typeof (SerializableKitInterface);

      Object obj = DynamicProxy.Create(hijacker.Target, types2);

      return (Kit)obj;
    }

    /// <summary>
    /// Matches the HijackedMethodImplementation shape registered above; it ignores the proxy and
    /// the parameters and hands back the wrapped kit.
    /// </summary>
    private static Object GetUnderlyingKit(Object realObject, Object proxy, Object[] parameters)
    {
      return realObject; 
    }
  }

  /// <summary>
  /// Plain ApplicationException subtype with only the default and message constructors.
  /// </summary>
  public class ServerProblemException : System.ApplicationException
  {
    public ServerProblemException()
    {
    }

    public ServerProblemException(string s) : base(s)
    {
    }
  }

  /// <summary>
  /// Plain ApplicationException subtype with only the default and message constructors.
  /// </summary>
  public class ServerErrorMessage : System.ApplicationException
  {
    public ServerErrorMessage()
    {
    }

    public ServerErrorMessage(string s) : base(s)
    {
    }
  }
}

namespace DalleZo.Avalanche.InstrumentSuite
{
  using System.Collections;
  using DalleZo.Avalanche.KitSupport;
  using DalleZo.Avalanche.Utility;
  using DalleZo.Avalanche.ProxyKitSupport;
  using DalleZo.Avalanche.PlugIn;
  using DalleZo.Utility;
  using System;
  using System.Runtime.Serialization;
  using System.IO;
  using DalleZo.Utility.Serialization;
  using StatusChangedEventHandler=DalleZo.Avalanche.StatusChanged;
using DalleZo.Avalanche.RecordSuite;

  /// <summary>
  /// Keys are upper-cased field names and values are RecordFields, so every lookup is
  /// case-insensitive and at most one field is kept per name.
  /// </summary>
  public class FieldDictionary : DictionaryBase
  {
    public bool Contains(string fldName)
    {
      // Upper-casing makes "last" and "LAST" the same key; a null name throws before the lookup.
      fldName = fldName.ToUpper();

      return this.Dictionary.Contains(fldName);
    }

    public bool Contains(RecordField recordField)
    {
      return Contains(recordField.Name);
    }
	
    /// <summary>
    /// An empty array gives false, since no name is ever tested.
    /// </summary>
    public bool ContainsAny(string[] fldNames)
    {
      foreach (string fldName in fldNames)
      {
        if (Contains(fldName))
        {
          return true;
        }
      }
      
      return false;
    }

    public bool ContainsAny(RecordField[] recordFields)
    {
      foreach (RecordField recordField in recordFields)
      {
        if (Contains(recordField))
        {
          return true;
        }
      }
      
      return false;
    }

    /// <summary>
    /// An empty array gives true, since no name can fail the test.
    /// </summary>
    public bool ContainsAll(string[] fldNames)
    {
      foreach (string fldName in fldNames)
      {
        if (!Contains(fldName))
        {
          return false;
        }
      }
      
      return true;
    }
	
    public bool ContainsAll(RecordField[] recordFields)
    {
      foreach (RecordField recordField in recordFields)
      {
        if (!Contains(recordField))
        {
          return false;
        }
      }
      
      return true;
    }

    /// <summary>
    /// The first field added under a name wins; a later field with the same name, in any case, is
    /// silently ignored rather than throwing.
    /// </summary>
    public void Add(RecordField recordField)
    {
      string fldName = recordField.Name.ToUpper();

      if (!Contains(fldName))
      {
        this.Dictionary.Add(fldName, recordField);
      }
    }

    public void AddRange(RecordField[] recordFields)
    {
      foreach (RecordField recordField in recordFields)
      {
        Add(recordField);
      }
    }

    /// <summary>
    /// Removal is by name, so it drops whichever field holds that name even if it is a different
    /// object; an absent name is a no-op.
    /// </summary>
    public void Remove(RecordField recordField)
    {
      string fldName = recordField.Name.ToUpper();

      if (Contains(fldName))
      {
        this.Dictionary.Remove(fldName);
      }
    }

    public void RemoveRange(RecordField[] recordFields)
    {
      foreach (RecordField recordField in recordFields)
      {
        Remove(recordField);
      }
    }

    /// <summary>
    /// Read-only lookup that returns null for an unknown name instead of throwing.
    /// </summary>
    public RecordField this [string fldName]
    {
      get 
      {
        fldName = fldName.ToUpper();

        if (Contains(fldName))
        {
          return (RecordField)Dictionary[fldName];
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// DictionaryBase keeps its entries in a Hashtable, so the array follows hash order, not the
    /// order fields were added.
    /// </summary>
    public RecordField[] GetFields()
    {
      RecordField[] recordFields = new RecordField[Dictionary.Values.Count];

      Dictionary.Values.CopyTo(recordFields, 0);

      return recordFields;
    }

    public string[] GetFieldNames()
    {
      string[] fldNames = new string[Dictionary.Keys.Count];

      Dictionary.Keys.CopyTo(fldNames, 0);

      return fldNames;
    }

    /// <summary>
    /// If either side is null, the other array is returned as it is. Otherwise the union is by
    /// upper-cased name, with set1 winning on clashes: {LAST, BID} with {bid, ASK} gives three
    /// fields, BID taken from set1, in hash order.
    /// </summary>
    public static RecordField[] Combine(RecordField[] set1, RecordField[] set2)
    {
      if (set1 == null)
      {
        return set2;
      }

      if (set2 == null)
      {
        return set1;
      }

      FieldDictionary union = new FieldDictionary();
      
      if (set1 != null)
      {
        union.AddRange(set1);
      }

      if (set2 != null)
      {
        union.AddRange(set2);
      }

      return union.GetFields();
    }
  }

  /// <summary>
  /// Suffixes mark record states next to a field's value; the max suffix is the longest one that
  /// field can ever carry, independent of any record.
  /// </summary>
  public class InstrumentUtility
  {
    /// <summary>
    /// Returns true and fills both outputs only for LAST, VOLUME and OPEN_INT, compared with ==.
    /// Any other field returns false with both outputs null. curSufix is null whenever rec is null.
    /// </summary>
    public static bool GetSufixInfo(RecordField fld, Record rec, out string maxSufix, out string curSufix)
    {
      if (fld == StandardRecordFields.LAST)
      {
        GetLASTSufixInfo(rec, out maxSufix, out curSufix);
        return true;
      }
      else if (fld == StandardRecordFields.VOLUME)
      {
        GetVOLUMESufixInfo(rec, out maxSufix, out curSufix);
        return true;
      }
      else if (fld == StandardRecordFields.OPEN_INT)
      {
        GetOPEN_INTSufixInfo(rec, out maxSufix, out curSufix);
        return true;
      }

      maxSufix = curSufix = null;

      return false;
    }

    /// <summary>
    /// Passes a null record, so only the max suffix is worked out; fields without suffix rules give
    /// null.
    /// </summary>
    public static string GetMaxSufixFor(RecordField fld)
    {
      string maxSufix;
      string curSufix;

      GetSufixInfo(fld, null, out maxSufix, out curSufix);

      return maxSufix;
    }

    private static void GetLASTSufixInfo(Record rec, out string maxSufix, out string curSufix)
    {
      maxSufix = "sf";

      if (rec == null)
      {
        curSufix = null;
        return;
      }

      // Both flags are unboxed to bool, so a null or non-bool value in either field throws.
      bool isSettle = (bool)rec.ReadField(StandardRecordFields.IS_SETTLE);
      bool isFastMarket = (bool)rec.ReadField(StandardRecordFields.IS_FAST_MARKET);

      // Settle and fast market together give "sf", the same as the max suffix; settle alone "s",
      // fast alone "f", neither "".
      if (isSettle && isFastMarket)
      {
        curSufix = "sf";
      }
      else if (isSettle)
      {
        curSufix = "s";
      }
      else if (isFastMarket)
      {
        curSufix = "f";
      }
      else
      {
        curSufix = "";
      }
    }

    private static void GetVOLUMESufixInfo(Record rec, out string maxSufix, out string curSufix)
    {
      maxSufix = " E";

      if (rec == null)
      {
        curSufix = null;
        return;
      }

      bool isEstimatedVolume = (bool)rec.ReadField(StandardRecordFields.IS_ESTIMATED_VOLUME);

      // The suffix keeps its leading space, so an estimated volume shows as value plus " E".
      curSufix = isEstimatedVolume ? " E" : "";
    }

    private static void GetOPEN_INTSufixInfo(Record rec, out string maxSufix, out string curSufix)
    {
      maxSufix = " E";

      if (rec == null)
      {
        curSufix = null;
        return;
      }

      bool isEstimatedOpenInterest = (bool)rec.ReadField(StandardRecordFields.IS_ESTIMATED_OPEN_INTEREST);

      curSufix = isEstimatedOpenInterest ? " E" : "";
    }
  }

  /// <summary>
  /// Holds a Kit together with its record and symbol-info facets and a field-name map, and creates
  /// Instruments that read through those facets.
  /// </summary>
  public class InstrumentSource : IDisposable
  {
    public InstrumentSource(Kit kit)
    {
      Kit = kit;
    }

    /// <summary>
    /// Only detaches the kit and clears the cached facets and fields; the kit itself is not
    /// disposed.
    /// </summary>
    public void Dispose()
    {
      Kit = null;
    }

    public bool IsOK
    {
      get
      {
        return (myKit != null);
      }
    }

    public Kit Kit
    {
      get
      {
        return myKit;
      }
      set
      {
        // Setting the same kit again returns at once, so the field map is not rebuilt.
        if (myKit == value)
        {
          return;
        }

        myKit = value;

        // Cleared first so that no field from a previous kit survives a switch, or a switch to
        // null.
        myFieldDictionary.Clear();

        if (myKit != null)
        {
          // The kit must implement both RecordFacet and SymbolInfoFacet, or these casts throw
          // after myKit has already been replaced.
          myRecordFacet   = (RecordFacet)myKit;
          mySymbolInfoFacet = (SymbolInfoFacet)myKit;
				
          // The field map is a snapshot of the fields at the time the kit is set; GetField and
          // GetFieldNames use it, while GetFields asks the facet directly.
          myFieldDictionary.AddRange(myRecordFacet.GetFields());
        }
        else
        {
          myRecordFacet   = null;
          mySymbolInfoFacet = null;
        }
      }
    }

    public RecordFacet RecordFacet
    {
      get
      {
        return myRecordFacet;
      }
    }

    public bool IsLoadedAnalytics(string analyticsName)
    {
      return RecordAnalyticsManager.Instance.IsLoadedAnalytics(analyticsName);
    }

    public Record GetAnalyticsRecordProxyFor(SymbolName sym, bool isSnapshot, string analyticsName)
    {
      return RecordAnalyticsManager.Instance.GetAnalyticsRecordProxyFor(sym, isSnapshot, analyticsName);
    }

    public SymbolInfoFacet SymbolInfoFacet
    {
      get
      {
        return mySymbolInfoFacet;
      }
    }

    public RecordField[] GetFields()
    {
      return myRecordFacet.GetFields();
    }

    /// <summary>
    /// Goes through the case-insensitive map, so an unknown name yields null.
    /// </summary>
    public RecordField GetField(string fldName)
    {
      return (RecordField)myFieldDictionary[fldName];
    }

    public string [] GetFieldNames()
    {
      return myFieldDictionary.GetFieldNames();
    }

    public Instrument CreateInstrument(string symbolName)
    {
      return new Instrument(this, symbolName);
    }

    public Instrument CreateInstrument(string symbolName, string analyticsName)
    {
      return new Instrument(this, symbolName, analyticsName);
    }

    /// <summary>
    /// One instrument per name, all sharing this source and the same analytics name; a null
    /// analytics name gives plain records.
    /// </summary>
    public Instrument [] CreateInstruments(string[] symbolNames, string analyticsName)
    {
      Instrument [] instruments = new Instrument[symbolNames.Length];	
	
      for (int i = 0; i < symbolNames.Length; i++)
      {
        instruments[i] = new Instrument(this, symbolNames[i], analyticsName);
      }

      return instruments;
    }

    private Kit myKit;
    private RecordFacet myRecordFacet;
    private SymbolInfoFacet mySymbolInfoFacet;
    private FieldDictionary myFieldDictionary = new FieldDictionary();
  }

  /// <summary>
  /// Wraps one symbol's record with its format definition, ergonomic name, time-zone offset and
  /// combined status. Live instruments read through these objects and re-raise their change events;
  /// frozen ones read only from myCache.
  /// </summary>
  public class Instrument : IDisposable, StatusSource
  {
    public Instrument(InstrumentSource source, string symbolName)
    {
      Init(source, symbolName, null, false);
    }

    public Instrument(InstrumentSource source, string symbolName, string analyticsName)
    {
      Init(source, symbolName, analyticsName, false);
    }

    /// <summary>
    /// Reads either the NamedValues written by Serialize or three separate strings (symbol,
    /// analytics name, signature) in that order. The signature is applied after Init because it is
    /// stored against the record that Init creates.
    /// </summary>
    public Instrument(InstrumentSource source, IFormatter formatter, Stream stream)
    {
      object x = formatter.Deserialize(stream);

      if (x is NamedValues)
      {
        NamedValues nv = x as NamedValues;

        string symbolName   = (string)nv["SymbolName"];
        string analyticsName = (string)nv["AnalyticsName"];
        string signature      = (string)nv["Signature"];
	
        Init(source, symbolName, analyticsName, false);

        Signature = signature;
      }
      else
      {
        string symbolName   = (string)x;
        string analyticsName = (string)formatter.Deserialize(stream);

        Init(source, symbolName, analyticsName, false);

        Signature = (string)formatter.Deserialize(stream);
      }
    }

    /// <summary>
    /// Init gives the copy its own record and symbol-info objects from the same source. Passing
    /// other.Frozen keeps a frozen copy from subscribing, since it reads only the cloned cache.
    /// </summary>
    public Instrument(Instrument other)
    {
      string analyticsName = other.AnalyticsName;
			
      Init(other.mySource, other.Symbol, analyticsName, other.Frozen);

      // myFrozen is set together with the cache, so the copy reports Frozen as true while it
      // holds a cache and no subscriptions. The Frozen setter returns early only when the value
      // matches.
      if (other.Frozen)
      {
        myCache = other.myCache.Clone();
        myFrozen = true;
      }
    }

    public Instrument Clone()
    {
      return new Instrument(this);
    }

    /// <summary>
    /// Freezing a live copy captures a fresh cache at this moment; unfreezing a frozen copy drops
    /// the cloned cache and subscribes to live changes.
    /// </summary>
    public Instrument Clone(bool freeze)
    {
      Instrument instrument = new Instrument(this);

      instrument.Frozen = freeze;
		
      return instrument;
    }

    /// <summary>
    /// Only symbol, analytics name and signature are written; field values and the frozen state are
    /// not kept.
    /// </summary>
    public void Serialize(IFormatter formatter, Stream stream)
    {
      NamedValues nv = new NamedValues("Instrument");

      nv.Add("SymbolName", mySymbol.ToString());
      nv.Add("AnalyticsName", AnalyticsName);
      nv.Add("Signature", Signature);

      formatter.Serialize(stream, nv);
    }

    public void Dispose()
    {
      Deinit();
    }

    /// <summary>
    /// Stored by RecordAnalyticsManager against the analytics proxy when there is one, otherwise
    /// against the plain record.
    /// </summary>
    public string AnalyticsName
    {
      get
      {
        return RecordAnalyticsManager.Instance.GetAnalyticsNameFor(AnalyticsOrOriginalRecord);
      }
      set
      {
        RecordAnalyticsManager.Instance.SetAnalyticsNameFor(AnalyticsOrOriginalRecord, value);
      }
    }

    public string Signature
    {
      get
      {
        return RecordAnalyticsManager.Instance.GetSignatureFor(AnalyticsOrOriginalRecord);
      }
      set
      {
        RecordAnalyticsManager.Instance.SetSignatureFor(AnalyticsOrOriginalRecord, value);
      }
    }

    public object [] ParameterValues
    {
      get
      {
        return RecordAnalyticsManager.Instance.GetParameterValuesFor(AnalyticsOrOriginalRecord);
      }
    }

    public bool HasEditableAnalyticParameters()
    {
      return false;
    }

    public void EditAnalyticParameters(System.Windows.Forms.Form parentForm, string caption)
    {
    }

    public bool HasWhatIf()
    {
      // What-if is offered only when the record chain holds an analytics proxy.
      return IsAnalyticsRecord && (AnalyticsRecord.HasWhatIf());
    }

    public void WhatIf()
    {
      if (IsAnalyticsRecord)
      {
        AnalyticsRecord.RecordAnalytics.WhatIf(AnalyticsRecord);
      }
    }

    /// <summary>
    /// Chooses the record that the analytics name, signature and parameter values are keyed on.
    /// </summary>
    private Record AnalyticsOrOriginalRecord
    {
      get
      {
        if (IsAnalyticsRecord)
        {
          return AnalyticsRecord;
        }

        return myRecord;
      }
    }

    private bool IsAnalyticsRecord
    {
      get
      {
        return (AnalyticsRecord != null);
      }
    }

    private AnalyticsRecordProxy AnalyticsRecord
    {
      get
      {
        return ExtractAnalyticsRecordProxy(myRecord);
      }
    }

    /// <summary>
    /// Peels ProxyRecord and RecordProxy layers recursively until an AnalyticsRecordProxy appears.
    /// A ProxyRecord wrapping a RecordProxy wrapping an analytics proxy takes two recursions. Any
    /// other record, or null, ends with null.
    /// </summary>
    public static AnalyticsRecordProxy ExtractAnalyticsRecordProxy(Record baseRec)
    {
      if (baseRec is AnalyticsRecordProxy)
      {
        return (baseRec as AnalyticsRecordProxy);
      }

      if (baseRec is ProxyRecord)
      {
        ProxyRecord myProxy = (baseRec as ProxyRecord);

        return ExtractAnalyticsRecordProxy(myProxy.BaseRecord);
      }

      if (baseRec is RecordProxy)
      {
        RecordProxy recProxy = (baseRec as RecordProxy);

        return ExtractAnalyticsRecordProxy(recProxy.BaseRecord);
      }

      return null;
    }

    public bool Frozen
    {
      get
      {
        return myFrozen;
      }
      // Setting the current value changes nothing.
      set
      {
        if (myFrozen == value)
        {
          return;
        }

        if (value)
        {
          // The cache is filled while myFrozen is still false, so InitCache's reads go to the live
          // record; myFrozen is assigned only at the end for that reason.
          InitCache(out myCache);

          UnsubscribeFromChanges();
        }
        else
        {
          // The cache is dropped before resubscribing, and reads switch back to the live objects
          // once myFrozen becomes false.
          myCache = null;

          SubscribeToChanges();
        }

        myFrozen = value;
      }
    }

    /// <summary>
    /// Values captured at freeze time; when frozen, every public read on Instrument comes from here
    /// instead of the live objects.
    /// </summary>
    private class InstrumentCache
    {	
      public SortedList			FieldValues;
      public FormatDefinition FormatDef;
      public string					ShortErgonomicName;
      public string					ShortErgonomicNameWithDelay;
      public string					LongErgonomicName;
      public TimeSpan				OffsetFromUTC;
      public StatusCode			StatusCode;
      public StatusDescription	StatusDescription;
		
      public InstrumentCache Clone()
      {
        InstrumentCache clone = new InstrumentCache();

        // The SortedList is copied, but the field values and the FormatDefinition inside it are
        // shared references.
        clone.FieldValues = (SortedList)this.FieldValues.Clone();
        clone.FormatDef   = this.FormatDef;						
        clone.ShortErgonomicName = this.ShortErgonomicName;
        clone.ShortErgonomicNameWithDelay = this.ShortErgonomicNameWithDelay;						
        clone.LongErgonomicName = this.LongErgonomicName;
        clone.OffsetFromUTC = this.OffsetFromUTC;
        clone.StatusCode = this.StatusCode;
        clone.StatusDescription = this.StatusDescription;

        return clone;
      }
    }

    /// <summary>
    /// Frozen reads use the upper-cased name as key; a field missing from the cache gives null,
    /// since the SortedList indexer returns null for an absent key.
    /// </summary>
    public object ReadFieldValue(RecordField recordField)
    {
      object x;

      if (Frozen)
      {
        x = myCache.FieldValues[recordField.Name.ToUpper()];
      }
      else
      {
        x = myRecord.ReadField(recordField);
      }
		
      return x;
    }

    /// <summary>
    /// An unknown name returns null without touching the record.
    /// </summary>
    public object ReadFieldValue(string fieldName)
    {
      RecordField recordField = mySource.GetField(fieldName);

      if (recordField == null)
      {
        return null;
      }

      return ReadFieldValue(recordField);
    }

    public object this [RecordField recordField]
    {
      get
      {
        return ReadFieldValue(recordField);
      }
    }

    public object this [string fieldName]
    {
      get
      {
        return ReadFieldValue(fieldName);
      }
    }

    /// <summary>
    /// Dispatches on the exact runtime type, so subclasses of the listed types fall through to
    /// "&lt;unknown type&gt;". Undefined values become "", true becomes "+" and false "". Price,
    /// TGreek and TCurrency go through FormatDefinition, which is the cached one when frozen.
    /// </summary>
    public string FormatFieldValue(object fieldValue)
    {
      if (fieldValue == null)
      {
        return "";
      }

      Type t = fieldValue.GetType();

      if (t == typeof(System.String))
      {
        return (string)fieldValue;
      }

      if (t == typeof(SymbolName))
      {
        return ((SymbolName)fieldValue).ToString();
      }

      if (t == typeof(Price))
      {
        return FormatDefinition.Format((Price)fieldValue);
      }

      if (t == typeof(TVolatility))
      {
        return ((TVolatility)fieldValue).ToString();
      }

      if (t == typeof(TGreek))
      {
        return FormatDefinition.Format((TGreek)fieldValue);
      }

      if (t == typeof(TCurrency))
      {
        return FormatDefinition.Format((TCurrency)fieldValue);
      }

      if (t == typeof(System.Double))
      {
        double d = (double)fieldValue;

        if (!Value.IsDefined(d))
        {
          return "";
        }
        
        return d.ToString();
      }

      if (t == typeof(System.Int32))
      {
        int i = (int)fieldValue;

        if (!Value.IsDefined(i))
        {
          return "";
        }
        
        return i.ToString();
      }

      if (t == typeof(System.Int64))
      {
        long i = (long)fieldValue;

        if (!Value.IsDefined(i))
        {
          return "";
        }
        
        return i.ToString();
      }

      if (t == typeof(System.DateTime))
      {
        System.DateTime d = (System.DateTime)fieldValue;
			
        // Shown in the symbol's time zone; when frozen the offset is the one captured at freeze
        // time, whatever d is.
        return TimeDisplay.Format(d, GetOffsetFromUTC(d));
      }

      if (t == typeof(DalleZo.Utility.Date))
      {
        Date d = (Date)fieldValue;
		
        if (!Value.IsDefined(d))
        {
          return "";
        }
        
        return d.ToString();
      }

      if (t == typeof(DalleZo.Utility.DateOrDateTime))
      {
        DateOrDateTime x = (DateOrDateTime)fieldValue;

        if (x.IsUndefined)
        {
          return "";
        }

        // Values with a time part are shifted by the symbol's offset and then only the date is
        // shown, so the shift can move the displayed day.
        if (x.HasTimeComponent)
        {
          DateOrDateTime y = new DateOrDateTime(TimeDisplay.AdjustDateTime(x.DateTime, GetOffsetFromUTC(x.DateTime)));
						
          string d = Value.IsDefined(y.Date) ? y.Date.ToString() : "";


          return d;
        }
        
        if (!Value.IsDefined(x.Date))
        {
          return "";
        }
        else
        {
          return x.Date.ToString();
        }
      }

      if (t == typeof(InstrumentType))
      {
        InstrumentType it = fieldValue as InstrumentType;
		
        if (!it.IsDefined())
        {
          return "";
        }
        
        return it.ToString();
      }
		
      if (t == typeof(System.Boolean))
      {
        bool i = (bool)fieldValue;

        if (!i)
        {
          return "";
        }
        
        return "+";
      }

      return "<unknown type>";
    }

    /// <summary>
    /// Any exception while reading or formatting is caught, and its message becomes the display
    /// text.
    /// </summary>
    public string ReadFormattedFieldValue(RecordField recordField)
    {
      try
      {
        object fieldValue = ReadFieldValue(recordField);

        // NET_CHANGE gets sign handling: NaN shows "", zero shows "0", and a positive value is
        // prefixed with "+", so 1.25 formatted as "1.25" becomes "+1.25".
        if (recordField == StandardRecordFields.NET_CHANGE)
        {
          double dVal = (double)(Price)fieldValue;
				
          if (double.IsNaN(dVal))
          {
            return "";
          }

          if (dVal == 0.0)
          {
            return "0";
          }

          string val = FormatFieldValue(fieldValue);

          if (dVal > 0.0)
          {
            val = "+" + val;
          }

          return val;
        }

        return FormatFieldValue(fieldValue);
      }
      catch (System.Exception ex)
      {
        return ex.Message;
      }
    }

    /// <summary>
    /// Unlike the RecordField overload, this has no NET_CHANGE sign rule and does not catch
    /// exceptions.
    /// </summary>
    public string ReadFormattedFieldValue(string fieldName)
    {
      return FormatFieldValue(ReadFieldValue(fieldName));
    }

    public string Symbol
    {
      get
      {
        return mySymbol.Normalized; 
      }
    }

    public string DecodedSymbol
    {
      get
      {
        return mySymbol.Decoded; 
      }
    }
        
    private string getShortErgonomicName(bool isFrozen)
    {
      if (isFrozen == false)
      {
        return myErgonomicName.ShortName;
      }
      else
      {
        return myCache.ShortErgonomicName;
      }
    }
 
    public string ShortErgonomicName
    {
      get
      {
        return getShortErgonomicName(Frozen);
      }
    }
        
    private int getDelay(bool isFrozen)
    {
      object delayObj;
      int delay;

      if (isFrozen)
      {
        delayObj = myCache.FieldValues[StandardRecordFields.DELAY.Name.ToUpper()];
      }
      else
      {
        delayObj = myRecord.ReadField(StandardRecordFields.DELAY);
      }

      // A missing delay becomes int.MinValue before the undefined check below.
      delay = (delayObj == null)?(int.MinValue):((int)delayObj);

      return delay;
    }
    
    private string getDelaySufix(bool isFrozen)
    {
      int delay = getDelay(isFrozen);

      // An undefined or zero delay adds nothing; a delay of 15 turns the short name into the name
      // followed by " [15]".
      if (Value.IsUndefined(delay) || (delay == 0))
      {
        return "";
      }

      return " [" + delay.ToString() + "]";
    }

    private string getShortErgonomicNameWithDelay(bool isFrozen)
    {
      return getShortErgonomicName(isFrozen) + getDelaySufix(isFrozen);
    }

    public string ShortErgonomicNameWithDelay
    {
      get
      {
        return getShortErgonomicNameWithDelay(Frozen);
      }
    }

    public string LongErgonomicName
    {
      get
      {
        if (Frozen == false)
        {
          return myErgonomicName.LongName;
        }
        else
        {
          return myCache.LongErgonomicName;
        }
      }
    }

    /// <summary>
    /// The unboxing cast gives null when the field reads as null.
    /// </summary>
    public InstrumentType InstrumentType
    {
      get
      {
        return (InstrumentType)ReadFieldValue(StandardRecordFields.TYPE);
      }
    }

    public StatusCode StatusCode
    {
      get
      {
        if (Frozen == false)
        {
          return myStatus.StatusCode;
        }
        else
        {
          return myCache.StatusCode;
        }
      }
    }

    public StatusDescription StatusDescription
    {
      get
      {
        if (Frozen == false)
        {
          return myStatus.StatusDescription;
        }
        else
        {
          return myCache.StatusDescription;
        }
      }
    }

    public FormatDefinition FormatDefinition
    {
      get
      {
        if (Frozen == false)
        {
          return myFormatDef.FormatDef;
        }
        else
        {
          return myCache.FormatDef;
        }
      }
    }

    /// <summary>
    /// When frozen, t is ignored and the single offset captured at freeze time is returned.
    /// </summary>
    public TimeSpan GetOffsetFromUTC(DateTime t)
    {
      if (Frozen == false)
      {
        return myTimeZoneOffset.GetOffsetFromUTC(t);
      }
      else
      {
        return myCache.OffsetFromUTC;
      }
    }

    public event StatusChangedEventHandler StatusChangedEvent;

    /// <summary>
    /// The argument is ignored; the event is raised with the instrument as its source, so
    /// subscribers never see the inner status object.
    /// </summary>
    protected void OnStatusChanged(StatusSource s)
    {
      if (StatusChangedEvent != null)
      {
        StatusChangedEvent(this);
      }
    }

    public event EventHandler ContentChangedEvent;

    protected void OnContentChanged()
    {
      if (ContentChangedEvent != null)
      {
        ContentChangedEvent(this, null);
      }
    }

    public event EventHandler FormatDefChangedEvent;

    public event FieldsChangedDelegate FieldsChangedEvent;

    /// <summary>
    /// A null analytics name gets the plain record from the record facet; otherwise a non-snapshot
    /// analytics proxy is fetched. The source must have a Kit, or its facets are null here. Only
    /// the record is added to the combined status.
    /// </summary>
    private void Init(InstrumentSource source, string symbolName, string analyticsName, bool frozen)
    {
      mySource = source;
      mySymbol = new SymbolName(symbolName);


      if (analyticsName == null)
      {
        myRecord = mySource.RecordFacet.GetRecordFor(mySymbol);
      }
      else
      {
        myRecord = mySource.GetAnalyticsRecordProxyFor(mySymbol, false, analyticsName);
      }

      myFormatDef = mySource.SymbolInfoFacet.GetFormatDefFor(mySymbol);
      myErgonomicName = mySource.SymbolInfoFacet.GetErgonomicNameFor(mySymbol);
      myTimeZoneOffset = mySource.SymbolInfoFacet.GetTimeZoneOffsetFor(mySymbol);

      myStatus = new CompositeStatus();
      myStatus.Add(myRecord);

      if (!frozen)
      {
        SubscribeToChanges();
      }
    }

    /// <summary>
    /// Unsubscribes first so no handler fires while the objects are released, then drops each
    /// reference-counted object. The workday checker is disposed only if it was ever created.
    /// </summary>
    private void Deinit()
    {
      UnsubscribeFromChanges();

      myStatus.Remove(myRecord);
      myStatus.Remove(myFormatDef);
      myStatus.Remove(myTimeZoneOffset);
      myStatus = null;

      myRecord.DecrementRefCount();
      myRecord = null;

      myFormatDef.DecrementRefCount();
      myFormatDef = null;

      myErgonomicName.DecrementRefCount();
      myErgonomicName = null;
			
      myTimeZoneOffset.DecrementRefCount();
      myTimeZoneOffset = null;

      if (myWorkdayChecker != null)
      {
        myWorkdayChecker.Dispose();
        myWorkdayChecker = null;
      }
    }

    /// <summary>
    /// Unsubscribing first keeps repeated calls from stacking duplicate handlers, since removing a
    /// delegate that was never added does nothing.
    /// </summary>
    private void SubscribeToChanges()
    {
      UnsubscribeFromChanges();

      myRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnFieldsChanged);			
      myFormatDef.FormatDefChanged += new FormatDefChanged(OnFormatDefChanged);			
      myErgonomicName.ErgonomicNameChanged += new ErgonomicNameChanged(OnErgonomicNameChanged);			
      myTimeZoneOffset.TimeZoneOffsetChanged += new TimeZoneOffsetChanged(OnTimeZoneOffsetChanged);
      myStatus.StatusChangedEvent += new StatusChangedEventHandler(OnStatusChanged);
    }

    /// <summary>
    /// Removing with new delegate instances works because delegates compare equal when their target
    /// and method match.
    /// </summary>
    private void UnsubscribeFromChanges()
    {
      myRecord.FieldsChangedEvent -= new FieldsChangedDelegate(OnFieldsChanged);			
      myFormatDef.FormatDefChanged -= new FormatDefChanged(OnFormatDefChanged);
      myErgonomicName.ErgonomicNameChanged -= new ErgonomicNameChanged(OnErgonomicNameChanged);			
      myTimeZoneOffset.TimeZoneOffsetChanged -= new TimeZoneOffsetChanged(OnTimeZoneOffsetChanged);
      myStatus.StatusChangedEvent -= new StatusChangedEventHandler(OnStatusChanged);
    }

    /// <summary>
    /// Re-raised with the inner record as sender, not the instrument; while frozen nothing is
    /// subscribed, so this never runs.
    /// </summary>
    private void OnFieldsChanged
      (
      Record @record,
      RecordField[] changedFields
      )
    {
      OnContentChanged();

      if (FieldsChangedEvent != null)
      {
        FieldsChangedEvent(record, changedFields);
      }
    }

    private void OnFormatDefChanged(LiveFormatDef d)
    {
      if (FormatDefChangedEvent != null)
      {
        FormatDefChangedEvent(this, null);
      }

      // A format change is passed on as a field change with an empty field list, so listeners
      // redraw the values in the new format.
      OnFieldsChanged(myRecord, new RecordField[] {});
    }

    private void OnErgonomicNameChanged(ErgonomicName ergonomicName)
    {
      OnContentChanged();
    }

    private void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
    {
      OnContentChanged();
    }

    public bool IsSnapshot
    {
      get
      {
        return myRecord.IsSnapshot;
      }
      // The guard compares only against the record's flag; when it differs, the flag is pushed to
      // the record and all three symbol-info objects.
      set
      {
        if (value == myRecord.IsSnapshot)
        {
          return;
        }

        myRecord.IsSnapshot = value;
        myTimeZoneOffset.IsSnapshot = value;
        myErgonomicName.IsSnapshot = value;
        myFormatDef.IsSnapshot = value;
      }
    }

    /// <summary>
    /// Only snapshot instruments need a manual refresh; live ones are updated through the
    /// subscribed events.
    /// </summary>
    public void Refresh()
    {
      if (IsSnapshot)
      {
        myRecord.Refresh();
        myTimeZoneOffset.Refresh();
        myErgonomicName.Refresh();
        myFormatDef.Refresh();
      }
    }

    public Record GetInnerRecord()
    {
      return myRecord;
    }
 
    private IWorkdayChecker myWorkdayChecker = null;

    /// <summary>
    /// Created lazily on first access, from the kit's workday-checker facet when the kit has one,
    /// otherwise a WorkdayCheckerImpl built with true; Deinit disposes it.
    /// </summary>
    public IWorkdayChecker WorkdayChecker
    {
      get
      {
        if (myWorkdayChecker == null)
        {
          IWorkdayCheckerFacet facet = mySource.Kit as IWorkdayCheckerFacet;

          if (facet != null)
          {
            myWorkdayChecker = facet.GetWorkdayCheckerFor(new SymbolName(Symbol));
          }
          else
          {
            myWorkdayChecker = new WorkdayCheckerImpl(true);
          }
        }

        return myWorkdayChecker;
      }
    }

    /// <summary>
    /// Must run while myFrozen is false, since ReadFieldValue would otherwise read the cache being
    /// built. Each field name from the source becomes an upper-cased key holding its current live
    /// value. Source names are already unique after upper-casing, so SortedList.Add does not meet a
    /// duplicate key.
    /// </summary>
    private void InitCache(out InstrumentCache cache)
    {
      cache = new InstrumentCache();

      cache.FieldValues = new SortedList();

      string [] fieldNames = mySource.GetFieldNames();

      for (int i = 0; i < fieldNames.Length; i++)
      {
        cache.FieldValues.Add(fieldNames[i].ToUpper(), ReadFieldValue(fieldNames[i]));
      }

      cache.FormatDef = myFormatDef.FormatDef;
      cache.ShortErgonomicName = myErgonomicName.ShortName;
      cache.ShortErgonomicNameWithDelay = getShortErgonomicNameWithDelay(false);
      cache.LongErgonomicName = myErgonomicName.LongName;
      // A single offset taken at the current local time stands in for every later time-zone lookup
      // while frozen.
      cache.OffsetFromUTC = myTimeZoneOffset.GetOffsetFromUTC(DateTime.Now);
      cache.StatusCode = myStatus.StatusCode;
      cache.StatusDescription = myStatus.StatusDescription;
    }

    private bool myFrozen = false;

    private InstrumentSource mySource;
    private SymbolName mySymbol;
    private Record myRecord;
    private LiveFormatDef myFormatDef;
    private ErgonomicName myErgonomicName;
    private TimeZoneOffset myTimeZoneOffset;
    /// <summary>
    /// Marked volatile, so reads and writes of this reference are not reordered or cached across
    /// threads.
    /// </summary>
    private volatile Utility.CompositeStatus myStatus;
	
    private InstrumentCache myCache = null;
  }
}
