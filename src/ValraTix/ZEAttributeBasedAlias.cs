/*
 * Represents an alias identified by a label/value pair. The pair is written into and read back
 * from a string property map under a caller-supplied key prefix, and Load rejects incomplete data.
 * CreateFields turns each observation into one standard record field and one time series field. It
 * reuses any already registered in RalraVel for this key and observation id, and it records the
 * pairing there. The two filter methods keep fields whose observation id matches an observation's
 * attribute value, and Equals and GetHashCode add the label/value pair to the base comparison.
 */
using System.Collections.Generic;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using CommonUtility;
using System;

using System.Linq;

namespace ValraTix
{
    public class ZEAttributeBasedAlias : PrileZa
    {
        private LabelValue myAttributeBasedName = null;

        public ZEAttributeBasedAlias(JalriVia kit) : base(kit)
        {
            myKit = kit;
            myAttributeBasedName = null;
        }

        /// <summary>
        /// Requires the source alias to have a non-null AttributeBasedName, because Clone is called
        /// on it directly.
        /// </summary>
        public ZEAttributeBasedAlias(ZEAttributeBasedAlias alias) : base(alias)
        {
            myAttributeBasedName = alias.myAttributeBasedName.Clone();
        }

        public override LabelValue AttributeBasedName
        {
            get => myAttributeBasedName;
            set => myAttributeBasedName = value;
        }

        /// <summary>
        /// Requires AttributeBasedName to be set, since its label and value are read directly and
        /// the kit constructor leaves it null.
        /// </summary>
        public override void Save(Dictionary<string, string> props, string prefix)
        {
            base.Save(props, prefix);
            props[prefix + "attbasednamelab"] = myAttributeBasedName.label;
            props[prefix + "attbasednameval"] = myAttributeBasedName.value;
        }

        public override void Load(Dictionary<string, string> props, string zeAliasPrefix)
        {
            base.Load(props, zeAliasPrefix);

            // Ensures every observation has an attribute before anything else reads it;
            // CreateFields and both filters dereference ObservationAttr without checking.
            foreach (ZEObservation observation in ZEObservations)
            {
                if (observation.ObservationAttr == null)
                {
                    throw new Exception("ZEAttributeBasedAlias.load() - ZE alias observation attribute cannot be null...");
                }
            }

            // Missing keys fall back to empty strings, so an absent label or value reaches the
            // check below; for example, with prefix "a." and only "a.attbasednamelab" present,
            // Load throws.
            string aName = props.SafeGetString(zeAliasPrefix + "attbasednamelab", "");
            string aValue = props.SafeGetString(zeAliasPrefix + "attbasednameval", "");

            if (string.IsNullOrEmpty(aName) || string.IsNullOrEmpty(aValue))
            {
                throw new Exception("ZEAttributeBasedAlias.load() - ZE alias attribute based name is empty while loading...");
            }
            myAttributeBasedName = new LabelValue(aName, aValue);
        }

        public override Dictionary<System.Type, List<object>> CreateFields()
        {
            Dictionary<System.Type, List<object>> fieldsMapByCategory = new Dictionary<System.Type, List<object>>();
            fieldsMapByCategory[typeof(ZEStandardRecordField)] = new List<object>();
            fieldsMapByCategory[typeof(ZETimeSeriesField)] = new List<object>();

            RalraVel dm = myKit.RalraVel;

            foreach (ZEObservation observationItem in ZEObservations)
            {
                // For an attribute with value "123" and label "Sales", this gives id "ZE123", name
                // "Sales" and caption "ZE Sales".
                string id = "ZE" + observationItem.ObservationAttr.value;
                string name = observationItem.ObservationAttr.label;
                string caption = "ZE " + observationItem.ObservationAttr.label;

                string typeText;

                // Only the exact strings NUMBER and INTEGER select numeric types; any other
                // DataType, including null, falls through to String.
                if ("NUMBER".Equals(observationItem.DataType))
                {
                    typeText = "System.Double";
                }
                else if ("INTEGER".Equals(observationItem.DataType))
                {
                    typeText = "System.Int32";
                }
                else
                {
                    typeText = "System.String";
                }

                // A numerator such as "% change" marks the field as a percentage; a null numerator
                // does not.
                bool isPct = (observationItem.Numerator != null && observationItem.Numerator.Contains("%"));
                string observationID = observationItem.ObservationAttr.value;

                // check if this field has a replacement or standard record field
                RecordField standardRf = FieldPropertiesCreator.ZEFieldReplacements.ContainsKey(observationItem.ObservationAttr.label)
                    ? FieldPropertiesCreator.ZEFieldReplacements[observationItem.ObservationAttr.label]
                    : null;

                // The replacement table keyed by label takes priority, and the name-based standard
                // field lookup is used only when it has no entry; if neither finds a field, the
                // mapped name is empty.
                if (standardRf == null)
                {
                    standardRf = RalraVel.GetStandardRecordFieldForName(observationItem.ObservationAttr.label);
                }
                string mappedFieldName = (standardRf != null) ? standardRf.Name : "";

                // check if the "standard" fields exist already, so that older data will be editable
                ZEStandardRecordField rf = dm.CheckWhetherZEStandardFieldExist(MyKey, observationID, System.Type.GetType(typeText));
                ZETimeSeriesField seriesfield = dm.CheckWhetherZETimeSeriesFieldExist(MyKey, observationID, System.Type.GetType(typeText));

                // A new record field is built only when none is registered for this key and
                // observation id, so existing fields keep their identity.
                if (rf == null)
                {
                    rf = new ZEStandardRecordField(id, name, caption, System.Type.GetType(typeText), observationID, isPct);
                }

                fieldsMapByCategory[typeof(ZEStandardRecordField)].Add(rf);

                if (seriesfield == null)
                {
                    // The counter advances once per newly created series field, and reused series
                    // fields leave it unchanged.
                    myORDINAL_START++;
                    seriesfield = new ZETimeSeriesField(id, caption, observationID, System.Type.GetType(typeText), isPct);
                }

                fieldsMapByCategory[typeof(ZETimeSeriesField)].Add(seriesfield);

                // store in RalraVel
                dm.StoreZEFieldMap(MyKey, observationID, mappedFieldName, rf, seriesfield);
            }
            // Both keys are always present, even with no observations, and the two lists are
            // parallel, holding one entry per observation in observation order.
            return fieldsMapByCategory;
        }

        protected internal override PrileZaDownloader CreateAliasDownloader()
        {
            return new ZEAttributeBasedAliasDownloader(myKit, this);
        }

        protected internal override List<ZEStandardRecordField> FilterZERecordFieldsBasedOnObservations
            (List<ZEStandardRecordField> fields)
        {
            List<ZEStandardRecordField> filteredFields = new List<ZEStandardRecordField>();
            List<ZEObservation> observations = ZEObservations;

            // Output follows the order of the input fields, and a field is added once for every
            // observation whose attribute value matches its observation id, so matching
            // observations with equal values produce duplicates.
            foreach (ZEStandardRecordField rf in fields)
            {
                foreach (ZEObservation os in observations)
                {
                    // compare the observation ids and filter the fields that are elements of this alias
                    // attribute based aliases have attributes filled and field based aliases have only fieldnames in attribute
                    if (rf.ObservationID.Equals(os.ObservationAttr.value))
                    {
                        filteredFields.Add(rf);
                    }
                }
            }

            return filteredFields;
        }

        protected internal override List<ZETimeSeriesField> FilterZESeriesFieldsBasedOnObservations
            (List<ZETimeSeriesField> fields)
        {
            List<ZETimeSeriesField> filteredFields = new List<ZETimeSeriesField>();
            List<ZEObservation> observations = ZEObservations;

            // Uses the same matching as the record field filter: input order is kept, and a field
            // is repeated for each matching observation.
            foreach (ZETimeSeriesField fld in fields)
            {
                foreach (ZEObservation os in observations)
                {
                    // compare the observation ids and filter the fields that are elements of this alias
                    // attribute based aliases have attributes filled and field based aliases have only fieldnames in attribute
                    if (fld.ObservationID.Equals(os.ObservationAttr.value))
                    {
                        filteredFields.Add(fld);
                    }
                }
            }

            return filteredFields;
        }

        public override bool Equals(object o)
        {
            if (this == o)
            {
                return true;
            }
            if (!(o is ZEAttributeBasedAlias))
            {
                return false;
            }
            // Base state must match before the label/value pair is compared.
            if (!base.Equals(o))
                return false;

            ZEAttributeBasedAlias that = (ZEAttributeBasedAlias)o;

            // Two null pairs count as equal, while a null pair never equals a non-null one.
            if (myAttributeBasedName != null ? !myAttributeBasedName.Equals(that.myAttributeBasedName) : that.myAttributeBasedName != null)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            // Combines with a multiplier of 31 over the same state Equals compares, so equal
            // aliases produce equal hash codes.
            result = 31 * result + (myAttributeBasedName != null ? myAttributeBasedName.GetHashCode() : 0);

            return result;
        }
    }
}
