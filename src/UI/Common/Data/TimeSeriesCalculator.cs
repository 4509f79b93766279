/*
 * Builds an *H topic string from five parameters, takes a new ID and subscribes itself. Listeners
 * receive results when the inherited Value is set.
 */
using System;

namespace UI.Common.Data
{
	public class TimeSeriesCalculator : TopicCalculator 
	{
		public override void CalculateValue(System.Collections.Generic.List<Interfaces.IExpValue> parameters)
		{
			// The list must hold at least five items; any extra items are ignored.
			CalculateValue(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]);
		}

    /**
     * Retrieve TimeSeriesC values
     * 
     * The parameter list is as follows.<p />
     * 
     * 0: symbol<p />
     * 1: field<p />
     * 2: aggregation<p />
     * 3: starting index<p />
     * 4: index<p />
     */
		public void CalculateValue(Interfaces.IExpValue symbol, Interfaces.IExpValue field, 
			Interfaces.IExpValue aggregation, Interfaces.IExpValue start, Interfaces.IExpValue index)
		{
			// Null parameters become empty strings. AsString gives the raw object text, so an
			// error value contributes its message without the "Error: " prefix that ToString adds.
			var symbolString = symbol != null ? symbol.AsString : string.Empty;
			var fieldString = field != null ? field.AsString : string.Empty;
			var aggregationString = aggregation != null ? aggregation.AsString : string.Empty;
			var startString = start != null ? start.AsString : string.Empty;
			var indexString = index != null ? index.AsString : string.Empty;

			var topicString = String.Format("*H({0}, {1}, {2}, {3}, {4})", symbolString, fieldString, aggregationString, startString, indexString);
			Topic = topicString;
			ID = GetNextID();

			TopicCalculatorRTDManager.Instance.Subscribe(this.ID, this);
			// Debug.WriteLine runs only in builds that define DEBUG.
			System.Diagnostics.Debug.WriteLine("H Calc Subscribe: " + topicString + ", " + ID.ToString());
		}

	}
}
