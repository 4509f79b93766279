/*
 * Picks, once for each element type, a pair of text load/save routines and uses them to read and
 * write single values and lists. The static constructor matches T against a fixed set of
 * primitive, date/time and enum types and stores the matching pair in two static delegates; any
 * other type leaves both null, which IsResolved reports. Writing a list puts begin, per-item and
 * end markers around the items. Reading a list walks the begin marker, separator-delimited items
 * and the end marker inside a reader transaction that is committed only on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU
{
	public class StrLoadSaveProxy<T>
    {
		delegate bool DStrLoad(StrReader rd, out T value);
		delegate void DStrSave(StrWriter wr, T value);

		/// <summary>
		/// Check this before Save or Load: for an unsupported T both delegates are null, so
		/// invoking them throws a NullReferenceException.
		/// </summary>
		static public bool IsResolved => ourStrLoad != null && ourStrSave != null;

		static public void Save(StrWriter wr, T value)
		{
			ourStrSave(wr, value);
		}

		static public bool Load(StrReader rd, out T value)
		{
			return ourStrLoad(rd, out value);
		}

		static public void SaveList(StrWriter wr, int count, Func<int, T> cbGetItem)
		{
			StrLoadSave.BeginList(wr);

			for (int i = 0; i < count; i++)
			{
				T item = cbGetItem(i);
				StrLoadSave.BeginListItem(wr, i);
				StrLoadSaveProxy<T>.Save(wr, item);
			}

			StrLoadSave.EndList(wr);
		}

		static public void SaveList(StrWriter wr, Core.ICoreArrayViewT<T> arr)
		{
			SaveList(wr, arr.Count, arr.GetAt);
		}

		static public bool LoadList(StrReader rd, Action<T> cbItem)
		{
			using (var tr = rd.Begin())
			{
				// Every early false return skips Commit, so the transaction is disposed without
				// being committed.
				if (!rd.Skip(StrUtil.TListBegin)) return false;

				bool isFirstItemReading = true;

				// Expected token order is begin, item, separator, item, …, end; a begin followed
				// directly by end gives no callbacks and returns true.
				while (!rd.Skip(StrUtil.TListEnd))
				{
					// The first item has no leading separator; each later item must be preceded by
					// one, or the load fails.
					if (isFirstItemReading)
					{
						isFirstItemReading = false;
					}
					else
					{
						if (!rd.Skip(StrUtil.TListSeparator)) return false;
					}

					if (!StrLoadSaveProxy<T>.Load(rd, out T vtmp)) return false;

					// Items reach the callback as soon as they parse, so if a later item fails,
					// earlier ones have already been delivered.
					cbItem(vtmp);
				}

				tr.Commit();
				return true;
			}
		}

		static public bool LoadList(StrReader rd, List<T> result)
		{
			return LoadList(rd, (item) =>
			{
				result.Add(item);
			});
		}

		/// <summary>
		/// On failure the out array is null rather than empty; the array is built only after the
		/// whole list has been read.
		/// </summary>
		static public bool LoadList(StrReader rd, out T [] result)
		{
			var list = new List<T>();
			if (!LoadList(rd, list))
			{
				result = null;
				return false;
			}
			result = list.ToArray();
			return true;
		}

		static StrLoadSaveProxy()
		{
			var type = typeof(T);
			if (type == typeof(bool))
			{
				ourStrLoad = StrLoadSave.TBool.LoadT<T>; ourStrSave = StrLoadSave.TBool.SaveT<T>;
			}
			else if (type == typeof(ulong))
			{
				ourStrLoad = StrLoadSave.TULong.LoadT<T>; ourStrSave = StrLoadSave.TULong.SaveT<T>;
			}
			else if (type == typeof(long))
			{
				ourStrLoad = StrLoadSave.TLong.LoadT<T>; ourStrSave = StrLoadSave.TLong.SaveT<T>;
			}
			else if (type == typeof(int))
			{
				ourStrLoad = StrLoadSave.TInt.LoadT<T>; ourStrSave = StrLoadSave.TInt.SaveT<T>;
			}
			else if (type == typeof(short))
			{
				ourStrLoad = StrLoadSave.TShort.LoadT<T>; ourStrSave = StrLoadSave.TShort.SaveT<T>;
			}
			else if (type == typeof(byte))
			{
				ourStrLoad = StrLoadSave.TByte.LoadT<T>; ourStrSave = StrLoadSave.TByte.SaveT<T>;
			}
			else if (type == typeof(double))
			{
				ourStrLoad = StrLoadSave.TDouble.LoadT<T>; ourStrSave = StrLoadSave.TDouble.SaveT<T>;
			}
			else if (type == typeof(Date))
			{
				ourStrLoad = StrLoadSave.TDate.LoadT<T>; ourStrSave = StrLoadSave.TDate.SaveT<T>;
			}
			else if (type == typeof(TimeSpan))
			{
				ourStrLoad = StrLoadSave.TTimeSpan.LoadT<T>; ourStrSave = StrLoadSave.TTimeSpan.SaveT<T>;
			}
			else if (type == typeof(DateTime))
			{
				ourStrLoad = StrLoadSave.TDateTime.LoadT<T>; ourStrSave = StrLoadSave.TDateTime.SaveT<T>;
			}
			else if (type.IsEnum)
			{
				// Any enum type falls here and uses a generic routine parameterised on that enum
				// type itself.
				ourStrLoad = StrLoadSave.TEnum<T>.LoadT<T>; ourStrSave = StrLoadSave.TEnum<T>.SaveT<T>;
			}
			else
			{
				ourStrLoad = null; ourStrSave = null;
			}
		}

		static private DStrLoad ourStrLoad;
		static private DStrSave ourStrSave;
    }
}
