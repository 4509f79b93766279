/*
 * Passes real-time values into calculators through one lazily created instance that maps
 * subscription handles to calculators. Subscribe registers a handle with RTDTopicManager, and
 * Unsubscribe releases it. Resolved values are wrapped as ExpValue on the matching calculator.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class TopicCalculatorRTDManager
    {
        private static TopicCalculatorRTDManager instance;
        public static TopicCalculatorRTDManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TopicCalculatorRTDManager();
                }
                return instance;
            }
        }


        private Dictionary<uint, TopicCalculator> myTopics = new Dictionary<uint, TopicCalculator>();
        private TopicCalculatorRTDManager()
        {
            // The handler is attached once, here, so all resolved values pass through this
            // instance.
            RTDTopicManager.Instance.ResolveValue += Instance_ResolveValue;
        }

        private void Instance_ResolveValue(uint subsHandle, object value)
        {
            TopicCalculator topicCalculator;
            // Unknown handles are ignored, and null or other value types leave Value unchanged.
            if (myTopics.TryGetValue(subsHandle, out topicCalculator))
            {
                if (value != null && value is double)
                {
                    topicCalculator.Value = new ExpValue((double)value, ExpressionValueType.Double);
                }
                else if (value != null && value is int)
                {
                    // An int is stored as LongInteger, like a long.
                    topicCalculator.Value = new ExpValue((int)value, ExpressionValueType.LongInteger);
                }
                else if (value != null && value is long)
                {
                    topicCalculator.Value = new ExpValue((long)value, ExpressionValueType.LongInteger);
                }
                else if (value != null && value is string)
                {
                    topicCalculator.Value = new ExpValue((string)value, ExpressionValueType.String);
                }
            }
        }

        public void Subscribe(uint id, TopicCalculator topicCalculator)
        {
            // Add throws on a duplicate id before RTDTopicManager is called.
            myTopics.Add(id, topicCalculator);

            RTDTopicManager.Instance.Subscribe(id, topicCalculator.Topic);
        }

        public void Unsubscribe(uint id, TopicCalculator topicCalculator)
        {
            // After removal, late values for this id fail the lookup and are dropped.
            myTopics.Remove(id);
            RTDTopicManager.Instance.Unsubscribe(id);
        }
    }
}
