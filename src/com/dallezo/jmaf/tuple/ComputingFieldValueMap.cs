/*
 * Adds derived values on top of FieldValueMap: days to expiry come from EXPIRATION, and net and
 * percent change come from LAST against a reference price. All other fields read through to the
 * base map.
 */
namespace com.dallezo.jmaf.tuple
{
	using System;
	
	public class ComputingFieldValueMap:FieldValueMap
	{
		public ComputingFieldValueMap(ActiveField[] fields):base(fields)
		{
		}
		
		public override int ReadIntField(ActiveField field)
		{
			CommonUtility.Param.Check(field != null);
            CommonUtility.Param.Check(field.Type == typeof(int?));
			// Days are the span to now truncated toward zero, so an expiry 2.9 days away reads as
			// 2; an unbound expiry or a negative count gives INT_UNBOUND.
			if ((System.Object) field == (System.Object) StandardActiveFields.DTE)
			{
				System.DateTime expir = (System.DateTime) ReadField(StandardActiveFields.EXPIRATION);
				if (IsUnbound(expir) || expir.Hour < 0)
				{
					return INT_UNBOUND;
				}
				
				int days = (int) (expir - System.DateTime.Now).TotalDays;
				if (days < 0)
				{
					return INT_UNBOUND;
				}
				
				return days;
			}

			return base.ReadIntField(field);
		}
		
		public override double ReadDoubleField(ActiveField field)
		{
			// The reference is OPEN for symbols starting with FX, else PREV_SETTLE. Percent change
			// is a fraction: last 105 and reference 100 give net 5 and 0.05. The inner reads go
			// through this override and fall to the base for LAST.
			if (field == StandardActiveFields.NET_CHANGE || field == StandardActiveFields.PERCENT_CHANGE)
			{
				string symbol = (string) ReadField(StandardActiveFields.SYMBOL);
				bool isFX = symbol != null && symbol.StartsWith("FX");
				double last = (double) ReadDoubleField(StandardActiveFields.LAST);
				double prev = (double) ReadDoubleField(isFX ? StandardActiveFields.OPEN : StandardActiveFields.PREV_SETTLE);
				double net = last - prev;
				if (field == StandardActiveFields.NET_CHANGE)
				{
					return net;
				}
				else
				{
					return net / prev;
				}
			}

			return base.ReadDoubleField(field);
		}

		public override object ReadField(ActiveField field)
		{
			return base.ReadField(field);
		}
	}
}
