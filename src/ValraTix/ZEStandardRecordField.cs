/*
 * Record field that also carries an observation ID, a percentage flag and a long name, which
 * becomes its Caption.
 */
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using System;

namespace ValraTix
{
    public class ZEStandardRecordField : RecordField
    {
        private string myObservationID;
        private bool myIsPercentage;
        private string myLongName;

        /// <summary>
        /// Fields made with this constructor are not percentages.
        /// </summary>
        public ZEStandardRecordField(string internalName, string shortName, string longName, Type type, string observationID)
            : this(internalName, shortName, longName, type, observationID, false)
        {
        }

        public ZEStandardRecordField(string internalName, string shortName, string longName, Type type, String observationID, bool isPercentage) : base (internalName, shortName, type)
        {
            myObservationID = observationID;
            myIsPercentage = isPercentage;
            myLongName = longName;
            Caption=longName;
        }

        public string ObservationID { get { return myObservationID; } }

        public virtual bool Percentage { get { return myIsPercentage; } }

        public virtual double NormalizePercentValue(double value)
        {
            // Divides by 100, so 45 becomes 0.45. It does not check Percentage, so the caller
            // decides when to apply it.
            return value * .01;
        }
    }
}
