/*
 * Carries parser hints for flex data: an optional field being redefined, per-structure maps from
 * invalid field ids to replacement names, a set of extra fields, and an exchange name that the
 * shorter constructor sets to an empty string. Each Has method checks every level for null or a
 * missing key, and the matching Get is meant to follow only a true answer.
 */
using System.Collections.Generic;
using System.Web;
using com.dallezo.jmaf.charts;
using fastJSON;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

	public class FlexParserAdditionalInfo {
		private readonly string myExchangeName;
		private readonly TimeSeriesField myRedefinedField;
        private readonly Dictionary<FlexEnum.DataStructure, Dictionary<string, string>> myStructureSchemaMapping;
		private readonly HashSet<TimeSeriesField> myAdditionalFields;

		public FlexParserAdditionalInfo(TimeSeriesField redefinedField, Dictionary<FlexEnum.DataStructure, Dictionary<string, string>> structureSchemaMapping, HashSet<TimeSeriesField> additionalFields) : this(redefinedField, structureSchemaMapping, additionalFields, "") {}

		public FlexParserAdditionalInfo(TimeSeriesField redefinedField, Dictionary<FlexEnum.DataStructure, Dictionary<string, string>> structureSchemaMapping, HashSet<TimeSeriesField> additionalFields, string exchangeName) {
			myRedefinedField = redefinedField;
			myStructureSchemaMapping = structureSchemaMapping;
			myAdditionalFields = additionalFields;
			myExchangeName = exchangeName;
		}

		public virtual string ExchangeName {
			get { return myExchangeName; }
		}

		public virtual bool IsRedefinitionFor(string pureFlexFieldId) {
			// The match uses RealInternalName, whereas RedefinitionFor reports InternalName.
			return myRedefinedField != null && myRedefinedField.RealInternalName.Equals(pureFlexFieldId);
		}

		public virtual string RedefinitionFor {
			// Only usable after IsRedefinitionFor returned true, since the redefined field may be
			// null.
			get { return myRedefinedField.InternalName; }
		}

	    public virtual bool HasStructureMappingFor(FlexEnum.DataStructure structure, string invalidFlexFieldId) {
	        return myStructureSchemaMapping != null && myStructureSchemaMapping.ContainsKey(structure) && myStructureSchemaMapping[structure].ContainsKey(invalidFlexFieldId);
	    }

	    public virtual string GetStructureMappingFor(FlexEnum.DataStructure structure, string invalidFlexFieldId) {
	        // Indexes both levels directly, so HasStructureMappingFor must have returned true for
	        // the same structure and id.
	        return myStructureSchemaMapping[structure][invalidFlexFieldId];
	    }

	    public virtual HashSet<TimeSeriesField> AdditionalFields {
			get {
				// A missing set yields a new empty set and a present one a copy, so callers never
				// get null or the stored set.
				if(myAdditionalFields == null) {
					return new HashSet<TimeSeriesField>();
				}

				return new HashSet<TimeSeriesField>(myAdditionalFields);
			}
		}
	}

}
