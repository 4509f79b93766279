/*
 * Stands in as an analytics record with no data: reads return the undefined int or double, or
 * null, HasValue is false, and listener calls and Dispose do nothing.
 */
namespace com.dallezo.jmaf.tuple
{
	using System;
	using Price = com.dallezo.jmaf.util.Price;

	public class EmptyAnalyticsRecord:AnalyticsRecord
	{
		
		//Method defs

		public virtual int ReadIntField(ActiveField field)
		{
			return Price.undefinedInt;
		}
		
		public virtual double ReadDoubleField(ActiveField field)
		{
			return Price.undefined;
		}
		
		public virtual System.Object ReadField(ActiveField field)
		{
			return null;
		}
		
		public virtual bool HasValue(ActiveField field)
		{
			return false;
		}
		
		public virtual void  AddAnalyticsRecordListener(AnalyticsRecordListener listener)
		{
		}
		
		public virtual void  RemoveAnalyticsRecordListener(AnalyticsRecordListener listener)
		{
		}
		
		public virtual void  Dispose()
		{
		}
	}
}
