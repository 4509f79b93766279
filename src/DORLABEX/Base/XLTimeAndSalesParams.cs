/*
 * Defines the time-and-sales request parameters as a flat record, with symbol lists, filter
 * strings, time-range settings and a shared base block, plus a view struct that reads each item
 * from a record reached through a FlatHandle. The class constructor lays out the items through
 * AutoInit and then writes the defaults. The view holds only the handle and forwards every
 * property to the matching member of one static instance of the class, so a new item needs both a
 * member on the class and a matching property on the view.
 */
using System;
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeAndSalesParams : TFlatRecordT<XLTimeAndSalesParamsView>, IXLBaseParams
	{
		/// <summary>
		/// Exposed through Base; the constructor writes Precision and IsSnapshot into it right
		/// after AutoInit.
		/// </summary>
		XLBaseParams myBase;

		public TStringArray SymbolList;
		public TFlatList<TStringArray, TStringArrayView> SymbolFieldsList;

		public TString View, Start, End, Count, PriceFilter, ValueFilter, SizeFilter, BrokerID;
		public TScalar<int> TypeFilter;
		public TString ConditionsFilter, ConditionsLogic;

		public TString ClientID;

		/// <summary>
		/// Each period groups Delta, Bars and Period members, all given defaults in the
		/// constructor.
		/// </summary>
		public TimeAndSalesPeriod StartPeriod, EndPeriod;
		
		public TString TimeRangeFromStr, TimeRangeToStr;

		public TScalar<int> TimeRangeBars;

		public TScalar<bool> ShowSymbolDescriptions;
		public TStringArray SymbolDescriptionList;
		
		public XLTimeAndSalesParams() : base((ushort)EUserType.XLTimeAndSalesParams)
		{
			AutoInit();

			View.Set("LONG");
			ConditionsLogic.Set("OR");

			// Default start is Delta -5 with Minute aggregation and Bars at Int32.MinValue; the
			// end uses Day aggregation with the same Bars value and no Delta set here.
			StartPeriod.Delta.Set(-5);
			StartPeriod.Bars.Set(Int32.MinValue);
			StartPeriod.Period.Set(EAggregation.Minute);

			EndPeriod.Bars.Set(Int32.MinValue);
			EndPeriod.Period.Set(EAggregation.Day);

			// The shared base block defaults to precision 3 and snapshot mode.
			Base.Precision.Set(3);
			Base.IsSnapshot.Set(true);

			ShowSymbolDescriptions.Set(true);
		}

		public override XLTimeAndSalesParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeAndSalesParamsView(flatHandle);
		}

		public override XLTimeAndSalesParamsView GetView()
		{
			return new XLTimeAndSalesParamsView(GetHandle());
		}

		public XLBaseParams Base
		{
			get { return myBase; }
		}
	}

	public struct XLTimeAndSalesParamsView : IXLBaseParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// One instance shared by all views; its members turn myHandle into views of each item, and
		/// constructing it runs the defaults above once.
		/// </summary>
		static XLTimeAndSalesParams ourRecord = new XLTimeAndSalesParams();
		
		public XLTimeAndSalesParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		/// <summary>
		/// Unlike the other properties, Base goes through the class's Base property rather than a
		/// public field.
		/// </summary>
		public XLBaseParamsView Base
		{
			get { return ourRecord.Base.GetRecordItemView(myHandle); }
		}

		public TStringArrayView SymbolList
		{
			get { return ourRecord.SymbolList.GetRecordItemView(myHandle); }
		}

		public TFlatListView<TStringArray, TStringArrayView> SymbolFieldsList
		{
			get { return ourRecord.SymbolFieldsList.GetRecordItemView(myHandle); }
		}

		public TStringView View
		{
			get { return ourRecord.View.GetRecordItemView(myHandle); }
		}

		public TStringView Start
		{
			get { return ourRecord.Start.GetRecordItemView(myHandle); }
		}

		public TStringView End
		{
			get { return ourRecord.End.GetRecordItemView(myHandle); }
		}

		public TStringView Count
		{
			get { return ourRecord.Count.GetRecordItemView(myHandle); }
		}

		public TStringView PriceFilter
		{
			get { return ourRecord.PriceFilter.GetRecordItemView(myHandle); }
		}

		public TStringView ValueFilter
		{
			get { return ourRecord.ValueFilter.GetRecordItemView(myHandle); }
		}

		public TStringView SizeFilter
		{
			get { return ourRecord.SizeFilter.GetRecordItemView(myHandle); }
		}

		public TStringView BrokerID
		{
			get { return ourRecord.BrokerID.GetRecordItemView(myHandle); }
		}

		public TScalarView<int> TypeFilter
		{
			get { return ourRecord.TypeFilter.GetRecordItemView(myHandle); }
		}

		public TStringView ConditionsFilter
		{
			get { return ourRecord.ConditionsFilter.GetRecordItemView(myHandle); }
		}

		public TStringView ConditionsLogic
		{
			get { return ourRecord.ConditionsLogic.GetRecordItemView(myHandle); }
		}

		public TStringView ClientID
		{
			get { return ourRecord.ClientID.GetRecordItemView(myHandle); }
		}

		public TimeAndSalesPeriodView StartPeriod
		{
			get { return ourRecord.StartPeriod.GetRecordItemView(myHandle); }
		}

		public TimeAndSalesPeriodView EndPeriod
		{
			get { return ourRecord.EndPeriod.GetRecordItemView(myHandle); }
		}

		public TStringView TimeRangeFromStr
		{
			get { return ourRecord.TimeRangeFromStr.GetRecordItemView(myHandle); }
		}

		public TStringView TimeRangeToStr
		{
			get { return ourRecord.TimeRangeToStr.GetRecordItemView(myHandle); }
		}

		public TScalarView<int> TimeRangeBars
		{
			get { return ourRecord.TimeRangeBars.GetRecordItemView(myHandle); }
		}

		public TScalarView<bool> ShowSymbolDescriptions
		{
			get { return ourRecord.ShowSymbolDescriptions.GetRecordItemView(myHandle); }
		}

		public TStringArrayView SymbolDescriptionList
		{
			get { return ourRecord.SymbolDescriptionList.GetRecordItemView(myHandle); }
		}
	}
}
