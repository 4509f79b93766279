/*
 * Describes a time-series cell request as a flat record of typed fields, paired with a view struct
 * that reads the same fields from a handle. The defaults are a single daily interval at the
 * current local time, no fill and the default time reference. Symbol, Field and the filter strings
 * are left for the caller to set.
 */
using System;
using CU;
using CU.ShMem;
using System.Runtime.CompilerServices;
using DORLABEX.Base.Enums;

namespace DORLABEX.Base {
  public class XLTimeSeriesCellParams : TFlatRecordT<XLTimeSeriesCellParamsView> {
    public XLTimeSeriesCellParams()
      : base((int)EUserType.XLTimeSeriesCellParams) {
      // The fields have no initializers, so AutoInit has to populate them before the Set calls
      // below use them.
      this.AutoInit();
      IntervalCount.Set(1);
      Interval.Set(EAggregation.Day);
      // DateTime.Now is the local time at construction, and this also applies to the static
      // template record built for the view.
      Time.Set(DateTime.Now);
      Fill.Set(EFill.None);
      TimeRefType.Set(ETimeRefType.Default);
    }

    public override XLTimeSeriesCellParamsView ConstructView(FlatHandle flatHandle) {
      return new XLTimeSeriesCellParamsView(flatHandle);
    }

    public override XLTimeSeriesCellParamsView GetView() {
      return new XLTimeSeriesCellParamsView(GetHandle());
    }

    public TString Symbol;
    public TString Field;
    public TEnum<EAggregation> Interval;
    public TScalar<int> IntervalCount;
    public TScalar<DateTime> Time;
    public TEnum<EFill> Fill;
    public TString TimeOfDayRange;
    public TString DayFilter;
    public TString MonthFilter;
    public TEnum<ETimeRefType> TimeRefType;
  }

  public struct XLTimeSeriesCellParamsView {
    FlatHandle myHandle;
    /// <summary>
    /// One shared instance supplies the field layout, and each property reads this handle's item
    /// through it, so a handle must come from a record of this same type.
    /// </summary>
    static XLTimeSeriesCellParams ourRecord = new XLTimeSeriesCellParams();

    public XLTimeSeriesCellParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TStringView Field { get { return ourRecord.Field.GetRecordItemView(myHandle); } }
    public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
    public TEnumView<EAggregation> Interval { get { return ourRecord.Interval.GetRecordItemView(myHandle); } }
    public TScalarView<int> IntervalCount { get { return ourRecord.IntervalCount.GetRecordItemView(myHandle); } }
    public TScalarView<DateTime> Time { get { return ourRecord.Time.GetRecordItemView(myHandle); } }
    public TEnumView<EFill> Fill { get { return ourRecord.Fill.GetRecordItemView(myHandle); } }
    public TEnumView<ETimeRefType> TimeRefType { get { return ourRecord.TimeRefType.GetRecordItemView(myHandle); } }
    public TStringView TimeOfDayRange { get { return ourRecord.TimeOfDayRange.GetRecordItemView(myHandle); } }
    public TStringView DayFilter { get { return ourRecord.DayFilter.GetRecordItemView(myHandle); } }
    public TStringView MonthFilter { get { return ourRecord.MonthFilter.GetRecordItemView(myHandle); } }
  }
}
