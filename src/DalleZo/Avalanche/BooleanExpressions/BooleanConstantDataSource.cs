/*
 * Boolean source with a fixed value: it is always valid, always reports Ok status, and nothing
 * here raises its events. It holds no other sources, so dispose has nothing to release.
 */
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System.Globalization;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class BooleanConstantDataSource : RefCountedImpl, BooleanDataSource
    {
        private bool myConstant;
        /// <summary>
        /// Created once per instance and returned by every StatusDescription read.
        /// </summary>
        private StatusDescription myStatusDescription = new SimpleStatusDescription(StatusCode.Ok);

        public BooleanConstantDataSource(bool constant)
        {
            myConstant = constant;
        }

        public bool IsValid()
        {
            return true;
        }

        public bool ReadCurrentValue()
        {
            return myConstant;
        }

        /// <summary>
        /// v 8.1 returned ErgonomicName, to reduce allocations in degen paths
        /// </summary>
        public ErgonomicName GetErgonomicName()
        {
            // Builds a new name on each call from invariant-culture text, "True" or "False".
            // Unlike the composite sources in this namespace, it increments the name's count
            // before returning it.
            ErgonomicName out_ = new SimpleErgonomicName(myConstant.ToString(CultureInfo.InvariantCulture), myConstant.ToString(CultureInfo.InvariantCulture), StatusCode.Ok);
            out_.IncrementRefCount ();
            return out_;
        }

        public StatusCode StatusCode
        {
            get
            {
                return StatusCode.Ok;
            }
        }

        #region BooleanDataSource Members

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;

        #endregion

        #region StatusSource Members

        public event StatusChanged StatusChangedEvent;

        public StatusDescription StatusDescription
        {
            get { return myStatusDescription; }
        }

        #endregion

        protected override void dispose()
        { }
    }
}
