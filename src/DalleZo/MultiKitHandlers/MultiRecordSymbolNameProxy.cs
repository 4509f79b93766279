/*
 * Wraps a kit's record so that SymbolName-valued fields read back with the kit's prefix; every
 * other field comes back as the base record returns it.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.MultiKitHandlers
{
	internal class MultiRecordSymbolNameProxy : RecordProxy
	{
		string myKitId;

		public MultiRecordSymbolNameProxy(Record baseRecord, string kitId) : base(baseRecord)
		{
			myKitId = kitId;
			if ( myKitId != null && myKitId.Length == 0 )
				myKitId = null;
		}

		public override object ReadField(RecordField field)
		{
			object o = base.ReadField(field);

			// Example: kit id "BB" and field value "XYZ" give "BB@XYZ". A null or empty id leaves
			// the value as the kit returned it.
			if (myKitId != null && o != null && field.FieldType == typeof(SymbolName))
			{
				SymbolName symbolName = (SymbolName)o;

				return 
					new SymbolName (myKitId + "@" + symbolName.Decoded);
			}

			return o;
		}
	}
}
