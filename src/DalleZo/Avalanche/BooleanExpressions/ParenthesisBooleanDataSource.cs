/*
 * Wraps one boolean source so that its display name appears in parentheses, while value, validity
 * and status pass straight through. It holds a reference on the operand from construction until
 * dispose and re-raises the operand's value and status events as its own.
 */
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class ParenthesisBooleanDataSource : RefCountedImpl, BooleanDataSource
    {
        private BooleanDataSource myOperand;

        /// <summary>
        /// The reference taken here is released in dispose.
        /// </summary>
        public ParenthesisBooleanDataSource(BooleanDataSource input)
        {
            myOperand = input;
            myOperand.IncrementRefCount();
            myOperand.BooleanValueUpdated += OnValueUpdated;
            myOperand.StatusChangedEvent += OnStatusChanged;
        }
        
        #region BooleanDataSource Members

        public bool ReadCurrentValue()
        {
            
            // An invalid operand reads as false.
            return myOperand.IsValid() && myOperand.ReadCurrentValue();
        }

        public bool IsValid()
        {
            return myOperand.IsValid();
        }

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;

        #endregion

        #region StatusSource Members

        public event StatusChanged StatusChangedEvent;

        public StatusCode StatusCode
        {
            get { return myOperand.StatusCode; }
        }

        public StatusDescription StatusDescription
        {
            get { return myOperand.StatusDescription; }
        }

        #endregion

        /// <summary>
        /// v 8.1 returned ErgonomicName, to reduce allocations in degen paths
        /// </summary>
        public ErgonomicName GetErgonomicName()
        {
            ErgonomicName name = myOperand.GetErgonomicName();
            // A name x becomes "(x)", and the operand's name is released once it has been
            // appended.
            ErgonomicName out_ = new CompoundErgonomicName().Append("(").Append(name).Append(")");
            name.DecrementRefCount();
            return out_;
        }

        /// <summary>
        /// Undoes the constructor's subscriptions and reference; the handlers come off before the
        /// reference is released.
        /// </summary>
        protected override void dispose()
        {
            myOperand.BooleanValueUpdated -= OnValueUpdated;
            myOperand.StatusChangedEvent -= OnStatusChanged;
            myOperand.DecrementRefCount();            
        }
        /// <summary>
        /// Passes the value through unchanged; no state is kept.
        /// </summary>
        private void OnValueUpdated(bool newValue)
        {
            if (BooleanValueUpdated != null)
                BooleanValueUpdated(newValue);
        }
        private void OnStatusChanged(StatusSource source)
        {
            // The sender becomes this wrapper, so subscribers see the parenthesized source.
            if (StatusChangedEvent != null)
                StatusChangedEvent(this);
        }
    }
}
