/*
 * Combines price, size, value, broker ID and condition filters, plus an optional tick-type filter,
 * into one test that passes only when every one of them passes. The string setters keep the
 * entered text for reading back and forward it to the matching sub-filter. Each sub-filter is
 * owned by this instance and is configured only through these properties. The condition filter is
 * rebuilt from the stored list text and the stored operation whenever either of them changes.
 */
using System;
using System.Collections.Generic;

using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesCommonFilter:TimeSalesFilterBase
	{
        private TimeSalesPriceFilter myPriceFilter = new TimeSalesPriceFilter();
        private TimeSalesSizeFilter mySizeFilter = new TimeSalesSizeFilter();
        private TimeSalesValueFilter myValueFilter = new TimeSalesValueFilter();
        private TimeSalesBrokerIdFilter myBrokerIdFilter = new TimeSalesBrokerIdFilter();
        private TimeSalesConditionFilter myConditionFilter = new TimeSalesConditionFilter();
        /// <summary>
        /// Condition names are joined with OR until ConditionFilterOperation is set.
        /// </summary>
        private TimeSalesConditionFilter.ConditionType myConditionFilterOperation = TimeSalesConditionFilter.ConditionType.OR;

        private System.String myPriceFilterValue;
        private System.String mySizeFilterValue;
        private System.String myValueFilterValue;
        private System.String myBrokerIdFilterValue;
        private System.String myConditionFilterList;

        private ITimeSalesFilter myTickTypeFilter = null;

        public override bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
        {
            // The && chain stops at the first failing sub-filter, so later ones are not evaluated
            // for that tick.
            bool result = myPriceFilter.IsCondition(timeSalesInfo, timeSalesProvider) &&
                          mySizeFilter.IsCondition(timeSalesInfo, timeSalesProvider) &&
                          myValueFilter.IsCondition(timeSalesInfo, timeSalesProvider) &&
                          myBrokerIdFilter.IsCondition(timeSalesInfo, timeSalesProvider) &&
                          myConditionFilter.IsCondition(timeSalesInfo, timeSalesProvider);
            // Without a tick-type filter, ticks of every type can pass.
            if (myTickTypeFilter != null)
            {
                result &= myTickTypeFilter.IsCondition(timeSalesInfo, timeSalesProvider);
            }
            return result;
        }

        public virtual String PriceFilterValue
		{
			get
			{
				return myPriceFilterValue;
			}
			set
			{
				myPriceFilterValue = value;
				myPriceFilter.FilterValue = value;
            }
		}

        public virtual String SizeFilterValue
		{
			get
			{
				return mySizeFilterValue;
			}
			set
			{
				mySizeFilterValue = value;
				mySizeFilter.FilterValue = value;
            }
		}

        public virtual String ValueFilterValue
        {
			get
			{
				return myValueFilterValue;
			}
			set
			{
				myValueFilterValue = value;
				myValueFilter.FilterValue = value;
            }
        }
		
        public virtual String BrokerIdFilterValue
        {
			get
			{
				return myBrokerIdFilterValue;
			}
			set
			{
				myBrokerIdFilterValue = value;
				myBrokerIdFilter.FilterValue = value;
            }
        }

        public virtual String ConditionFilterList
        {
            get
            {
                return myConditionFilterList;
            }
            set
            {
                myConditionFilterList = value;
                // Splits on commas and pipes and drops empty entries, so A,,B|C gives A, B and C.
                // The current operation is reapplied with the new list.
                myConditionFilter.SetFilterValues(new List<string>(myConditionFilterList.Split(new char[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries)), myConditionFilterOperation);
            }
        }

        public virtual String ConditionFilterOperation
        {
			get
			{
                return myConditionFilterOperation.ToString();
            }
			set
			{
                // Needs ConditionFilterList to have been set first, because the stored list text
                // is split again here with the new operation.
                myConditionFilterOperation = TimeSalesConditionFilter.ConditionType.Parse(value);
                myConditionFilter.SetFilterValues(new List<string>(myConditionFilterList.Split(new char[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries)), myConditionFilterOperation);
            }
        }

        public virtual ITimeSalesFilter TickTypeFilter
        {
            set
            {
                myTickTypeFilter = value;
            }
            get
            {
                return myTickTypeFilter;
            }
        }

        public virtual FormatDefinition FormatDefinition
        {
            set
            {
                // Only the price filter receives the format definition.
                myPriceFilter.FormatDefinition = value;
            }
        }
	}
}
