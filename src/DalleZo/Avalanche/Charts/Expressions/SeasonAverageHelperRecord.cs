/*
 * A record that sums daily historic records for a set of symbols into OPEN, HIGH, LOW and LAST. A
 * CompositeStatus tracks every child record, and this record's status mirrors it. Any child field
 * change recomputes all four sums across every child and raises FieldsChangedEvent with all four
 * fields. Reads return undefined values until the composite status is Ok. The values are sums, not
 * averages, so any division by the symbol count must be applied by the caller.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
  internal class SeasonAverageHelperRecord : RefCountedStatusSource, Record
  {
    public SeasonAverageHelperRecord(Kit kit, string[] symbols) : base(StatusCode.Downloading, new SimpleStatusDescription(StatusCode.Downloading))
    {
      myKit = kit;
      mySymbols = symbols;

      // NaN marks values that have not been computed yet.
      myOpen = myHigh = myLow = myLast = double.NaN;

      myStatus = new CompositeStatus();
      myRecords = new Record[mySymbols.Length];

      for(int k = 0; k < mySymbols.Length;k++)
      {
        myRecords[k] = ((RecordFacet)myKit).GetHistoricRecordFor(new SymbolName(mySymbols[k]), Value.UndefinedDateTime, Aggregation.Daily, false);
        myStatus.Add(myRecords[k]);
        myRecords[k].FieldsChangedEvent += OnRecordFieldsChangedEvent;
      }

      // Subscribed only after every child is added; if all children are already Ok, status is
      // synced and sums computed now, since no change event would follow.
      myStatus.StatusChangedEvent += OnCompositeStatusChanged;
      if(myStatus.StatusCode==StatusCode.Ok)
      {
        OnCompositeStatusChanged(myStatus);
        OnRecordFieldsChangedEvent(this, GetFields());
      }
    }

    public RecordField[] GetFields()
    {
      return new RecordField[]
      {
        StandardRecordFields.OPEN, StandardRecordFields.HIGH, StandardRecordFields.LOW, StandardRecordFields.LAST
      };
    }

    public event FieldsChangedDelegate FieldsChangedEvent;

    public bool Initialized
    {
      get
      {
        return true;
      }
    }

    public bool IsSnapshot
    {
      get
      {
        return false;
      }
      set
      {
        // no-op for this record
      }
    }

    public void Refresh()
    {
      // no-op for this record
    }

    protected override void dispose()
    {
      // Children are removed from the composite status before being released, and the array is
      // replaced by an empty one so later loops touch nothing.
      myStatus.RemoveAll();
      for(int k=0;k<myRecords.Length;k++)
      {
        myRecords[k].DecrementRefCount();
      }
      myRecords = new Record[0];
    }

    public object ReadField(RecordField field)
    {
      // The sums stay hidden until every child record is Ok.
      if(myStatus.StatusCode!=  StatusCode.Ok)
      {
        return Value.GetUndefinedFor(field.FieldType);
      }

      if(field==StandardRecordFields.OPEN)
      {
        return new Price(myOpen);
      }
      if(field==StandardRecordFields.HIGH)
      {
        return new Price(myHigh);
      }
      if(field==StandardRecordFields.LOW)
      {
        return new Price(myLow);
      }
      if(field==StandardRecordFields.LAST)
      {
        return new Price(myLast);
      }
      // Any field other than the four listed reads as undefined.
      return Value.GetUndefinedFor(field.FieldType);
    }
    #region Private implementation

    private void OnRecordFieldsChangedEvent(Record record, RecordField[] changedFields)
    {
      // Changes are ignored until every child is Ok, so partial sums are never published.
      if(myStatus.StatusCode!=StatusCode.Ok)
      {
        return;
      }

      double o=0, h=0, l=0, c=0;
      for(int k=0;k<myRecords.Length;k++)
      {
        o += (double)(Price)myRecords[k].ReadField(StandardRecordFields.OPEN);
        h += (double)(Price)myRecords[k].ReadField(StandardRecordFields.HIGH);
        l += (double)(Price)myRecords[k].ReadField(StandardRecordFields.LOW);
        // LAST is summed from each child's RECENT field; children at 50.0 and 52.5 give 102.5.
        c += (double)(Price)myRecords[k].ReadField(StandardRecordFields.RECENT);
      }

      myOpen = o;
      myHigh = h;
      myLow = l;
      myLast = c;

      if(FieldsChangedEvent!=null)
      {
        FieldsChangedEvent(this, GetFields());
      }
    }

    private void OnCompositeStatusChanged(StatusSource source)
    {
      SetStatus(myStatus.StatusCode, myStatus.StatusDescription);
    }
    #endregion

    #region Private data members
    private Kit myKit;
    private string[] mySymbols;
    private volatile CompositeStatus myStatus;
    private volatile Record[] myRecords;

    private double myOpen, myHigh, myLow, myLast;
      
    #endregion
  }
}
