/*
 * Declares the record contracts. A Record is a reference-counted set of named fields, read through
 * ReadField. It raises FieldsChangedEvent with the record and only the fields that changed, and it
 * can run as a snapshot and be refreshed. RecordFacet hands out live, snapshot and historic
 * records for a symbol. RecordDataSource bundles a record with its format definition, ergonomic
 * name and time-zone offset.
 */
using System;
using System.Windows.Forms;

using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Langugage;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;

using DalleZo.Avalanche;
using Record            = DalleZo.Avalanche.RecordSuite.Record;

using DalleZo.Avalanche.Forex;

using DalleZo.Avalanche.Charts;

namespace DalleZo.Avalanche.RecordSuite
{
  /// <summary>
  /// The record is passed along with the changed fields, so one handler can serve several records.
  /// </summary>
  public delegate void FieldsChangedDelegate(Record record, RecordField[] changedFields);

  /// <summary>
  /// interface for structures of named values
  /// </summary>
  public interface Record : DalleZo.Utility.RefCounted, StatusSource
  {
    RecordField[] GetFields();
    object ReadField(RecordField field);

    /// <summary>
    /// raised when any fields have changed
    /// </summary>
    event FieldsChangedDelegate FieldsChangedEvent;

    /// <summary>
    /// Check Initialized before relying on ReadField values.
    /// </summary>
    bool Initialized 
    { 
      get; 
    }

    bool IsSnapshot
    {
      get;
      set;
    }

    /// <summary>
    /// Refresh is paired with IsSnapshot, giving a way to request fresh data on demand.
    /// </summary>
    void Refresh();
  }

  public interface RecordDataSource : DalleZo.Utility.RefCounted, DalleZo.Utility.DomObject
  {
    Record         GetRecord();

    LiveFormatDef  GetFormatDef();

    ErgonomicName  GetErgonomicName();

    TimeZoneOffset GetTimeZoneOffset();
  }

  public interface RecordFacet
  {
    Record GetRecordFor(SymbolName symbol);

    /// <summary>
    /// Same as the overload above, but the caller chooses snapshot mode when the record is created.
    /// </summary>
    Record GetRecordFor( SymbolName symbol, bool isSnapshot);

    /// <summary>
    /// Has a setter, so one switch on the facet controls update throttling.
    /// </summary>
    bool ThrottleRecordUpdates
    {
      get;
      set;
    }

    /// <summary>
    /// get historic record for Symbol
    /// </summary>
    Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Avalanche.TimeSeriesSuite.Aggregation ag, bool exactTime);
    
    /// <summary>
    /// get historic bid/ask record for Symbol
    /// </summary>
    Record GetHistoricBidAskRecordFor(SymbolName symbol, Avalanche.TimeSeriesSuite.Aggregation ag, DateTime forWhen, int index, bool fillForward);


    RecordField[] GetFields();

    /// <summary>
    /// Raised when the facet's field list may have changed; fetch GetFields again afterwards.
    /// </summary>
    event Action         FieldsChanged;
  }
}
