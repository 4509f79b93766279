using System;
using System.Collections;

namespace DalleZo.Avalanche.RecordSuite {

	/// <summary>
	/// A cache of recently used IRecordFields
	/// </summary>
	public class RecordFieldValueCache : IDisposable {
		/// <summary>
		/// Keyed by field ID, so values belong to a field instance, not to a field name.
		/// </summary>
		private Hashtable myValuesByFldID=new Hashtable();


		/// <summary>
		/// Clean up
		/// </summary>
		public void Dispose() {
			Clear();
			// After Dispose, any further call fails because the table is gone.
			myValuesByFldID=null;
		}

		/// <summary>
		/// Whether we contain a value for the supplied field
		/// </summary>
		public bool Contains(RecordField fld) {
			// A missing key and a null value look alike; the setter never stores null, so both
			// mean no value.
			return myValuesByFldID[fld.ID]!=null;
		}


		/// <summary>
		/// Read the value of the supplied field.  May return null if not found.
		/// </summary>
		public object Read(RecordField fld) {
			object fieldValue= myValuesByFldID[fld.ID];
			return fieldValue;
		}

		/// <summary>
		/// Return the field contents if the supplied field is cached
		/// </summary>
		public object this[RecordField fld] {
			get { 
				return Read(fld);
			}
			set {
				// Assigning null removes the entry instead of storing null, so Contains stays
				// accurate.
				if (value==null) {
					myValuesByFldID.Remove(fld.ID);
				}
				else {
					myValuesByFldID[fld.ID]=value;
				}
			}
		}


		/// <summary>
		/// Remove all field values from the cache
		/// </summary>
		public void Clear() {
			myValuesByFldID.Clear();
		}

		/// <summary>
		/// Remove the supplied array of fields from the cache
		/// </summary>
		public void Clear(RecordField[] flds) {
			foreach (RecordField fld in flds) {
				// Removing an absent ID does nothing, so fields that were never cached are fine.
				myValuesByFldID.Remove(fld.ID);
			}
		}

		/// <summary>
		/// Remove the supplied field set of fields from the cache
		/// </summary>
		public void Clear(IRecordFieldSet fldSet) {
			Clear(fldSet.AsArray);
		}

		/// <summary>
		/// Return the ratio of cache hits for the life of the cache.
		/// NOTE: hits are not tracked, so this always reports NaN.
		/// </summary>
		public static double HitRatio { get { return double.NaN; } }
	}
}
