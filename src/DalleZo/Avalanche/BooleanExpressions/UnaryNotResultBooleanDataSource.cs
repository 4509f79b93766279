/*
 * Presents the logical negation of one boolean source. At construction it takes a reference on the
 * operand and subscribes to its events. It inverts each forwarded value and passes validity,
 * status and status description through unchanged; dispose detaches and releases the operand.
 */
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class UnaryNotResultBooleanDataSource : RefCountedImpl, BooleanDataSource
    {
        private BooleanDataSource myOperand;

        public UnaryNotResultBooleanDataSource(BooleanDataSource input)
        {
            myOperand = input;
            myOperand.IncrementRefCount();
            myOperand.BooleanValueUpdated += OnValueUpdated;
            myOperand.StatusChangedEvent += OnStatusChanged;
        }
        
        #region BooleanDataSource Members

        public bool ReadCurrentValue()
        {
            
            // An invalid operand reads as false, not as the negation of its stored value. A valid
            // true operand reads false, and a valid false operand reads true.
            return myOperand.IsValid() && !myOperand.ReadCurrentValue();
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
            get
            {
                return myOperand.StatusCode;
            }
        }

        public StatusDescription StatusDescription
        {
            get
            {
                return myOperand.StatusDescription;
            }
        }

        #endregion

        /// <summary>
        /// v 8.1 returned ErgonomicName, to reduce allocations in degen paths
        /// </summary>
        public ErgonomicName GetErgonomicName()
        {
            ErgonomicName name = myOperand.GetErgonomicName();
            // A name x becomes "NOT x". No parentheses are added, so any grouping comes from the
            // operand's own name.
            ErgonomicName out_ = new CompoundErgonomicName().Append("NOT ").Append(name);
            name.DecrementRefCount();
            return out_;
        }

        protected override void dispose()
        {
            myOperand.BooleanValueUpdated -= OnValueUpdated;
            myOperand.StatusChangedEvent -= OnStatusChanged;
            myOperand.DecrementRefCount();            
        }
        /// <summary>
        /// An operand reporting true is forwarded as false. Unlike ReadCurrentValue, this path does
        /// not check validity.
        /// </summary>
        private void OnValueUpdated(bool newValue)
        {
            if (BooleanValueUpdated != null)
                BooleanValueUpdated(!newValue);
        }
        /// <summary>
        /// Re-raised with this source as the sender.
        /// </summary>
        private void OnStatusChanged(StatusSource source)
        {
            if (StatusChangedEvent != null)
                StatusChangedEvent(this);
        }
    }
}
