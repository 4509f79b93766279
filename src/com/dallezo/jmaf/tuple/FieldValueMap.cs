/*
 * Keeps a record's field values in a Hashtable keyed by ActiveField, seeded per field type with an
 * unbound value so that reads can tell missing data from real data. The writers check the field's
 * declared type, and the WriteBoundField overloads also drop unbound input so that it cannot
 * overwrite a known value. The static IsUnbound, IsClear and IntTo helpers define those sentinels
 * for each type and convert raw ints into doubles, prices and times.
 */
namespace com.dallezo.jmaf.tuple
{
	using System;
	using System.Collections;
	using CommonUtility;
	using Price = com.dallezo.jmaf.util.Price;

	public class FieldValueMap
	{
		/// <summary>
		/// The UNBOUND and CLEAR constants alias the same Price values, so IsUnbound(int) and
		/// IsClear(int) hold for the same int.
		/// </summary>
		public static readonly int INT_UNBOUND = Price.undefinedInt;
		public static readonly int INT_CLEAR = Price.undefinedInt;
		public static readonly double DBL_UNBOUND = Price.undefined;
		public static readonly double DBL_CLEAR = Price.undefined;

		/// <summary>
		/// Values of the record's TYPE field, the symbol type codes of DalleZo.Avalanche.SymbolType.
		/// </summary>
		public const int FUTURES_TYPE = DalleZo.Avalanche.SymbolType.FUTURE;
		public const int SPREAD_TYPE = DalleZo.Avalanche.SymbolType.SPREAD;
		public const int SPOT_TYPE = DalleZo.Avalanche.SymbolType.FOREX;

		protected internal Hashtable myMap = new Hashtable();

		/// <summary>
		/// Field types not listed below get no entry, so ContainsField is false for them and
		/// ReadField returns null.
		/// </summary>
		public FieldValueMap(ActiveField[] fields)
		{
			Param.Check(fields != null);
			
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Type == typeof(int))
				{
					myMap[fields[i]] = INT_UNBOUND;
				}
				else if (fields[i].Type == typeof(long))
				{
					myMap[fields[i]] = (long) INT_UNBOUND;
				}
				else if (fields[i].Type == typeof(double))
				{
					myMap[fields[i]] = DBL_UNBOUND;
				}
				else if (fields[i].Type == typeof(Price))
				{
					myMap[fields[i]] = new Price(DBL_UNBOUND);
				}
				else if (fields[i].Type == typeof(System.DateTime))
				{
					myMap[fields[i]] = new System.DateTime(0);
				}
				else if (fields[i].Type == typeof(string))
				{
					myMap[fields[i]] = "";
				}
				else if (fields[i].Type == typeof(bool))
				{
					myMap[fields[i]] = false;
				}
			}
		}

		public FieldValueMap(FieldValueMap other)
		{
			// Hashtable.Clone is shallow, so both maps share the same key and value objects, such
			// as Price instances.
			myMap = (Hashtable) other.myMap.Clone();
		}

		public virtual FieldValueMap To
		{
			set
			{
				myMap = (Hashtable) value.myMap.Clone();
			}
			
		}

		/// <summary>
		/// Keys present in other overwrite values here; keys only in this map keep their values.
		/// </summary>
		public virtual void MergeIn(FieldValueMap other)
		{
			System.Collections.IEnumerator it = other.myMap.Keys.GetEnumerator();
			while (it.MoveNext())
			{
				object key = it.Current;
				myMap[key] = other.myMap[key];
			}
		}

		public virtual void WriteField(ActiveField field, int value)
		{
			Param.Check(field != null);
			Param.Check(field.Type == typeof(int));
			
			myMap[field] = value;
		}
		
		public virtual void WriteField(ActiveField field, double value)
		{
			Param.Check(field != null);
			Param.Check(field.Type == typeof(double));
			
			myMap[field] = value;
		}
		
		public virtual void WriteField(ActiveField field, Object value)
		{
			Param.Check(field != null);
			Param.Check(value == null || field.Type == value.GetType());
			
			myMap[field] = value;
		}

		/// <summary>
		/// An unbound input is skipped, leaving any earlier value in place.
		/// </summary>
		public virtual void WriteBoundField(ActiveField field, int value)
		{
			Param.Check(field != null);
			Param.Check(field.Type == typeof(int));
			
			if (!IsUnbound(value))
			{
				myMap[field] = value;
			}
		}
		
		public virtual void WriteBoundField(ActiveField field, Price value)
		{
			Param.Check(field != null);
			Param.Check(value == null || field.Type == typeof(Price));
			
			double pv = value.Value;
			// Writes only when the price is neither unbound (NaN) nor clear (infinite).
			if (!IsUnbound(pv) && !IsClear(pv))
			{
				myMap[field] = value;
			}
		}
		
		public virtual void WriteBoundField(ActiveField field, System.DateTime value)
		{
			Param.Check(field != null);
			Param.Check(field.Type == typeof(System.DateTime));
			
			if (!IsUnbound(value))
			{
				myMap[field] = value;
			}
		}
		
		public virtual void WriteBoundField(ActiveField field, System.String value)
		{
			Param.Check(field != null);
			Param.Check(value == null || field.Type == typeof(System.String));
			
			if (!IsUnbound(value))
			{
				myMap[field] = value;
			}
		}
		
		public virtual int ReadIntField(ActiveField field)
		{
			Param.Check(field != null);
			Param.Check(field.Type == typeof(int));
			
			object value = myMap[field];
			if (value == null)
			{
				return INT_UNBOUND;
			}
			return (int) value;
		}
		
		/// <summary>
		/// Unlike the other readers, this one does not check the field's type; it accepts a stored
		/// double or Price, and any other stored type reads as Price.undefined.
		/// </summary>
		public virtual double ReadDoubleField(ActiveField field)
		{
			object value = myMap[field];
			if (value == null)
			{
				return DBL_UNBOUND;
			}
			else if (value is double)
			{
				return (double) value;
			}
			else if (value is Price)
			{
				return ((Price) value).Value;
			}
			else
			{
				return Price.undefined;
			}
		}
		
		public virtual object ReadField(ActiveField field)
		{
			Param.Check(field != null);
			return myMap[field];
		}
		
		/// <summary>
		/// The order follows the Hashtable's key order, not the order given to the constructor.
		/// </summary>
		public virtual ActiveField[] Fields
		{
			get
			{
				System.Collections.IEnumerator it = myMap.Keys.GetEnumerator();
				ActiveField[] fields = new ActiveField[myMap.Count];
                int i = 0;
				while (it.MoveNext())
				{
					fields[i++] = (ActiveField) it.Current;
				}

				return fields;
			}
		}

		public virtual bool ContainsField(ActiveField field)
		{
			return myMap.ContainsKey(field);
		}

		public static bool IsUnbound(double value)
		{
			return Double.IsNaN(value);
		}
		
		public static bool IsUnbound(int value)
		{
			return (value == INT_UNBOUND);
		}
		
		public static bool IsUnbound(long value)
		{
			return (value == INT_UNBOUND);
		}
		
		/// <summary>
		/// Zero ticks matches the new DateTime(0) seed that the constructor and IntToDateTime use.
		/// </summary>
		public static bool IsUnbound(System.DateTime value)
		{
			return (value.Ticks == 0);
		}
		
		public static bool IsUnbound(System.String value)
		{
			return value.Equals("");
		}
		
		public static bool IsClear(double value)
		{
			return Double.IsInfinity(value);
		}
		
		public static bool IsClear(int value)
		{
			return (value == INT_CLEAR);
		}
		
		public static bool IsClear(long value)
		{
			return (value == INT_CLEAR);
		}

		/// <summary>
		/// The sentinel maps to DBL_UNBOUND; other ints widen unchanged, so 42 gives 42.0.
		/// </summary>
		public static double IntToDouble(int value)
		{
			if (IsUnbound(value))
			{
				return DBL_UNBOUND;
			}
			else if (IsClear(value))
			{
				return DBL_CLEAR;
			}
			else
			{
				return value;
			}
		}

		/// <summary>
		/// The value counts seconds from 1970-01-01, so 86400 gives 1970-01-02. Sentinels and
		/// negative values give DateTime(0), which IsUnbound(DateTime) recognizes.
		/// </summary>
		public static System.DateTime IntToDateTime(int value)
		{
			if (IsUnbound(value) || IsClear(value) || value < 0)
				return new System.DateTime(0);
			return new System.DateTime(1970, 1, 1) + TimeSpan.FromSeconds(value);
		}
		
		public static Price IntToPrice(int value)
		{
			return new Price(IntToDouble(value));
		}
	}
}
