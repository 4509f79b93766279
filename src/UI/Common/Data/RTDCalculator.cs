/*
 * Subscribes with the caller's expression text as the topic and takes a fresh ID on each call.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
	public class RTDCalculator : TopicCalculator 
	{
		public override void CalculateValue(List<Interfaces.IExpValue> parameters)
		{
			CalculateValue(parameters[0]);
		}

    /**
     * Retrieve RTD data source.
     * 
     * The parameters is as follows.<p />
     * 
     * 0: topic<p />
     */
		public void CalculateValue(Interfaces.IExpValue expression)
		{
			// The topic is the value's display text, so a Double is written in the current
			// culture's format.
			string topicString = expression.ToString();
			Topic = topicString;
			ID = GetNextID();
			TopicCalculatorRTDManager.Instance.Subscribe(this.ID, this);
		}
	}
}
