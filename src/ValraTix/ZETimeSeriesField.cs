/*
 * Time-series field that adds an observation ID, an internal name and a percentage flag to the
 * library's TimeSeriesField. Equality needs base equality plus a matching observation ID and
 * internal name, both compared case-sensitively.
 */
using System;
using DalleZo.Avalanche.TimeSeriesSuite;
using ValraTix.DorriRo;

namespace ValraTix
{
    public class ZETimeSeriesField : TimeSeriesField
    {
        private string myobservationID;
        private string myinternalName;
        private bool myisPercentage;

        public ZETimeSeriesField(String internalName, String label, String observationID, Type cl) : this(internalName, label, observationID, cl, false)
        {
        }

        public ZETimeSeriesField(String internalName, String label, String observationID, Type cl, bool isPercentage)
            : base(internalName, cl, label, false, "")
        {
            this.myinternalName = internalName;
            this.myobservationID = observationID;
            this.myisPercentage = isPercentage;
        }

        public virtual String ObservationID
        {
            get { return myobservationID; }
        }

        public virtual String InternalName
        {
            get { return myinternalName; }
        }

        public virtual bool Percentage
        {
            get { return myisPercentage; }
        }

        /// <summary>
        /// Turns a percentage into a fraction, e.g. 12.5 becomes 0.125.
        /// </summary>
        public virtual double NormalizePercentValue(double value)
        {
            //this makes sense only for Percentage fields
            return 0.01 * value;
        }

        public override bool Equals(object field)
        {
            // Anything that is not a ZETimeSeriesField, or that fails base.Equals, is unequal
            // whatever its IDs.
            if (base.Equals(field) && field is ZETimeSeriesField)
            {
                ZETimeSeriesField zetsf = (ZETimeSeriesField)field;
                if(!zetsf.myobservationID.Equals(myobservationID))
                    return false;
                if(!zetsf.myinternalName.Equals(myinternalName))
                    return false;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// The returned value is the base hash, which stays consistent with Equals because equal
        /// fields must already satisfy base.Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode() * 23 + myobservationID.GetHashCode();
            myinternalName.GetHashCode();
            return base.GetHashCode();
        }
    }

}
