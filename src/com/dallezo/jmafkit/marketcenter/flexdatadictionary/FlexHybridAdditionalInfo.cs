/*
 * Answers per-field lookups for hybrid flex handling from four tables supplied at construction:
 * extra fields and standard tick fields to add for a flex tick field, a replacement field for
 * iterator reads, and a set of flex fields to hide. Any table may be null, in which case its Has
 * method returns false. Callers ask the matching Has method first and only then the Get method,
 * which indexes the table directly.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

    public class FlexHybridAdditionalInfo {
        private readonly Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> myAdditionalFields;
        private readonly Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> myStandardTickFieldsToAdd;
        private readonly Dictionary<TimeSeriesField, TimeSeriesField> myIteratorReadMapping;
        private readonly HashSet<TimeSeriesField> myDontShowFlexFields;

        public FlexHybridAdditionalInfo(Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> additionalFields,
                                        Dictionary<TimeSeriesField, HashSet<TimeSeriesField>> standardTickFieldsToAdd,
                                        Dictionary<TimeSeriesField, TimeSeriesField> iteratorReadMapping,
                                        HashSet<TimeSeriesField> dontShowFlexFields) {
            myAdditionalFields = additionalFields;
            myStandardTickFieldsToAdd = standardTickFieldsToAdd;
            myIteratorReadMapping = iteratorReadMapping;
            myDontShowFlexFields = dontShowFlexFields;
        }

        public virtual bool HasAdditionalFields(TimeSeriesField flexTickField) {
            return myAdditionalFields != null && myAdditionalFields.ContainsKey(flexTickField);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the field has no entry, so
        /// HasAdditionalFields has to be checked first; the copy keeps callers from changing the
        /// stored set.
        /// </summary>
        public virtual HashSet<TimeSeriesField> GetAdditionalFields(TimeSeriesField flexTickField) {
            return new HashSet<TimeSeriesField>(myAdditionalFields[flexTickField]);
        }

        public virtual bool HasStandardTickFieldsToAdd(TimeSeriesField flexTickField) {
            return myStandardTickFieldsToAdd != null && myStandardTickFieldsToAdd.ContainsKey(flexTickField);
        }

        public virtual HashSet<TimeSeriesField> GetStandardTickFieldsToAdd(TimeSeriesField flexTickField) {
            return new HashSet<TimeSeriesField>(myStandardTickFieldsToAdd[flexTickField]);
        }

        public virtual bool HasIteratorReadingMapping(TimeSeriesField flexTickField) {
            return myIteratorReadMapping != null && myIteratorReadMapping.ContainsKey(flexTickField);
        }

        /// <summary>
        /// Same precondition as the other getters: without a prior true HasIteratorReadingMapping
        /// the indexer throws.
        /// </summary>
        public virtual TimeSeriesField GetIteratorReadingMapping(TimeSeriesField flexTickField) {
            return myIteratorReadMapping[flexTickField];
        }

        public virtual bool DontShowFlexField(TimeSeriesField field) {
            if (myDontShowFlexFields != null) {
                // A special child field is hidden when its parent is in the set, even if the child
                // itself is not listed; any other field is hidden only by a direct match.
                if (field.IsSpecialChildField) {
                    if (myDontShowFlexFields.Contains(((SpecialChildTimeSeriesField)field).ParentField)) return true;
                }
                return myDontShowFlexFields.Contains(field);
            }

            return false;
        }
    }
}
