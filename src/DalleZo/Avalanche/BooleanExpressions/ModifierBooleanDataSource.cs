/*
 * Wraps one boolean source under a modifier name without changing its value. The constructor takes
 * a reference on the operand and forwards its value and status events; dispose detaches and
 * releases it. Reads pass through, and an invalid operand reads as false.
 */
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class ModifierBooleanDataSource : RefCountedImpl, BooleanDataSource
    {
        /// <summary>
        /// Text placed before the operand's name. Only a closing parenthesis is appended after the
        /// name, so this value supplies any opening text.
        /// </summary>
        private string myModName;
        private BooleanDataSource myOperand;

        public ModifierBooleanDataSource(string modName, BooleanDataSource input)
        {
            myModName = modName;
            myOperand = input;
            myOperand.IncrementRefCount();
            myOperand.BooleanValueUpdated += OnValueUpdated;
            myOperand.StatusChangedEvent += OnStatusChanged;
        }
        
        #region BooleanDataSource Members

        public bool ReadCurrentValue()
        {
            
            // An invalid operand reads as false rather than as its stored value.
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
            // For example, modName "m(" with operand name x gives "m(x)".
            ErgonomicName out_ = new CompoundErgonomicName()
                                    .Append(myModName)
                                    .Append(name)
                                    .Append(")");
            name.DecrementRefCount();
            return out_;
        }

        /// <summary>
        /// Both handlers are detached before the reference taken in the constructor is released.
        /// </summary>
        protected override void dispose()
        {
            myOperand.BooleanValueUpdated -= OnValueUpdated;
            myOperand.StatusChangedEvent -= OnStatusChanged;
            myOperand.DecrementRefCount();            
        }
        /// <summary>
        /// Forwards the new value unchanged; nothing is cached.
        /// </summary>
        private void OnValueUpdated(bool newValue)
        {
            if (BooleanValueUpdated != null)
                BooleanValueUpdated(newValue);
        }
        /// <summary>
        /// Re-raised with this wrapper, not the operand, as the sender.
        /// </summary>
        private void OnStatusChanged(StatusSource source)
        {
            StatusChanged de = StatusChangedEvent;
            if (de != null)
                de(this);
        }
    }
}
