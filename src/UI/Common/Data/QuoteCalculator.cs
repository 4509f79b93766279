/*
 * Builds a *Q topic from a symbol and a column, takes a new ID and subscribes itself under that
 * ID.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
	public class QuoteCalculator : TopicCalculator 
	{
		public override void CalculateValue(List<Interfaces.IExpValue> parameters)
		{
			CalculateValue(parameters[0], parameters[1]);
		}

		/**
		 * Retrieve Q quotes data
		 * 
		 * The parameter list is as follows.<p />
		 * 
		 * 0: Symbol<p />
		 * 1: Column name<p />
		 */
		public void CalculateValue(Interfaces.IExpValue symbolName, Interfaces.IExpValue columnName)
		{
			string featherName = "Q";

			// String.Format calls each value's ToString, so ABC and Last give *Q(ABC, Last), and
			// an error value appears with its "Error: " prefix.
			string topicString = string.Format("*{0}({1}, {2})", featherName, symbolName, columnName);
			Topic = topicString;
			ID = GetNextID();
			TopicCalculatorRTDManager.Instance.Subscribe(this.ID, this);
		}
	}
}
