/*
 * Describes the parameter record for a formula builder request and its view over flat memory. The
 * constructor tags the record with its user type, runs AutoInit, and then writes defaults for
 * aggregation, fill, merge, sort, title, the day and month filters, both periods and the embedded
 * base parameters. The view resolves every item against a handle through one static template
 * record. The view also implements IXLTimeSeriesParamsSvcView, so it can be passed wherever that
 * interface is expected, with the formulas appearing as its symbol list.
 */
using CU;
using CU.ShMem;
using Enums=DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
   /// \brief
   /// Formula Builder Service Parameters
   public class XLFormulaBuilderParams : TFlatRecordT<XLFormulaBuilderParamsView>, IXLBaseParams
   {
      /// <summary>
      /// Embedded common parameters, reached through the Base property; the constructor sets their
      /// defaults last, and the view reads the same item through the template's Base.
      /// </summary>
      XLBaseParams myBase;

      public TEnum<Enums.EAggregation> AggregationType;
      public TScalar<int> AggregationCount;
      public TEnum<Enums.EFill> Fill;
      public TEnum<Enums.EMergeOption> TimelineMerge;
      public TEnum<Enums.ESortDirection> Sort;
      public TStringArray Formulas;
      public TStringArray FormulaDefinitions;

      public TString Title;
      public TString DataAggregationString;
      public TString FullAggregationString;
      public TString RangeString;
      public TString IntradayTimeRange;
      public TScalar<bool> AutomaticRefresh;
      public TString DayOfWeek;
      public TString Months;

      public TScalar<bool> Seasonality;
      public TStringArray SeasonalityZones;

      public XLTimeSeriesPeriod StartPeriod;
      public XLTimeSeriesPeriod EndPeriod;
      public TString TimeRangeFromStr;
      public TString TimeRangeToStr;
      public TScalar<int> TimeRangeBars;
      public TString Key;


      /// <summary>
      /// Lets a record be used where a view is expected; the conversion returns a view over this
      /// record's own handle, not a copy of its values.
      /// </summary>
      public static implicit operator XLFormulaBuilderParamsView (XLFormulaBuilderParams p) { return p.GetView(); }

      public XLFormulaBuilderParams() : base((ushort)EUserType.XLFormulaBuilderParams)
      {
         // AutoInit comes before every Set call below, so these defaults are written after
         // initialization and are the values a new record starts with.
         AutoInit();
         Fill.Set(Enums.EFill.None);
         TimelineMerge.Set(Enums.EMergeOption.Calendar);
         Sort.Set(Enums.ESortDirection.Descending);
         Title.Set("Formula");
         AggregationType.Set(Enums.EAggregation.Day);
         AggregationCount.Set(1);
         // The day and month filters default to a seven-character and a twelve-character string.
         // Seasonality, its zones, Key and the range strings get no default here.
         DayOfWeek.Set("1234560");
         Months.Set("FGHJKMNQUVXZ");

         // The two periods differ only in Delta and Unit: start gets Delta -1 with unit "Y", while
         // end sets no Delta and uses unit "D". Both get the same Bars, Time and RangeType values,
         // so a change to one of those has to be made on both lines to keep them matched.
         StartPeriod.Delta.Set(-1); StartPeriod.Bars.Set(int.MinValue); StartPeriod.Unit.Set("Y"); StartPeriod.Time.Set(System.DateTime.MinValue); StartPeriod.RangeType.Set(Enums.ETimeRangeType.RelativeToToday);
         EndPeriod.Bars.Set(int.MinValue); EndPeriod.Unit.Set("D");  EndPeriod.Time.Set(System.DateTime.MinValue); EndPeriod.RangeType.Set(Enums.ETimeRangeType.RelativeToToday);


         // Base defaults: precision 3, snapshot on, vertical plotting as the default. IsSnapshot
         // is what the interface reports as this request's snapshot flag.
         Base.Precision.Set(3);
         Base.IsSnapshot.Set(true);
         Base.VerticalAsDefault.Set(true);
         Base.Plot.Set(Enums.EPlotDirection.Vertical);
      }
      public override XLFormulaBuilderParamsView ConstructView(FlatHandle flatHandle)
      { return new XLFormulaBuilderParamsView(flatHandle); }

      public override XLFormulaBuilderParamsView GetView()
      { return new XLFormulaBuilderParamsView(GetHandle()); }

      public XLBaseParams Base { get {return myBase;} }
   }

   public partial struct XLFormulaBuilderParamsView: IXLBaseParamsView, IXLTimeSeriesParamsSvcView
   {
      /// <summary>
      /// ourRecord is one template shared by all views, built once by the static constructor below.
      /// A view holds nothing but a handle, so copying it is cheap, and every property reads
      /// through the template's item for that handle.
      /// </summary>
      FlatHandle myHandle; static XLFormulaBuilderParams ourRecord; 
      public XLFormulaBuilderParamsView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLFormulaBuilderParamsView() { ourRecord = new XLFormulaBuilderParams(); }

      /// <summary>
      /// Base is a nested record item, so it yields a view of its own rather than a scalar; the
      /// interface's IsSnapshot is read through it.
      /// </summary>
      public XLBaseParamsView Base { get { return ourRecord.Base.GetRecordItemView(myHandle); } }
      public TEnumView<Enums.EAggregation> AggregationType { get { return ourRecord.AggregationType.GetRecordItemView(myHandle); } }//__Set__: Aggregation; 
      public TScalarView<int> AggregationCount { get { return ourRecord.AggregationCount.GetRecordItemView(myHandle); } }//__Set__: AggregationCount;
      public TEnumView<Enums.EFill> Fill { get { return ourRecord.Fill.GetRecordItemView(myHandle); } }//__Set__: Fill = 0;
      public TEnumView<Enums.EMergeOption> TimelineMerge { get { return ourRecord.TimelineMerge.GetRecordItemView(myHandle); } }//__Set__: FillMissing = 0; 
      public TEnumView<Enums.ESortDirection> Sort { get { return ourRecord.Sort.GetRecordItemView(myHandle); } } //__Set__: Sort = 1; 
      public TStringArrayView Formulas { get { return ourRecord.Formulas.GetRecordItemView(myHandle); } } //__Set__: Formulae
      public TStringArrayView FormulaDefinitions { get { return ourRecord.FormulaDefinitions.GetRecordItemView(myHandle); } } //__Set__: Formulae
      public TStringView Title { get { return ourRecord.Title.GetRecordItemView(myHandle); } }
      public TStringView DataAggregationString { get { return ourRecord.DataAggregationString.GetRecordItemView(myHandle); } } //__Set__ "Levels", DataAggregationString
      public TStringView FullAggregationString { get { return ourRecord.FullAggregationString.GetRecordItemView(myHandle); } } //__Set__ "Levels", FullAggregationString
      public TStringView RangeString { get { return ourRecord.RangeString.GetRecordItemView(myHandle); } } //__Set__ "Study Period:", RangeString
      public TStringView IntradayTimeRange { get { return ourRecord.IntradayTimeRange.GetRecordItemView(myHandle); } } //__Set__ "Daily Time Range:", IntradayTimeRange
      public TScalarView<bool> AutomaticRefresh { get { return ourRecord.AutomaticRefresh.GetRecordItemView(myHandle); } } //__Set__ Snapshot"); AutomaticRefresh = false
      public TStringView DayOfWeek { get { return ourRecord.DayOfWeek.GetRecordItemView(myHandle); } }//_"000000" //__Set__ DayOfWeek
      public TStringView Months { get { return ourRecord.Months.GetRecordItemView(myHandle); } }//_"000000000000" //__Set__ Months;
      public TScalarView<bool> Seasonality { get { return ourRecord.Seasonality.GetRecordItemView(myHandle); } } //__Set__ Seasonality
      public TStringArrayView SeasonalityZones { get { return ourRecord.SeasonalityZones.GetRecordItemView(myHandle); } } //__Set__ Seasonality zones


      public XLTimeSeriesPeriodView StartPeriod { get { return ourRecord.StartPeriod.GetRecordItemView(myHandle); } }
      public XLTimeSeriesPeriodView EndPeriod { get { return ourRecord.EndPeriod.GetRecordItemView(myHandle); } }
      public TStringView TimeRangeFromStr { get { return ourRecord.TimeRangeFromStr.GetRecordItemView(myHandle); } } //__Get__ from Start Period TimeRangeFromStr
      public TStringView TimeRangeToStr { get { return ourRecord.TimeRangeToStr.GetRecordItemView(myHandle); } } //__Get__ to EndPeriod TimeRangeToStr
      public TScalarView<int> TimeRangeBars { get { return ourRecord.TimeRangeBars.GetRecordItemView(myHandle); } } //__Get__ TimeRangeBars
      public TStringView Key { get { return ourRecord.Key.GetRecordItemView(myHandle); } }

      //IXLTimeSeriesParamsSvcView
      TScalarView<bool> IXLTimeSeriesParamsSvcView.IsSnapshot { get { return Base.IsSnapshot; } }
      /// <summary>
      /// These explicit members map IXLTimeSeriesParamsSvcView onto this record's items and are
      /// visible only through the interface. Most forward to the public property of the same name;
      /// IsSnapshot comes from Base, and Aggregation returns AggregationType.
      /// </summary>
      TEnumView<Enums.EFill> IXLTimeSeriesParamsSvcView.Fill { get { return Fill; } }
      TEnumView<Enums.EMergeOption> IXLTimeSeriesParamsSvcView.TimelineMerge { get { return TimelineMerge; } }
      /// <summary>
      /// Interface code that walks SymbolList receives the formula strings stored in Formulas.
      /// </summary>
      TStringArrayView IXLTimeSeriesParamsSvcView.SymbolList { get { return Formulas; } }
      /// <summary>
      /// This record has no per-symbol field list, so a list view over FlatHandle.Null is returned,
      /// bound to no record.
      /// </summary>
      TFlatListView<TStringArray, TStringArrayView> IXLTimeSeriesParamsSvcView.SymbolFieldsList { get { return new TFlatListView<TStringArray, TStringArrayView>(FlatHandle.Null); } }
      TEnumView<Enums.EAggregation> IXLTimeSeriesParamsSvcView.Aggregation { get { return AggregationType; } }
      TScalarView<int> IXLTimeSeriesParamsSvcView.AggregationCount { get { return AggregationCount; } }
      TStringView IXLTimeSeriesParamsSvcView.IntradayTimeRange { get { return IntradayTimeRange; } }
      TStringView IXLTimeSeriesParamsSvcView.DayOfWeek { get { return DayOfWeek; } }
      TStringView IXLTimeSeriesParamsSvcView.Months { get { return Months; } }
      XLTimeSeriesPeriodView IXLTimeSeriesParamsSvcView.StartPeriod { get { return StartPeriod; } }
      XLTimeSeriesPeriodView IXLTimeSeriesParamsSvcView.EndPeriod { get { return EndPeriod; } }
      /// <summary>
      /// DateType likewise has no item in this record and returns an enum view over
      /// FlatHandle.Null.
      /// </summary>
      TEnumView<Enums.ETimeRefType> IXLTimeSeriesParamsSvcView.DateType { get { return new TEnumView<Enums.ETimeRefType>(FlatHandle.Null); } }
      /// <summary>
      /// The decoder is given this view, and with it the same handle the other members read from.
      /// </summary>
      XLTimeSeriesPeriodDecoder IXLTimeSeriesParamsSvcView.DecodePeriod() { return new XLTimeSeriesPeriodDecoder(this); }
   }
}
