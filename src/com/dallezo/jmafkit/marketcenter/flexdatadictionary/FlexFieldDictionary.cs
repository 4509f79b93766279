/*
 * Groups field descriptions under a numeric id; the constructor copies the given list into a
 * private one, so later changes to the caller's list leave the dictionary untouched.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Linq;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

	public class FlexFieldDictionary {

		private int myId = -1;
		private List<FlexFieldDescription> myFields = new List<FlexFieldDescription>();

		public FlexFieldDictionary(int id, List<FlexFieldDescription> fields) {
			myId = id;
			myFields.AddRange(fields);
		}

		public virtual int Id {
			get { return myId; }
		}

		public virtual List<FlexFieldDescription> Fields {
			get {
				// Each read builds a new list sized to the current count, so callers may add or
				// remove entries freely, though the descriptions inside are the same objects.
				List<FlexFieldDescription> result = new List<FlexFieldDescription>(myFields.Count);
				result.AddRange(myFields);
				return result;
			}
		}

		public override string ToString() {
			var result = new StringBuilder();
			result.Append("{ id: " + myId);
			foreach(FlexFieldDescription field in myFields) {
				result.Append(field + ", ");
			}
			result.Append("}");
			return result.ToString();
		}

	}

}
