/*
 * Supplies a chart data source for one symbol under a time template. Init casts the kit to its
 * time-series and symbol-info facets, fetches the series, name, format and offset, hands them to
 * SetAll and then releases its own references. ChangeSymbolTo reruns Init and raises SymbolChanged
 * unless neither the symbol nor the template entry would change. SetSymbol and SetTimeTemplate
 * route through ChangeSymbolTo, first wrapping the properties in a SimpleTimeSeriesProperties that
 * carries the template and follows parent changes. Serialization stores the symbol and template,
 * and the deserializing constructor rebuilds everything from a kit and properties passed in the
 * streaming context.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using CommonUtility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts
{
	[Serializable]
	public class SymbolChartDataSource : ChartDataSourceBase, ISerializable, IDeserializationCallback, TimeTemplateUser
	{
		private SymbolName mySymbol;
		private string myTimeTemplate;
		private TimeTemplateEntry myTimeTemplateEntry;
		/// <summary>
		/// The template wrapper built by WrapWithTemplate and the parent properties it listens to;
		/// neither is serialized.
		/// </summary>
		[NonSerialized] private TimeSeriesProperties myParentProperties;
		[NonSerialized] private SimpleTimeSeriesProperties myTemplateProperties;

		public SymbolChartDataSource(SymbolName symbol, TimeSeriesProperties properties, Kit kit)
		{
			Init(symbol,properties,kit);
		}

		[field:NonSerialized] public event SymbolChartDataSourceSymbolChanged SymbolChanged;

		private void Init(SymbolName symbol, TimeSeriesProperties properties, Kit kit)
		{
			// The kit must implement both facets, otherwise these casts throw
			// InvalidCastException.
			TimeSeriesFacet timeSeriesFacet = (TimeSeriesFacet)kit;
			SymbolInfoFacet symbolInfo = (SymbolInfoFacet)kit;

			mySymbol = symbol;
			myTimeTemplate = properties.TimeTemplate;
			// The entry may be null; GetNameAsDisplayed and ChangeSymbolTo both allow for that.
			myTimeTemplateEntry = TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeTemplate,properties.Aggregation);

			TimeSeries timeSeries = timeSeriesFacet.GetTimeSeriesFor(symbol, properties);
			ErgonomicName ergonomicName = symbolInfo.GetErgonomicNameFor(symbol);
			LiveFormatDef formatDef = symbolInfo.GetFormatDefFor(symbol);
			TimeZoneOffset timeZoneOffset = symbolInfo.GetTimeZoneOffsetFor(symbol);

			SetAll(timeSeries, formatDef, ergonomicName, timeZoneOffset);

			// The references returned by the facet calls are released once SetAll has been given
			// the objects.
			timeSeries.DecrementRefCount();
			ergonomicName.DecrementRefCount();
			formatDef.DecrementRefCount();
			timeZoneOffset.DecrementRefCount();
		}

		public SymbolName SymbolName
		{
			get
			{
				return mySymbol;
			} 
		}

		/// <summary>
		/// As-entered kinds return the raw symbol text, displayed kinds use the ergonomic name plus
		/// the template entry, and every other kind gives an empty string.
		/// </summary>
		public override string GetName(KindOfName kind)
		{
			switch (kind)
			{
				case KindOfName.ShortAsEntered:
				case KindOfName.LongAsEntered:
					return mySymbol.Value;
				case KindOfName.ShortAsDisplayed:
					return GetNameAsDisplayed(false);
				case KindOfName.LongAsDisplayed:
					return GetNameAsDisplayed(true);
				case KindOfName.Common:
					return "";
				case KindOfName.Individual:
					return ""; 
				default:
					return "";
			}
		}

		private string GetNameAsDisplayed(bool longName = false)
		{
			ErgonomicName erg = GetErgonomicName();
			// For example, short name ABC with an entry whose text is X gives "ABC X", and with a
			// null entry gives "ABC".
			string ret = (longName ? erg.LongName : erg.ShortName) + (myTimeTemplateEntry == null ? "" : " " + myTimeTemplateEntry.ToString());
			erg.DecrementRefCount();
			return ret;
		}

		public override bool IsAggregationSpecific()
		{
			return false;
		}

		public override bool IsWithDefaultField()
		{
			return true;
		}

		public override bool DependsOn(ChartDataSource chartDataSource)
		{
			return chartDataSource == this;
		}

		/// <summary>
		/// True only when the series' aggregation is intraday; the reference taken to check this is
		/// released before returning.
		/// </summary>
		public override bool TimeSeriesHasFirstTime
		{
			get
			{
				TimeSeries ts = GetTimeSeries();
				bool ret = ts.GetAggregation().IsIntraday;
				ts.DecrementRefCount();
				return ret;
			}
		}

		public string TimeTemplate
		{
			get
			{
				return myTimeTemplate;
			}
		}

		public string TimeTemplateEntryDescription
		{
			get
			{
				if(myTimeTemplateEntry == null)
					return null;

				return myTimeTemplateEntry.ToString();
			}
		}
		/// <summary>
		/// Changes to a new symbol. If the new symbol and time template are the same as the old ones then no change occurs. 
		/// </summary>
		/// <param name="symbol">the new symbol</param>
		/// <param name="kit">the kit supplying the time series and symbol information</param>
		/// <param name="properties">the aggregation properties of this item</param>
		public void ChangeSymbolTo(SymbolName symbol, Kit kit, TimeSeriesProperties properties)
		{
			// The && parts bind before the ||, so an unchanged symbol and template still return
			// early only when the template is null, when both the old and new entries are null, or
			// when the old entry equals the new one. A template whose entry differs under the new
			// aggregation falls through to Init.
			if (symbol == mySymbol && properties.TimeTemplate == myTimeTemplate)
			{
				if (myTimeTemplate == null || myTimeTemplateEntry == null && TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeTemplate, properties.Aggregation) == null
					|| (myTimeTemplateEntry != null && myTimeTemplateEntry.IsEqual(TimeTemplatesManager.Instance.GetEntryForTemplate(myTimeTemplate, properties.Aggregation))))
						return;
			}

			Init(symbol, properties, kit);
			// Raised after Init, carrying the arguments of this change.
			if(SymbolChanged != null)
				SymbolChanged(symbol, properties, kit);
		}
		/// <summary>
		/// With no current template, the properties pass through unchanged, so the template comes
		/// from the properties themselves.
		/// </summary>
		public void SetSymbol(SymbolName newSymbol, Kit kit, TimeSeriesProperties properties)
		{
			// The current template is kept across a symbol change by wrapping the properties;
			// the wrapper is reused or the previous one detached, so handlers do not pile up.
			if(myTimeTemplate != null)
			{
				properties = WrapWithTemplate(properties, myTimeTemplate);
			}
			ChangeSymbolTo(newSymbol, kit, properties);
		}

		private TimeSeriesProperties WrapWithTemplate(TimeSeriesProperties properties, string template)
		{
			// The existing wrapper is reused only for the same parent object, the same template
			// and the same aggregation.
			if(myTemplateProperties != null && myParentProperties == properties && myTemplateProperties.TimeTemplate == template && myTemplateProperties.Aggregation == properties.Aggregation)
				return myTemplateProperties;
			// Detaches the previous wrapper from its old parent before a new one replaces it.
			if(myTemplateProperties != null && myParentProperties != null)
				myParentProperties.TimeSeriesPropertiesChangedEvent -= myTemplateProperties.OnParentTimeSeriesPropertiesChanged;
			SimpleTimeSeriesProperties ntsp = new SimpleTimeSeriesProperties(properties.Aggregation, template);
			// The new wrapper subscribes to the parent so that later parent changes reach it.
			properties.TimeSeriesPropertiesChangedEvent += ntsp.OnParentTimeSeriesPropertiesChanged;
			myParentProperties = properties;
			myTemplateProperties = ntsp;
			return ntsp;
		}

		/// <summary>
		/// A null template passes the caller's properties through unwrapped, so ChangeSymbolTo
		/// compares against their own TimeTemplate.
		/// </summary>
		public void SetTimeTemplate(string newTimeTemplate, Kit kit, TimeSeriesProperties properties)
		{
			if(newTimeTemplate != null)
			{
				properties = WrapWithTemplate(properties, newTimeTemplate);
			}
			ChangeSymbolTo(mySymbol, kit, properties);
		}

		/// <summary>
		/// Only the symbol text and the template name are written; the series and the other pieces
		/// are rebuilt through Init on load.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Symbol", mySymbol.ToString());
			info.AddValue("TimeTemplate",myTimeTemplate);
		}

		public SymbolChartDataSource(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The streaming context must carry an IDictionary holding the Kit under its type and
			// the properties under the key TimeSeriesProperties.
			IDictionary dictionary = (IDictionary) context.Context;
			Kit kit = (Kit) dictionary[typeof (Kit)];
			TimeSeriesProperties timeSeriesProperties = (TimeSeriesProperties) dictionary["TimeSeriesProperties"];
			SymbolName symbol = new SymbolName(info.GetString("Symbol"));
			// Data without a TimeTemplate entry makes GetString throw, which is caught here so the
			// parent properties are used as they are.
			try//for backwards compatibility
			{
				string tt = info.GetString("TimeTemplate");
				if(tt != null)
				{
					SimpleTimeSeriesProperties ntsp = new SimpleTimeSeriesProperties(timeSeriesProperties.Aggregation, tt);
					timeSeriesProperties.TimeSeriesPropertiesChangedEvent -= ntsp.OnParentTimeSeriesPropertiesChanged;
					timeSeriesProperties.TimeSeriesPropertiesChangedEvent += ntsp.OnParentTimeSeriesPropertiesChanged;
					timeSeriesProperties = ntsp;
				}
			}
			catch{}

			Init(symbol, timeSeriesProperties, kit);
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}

		protected override void OnDeserialization()
		{
			base.OnDeserialization();
		}
	}
}
