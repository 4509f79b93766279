using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

namespace com.dallezo.marketcenter.factset
{
	/// <summary>
	/// Provides the FactSet fields of the records. The fields come from the initial property
	/// "factset.fields": entries split by ';', each
	/// "name,abbreviated,display,type,dataSetIndex,typeMask,request" (type: double, int, string or
	/// date; see FactSetManager.parseFields). No data source for the values is part of the
	/// session, so the fields stay without value.
	/// </summary>
	public class FactSetProvider : AdditionalRecordFieldValuesProvider
	{
		private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(FactSetProvider));

		private readonly List<ActiveField> myFields = new List<ActiveField>();
		private readonly HashSet<ActiveField> myProvidedFields = new HashSet<ActiveField>();

		public FactSetProvider(Dictionary<string, string> properties)
		{
			FactSetField.ResetOrdinals();
			string definitions;
			if (!properties.TryGetValue("factset.fields", out definitions))
				return;
			foreach (string entry in definitions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = entry.Split(',');
				if (parts.Length != 7)
				{
					logger.warn("FactSet field definition skipped: " + entry);
					continue;
				}
				FactSetManager.FieldParseResult result = FactSetManager.parseFields(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(),
					TypeFor(parts[3].Trim()), int.Parse(parts[4].Trim()), parts[5].Trim(), parts[6].Trim());
				myFields.AddRange(result.OriginFields);
				myFields.AddRange(result.Fields);
				myFields.AddRange(result.DateFields);
				foreach (ActiveField field in result.Fields)
					myProvidedFields.Add(field);
				foreach (ActiveField field in result.DateFields)
					myProvidedFields.Add(field);
			}
		}

		private static Type TypeFor(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "int": return typeof(int?);
				case "string": return typeof(string);
				case "date": return typeof(DateTime?);
				default: return typeof(double?);
			}
		}

		public virtual void AddProvidedField(ActiveField field)
		{
			if (myProvidedFields.Add(field))
				myFields.Add(field);
		}

		/// <summary>Origin, derivative, value and date fields, in that order per definition.</summary>
		public virtual ActiveField[] AllFields => myFields.ToArray();

		public virtual ActiveField[] AllProvidedFields => new List<ActiveField>(myProvidedFields).ToArray();

		public virtual int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			return Price.undefinedInt;
		}

		public virtual double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			return Price.undefined;
		}

		public virtual object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			return null;
		}

		public virtual bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot)
		{
			return false;
		}

		public virtual void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot)
		{
		}

		public virtual void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot)
		{
		}

		public virtual void Dispose()
		{
			myFields.Clear();
			myProvidedFields.Clear();
		}
	}
}
