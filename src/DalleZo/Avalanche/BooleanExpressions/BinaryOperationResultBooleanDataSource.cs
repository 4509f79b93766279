/*
 * Combines two boolean data sources into one ref-counted source through a supplied compute
 * function. The constructor takes a reference on each operand, subscribes to their value updates,
 * and follows their status changes through a CompositeStatus; dispose undoes all of that. Each
 * operand update recomputes and caches the result, which ReadCurrentValue and IsValid then report.
 */
using System.Collections.Generic;
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class BinaryOperationResultBooleanDataSource : RefCountedImpl, BooleanDataSource
    {
        private BooleanDataSource myOperand1;
        private BooleanDataSource myOperand2;
        private string myOperator;
        private BooleanComputeFunctionBooleanParams myComputeFunction;
        private volatile CompositeStatus myStatus;        
        private bool myLastValue;
        /// <summary>
        /// False until the first update in which both operands are valid.
        /// </summary>
        private bool myIsValueValid;

        public BinaryOperationResultBooleanDataSource(BooleanDataSource op1, BooleanDataSource op2, string op, BooleanComputeFunctionBooleanParams computeFunction)
        {
            myOperand1 = op1;
            myOperand2 = op2;
            myOperator = op;
            myComputeFunction = computeFunction;

            myOperand1.IncrementRefCount();
            myOperand2.IncrementRefCount();
            myStatus = new CompositeStatus();
            myStatus.Add(myOperand1, myOperand2);
            myStatus.StatusChangedEvent += OnStatusChanged;
            myOperand1.BooleanValueUpdated += OnValuesUpdated;
            myOperand2.BooleanValueUpdated += OnValuesUpdated;
        }
        #region BooleanDataSource Members

        /// <summary>
        /// Returns the cached result without recomputing. After an operand turns invalid it still
        /// holds the last computed value, so check IsValid first.
        /// </summary>
        public bool ReadCurrentValue()
        {
            return myLastValue;
        }

        public bool IsValid()
        {
            return myIsValueValid;
        }

        #endregion

        #region StatusSource Members

        public StatusCode StatusCode
        {
            get { return myStatus.StatusCode; }
        }

        #endregion

        /// <summary>
        /// v 8.1 returned ErgonomicName, to reduce allocations in degen paths
        /// </summary>
        public ErgonomicName GetErgonomicName()
        {
            ErgonomicName name1 = myOperand1.GetErgonomicName();
            ErgonomicName name2 = myOperand2.GetErgonomicName();
            // Builds "left op right": operand names a and b with operator AND give "a AND b". Each
            // operand name is released once it has been appended.
            ErgonomicName out_ = new CompoundErgonomicName().Append(name1).Append(" " + myOperator + " ").Append(name2);
            name1.DecrementRefCount();
            name2.DecrementRefCount();
            return out_;
        }

        #region BooleanDataSource Members

        public event BooleanValueUpdatedDelegate BooleanValueUpdated;

        #endregion

        #region StatusSource Members

        public event StatusChanged StatusChangedEvent;

        public StatusDescription StatusDescription
        {
            get { return myStatus.StatusDescription; }
        }

        #endregion

        /// <summary>
        /// Detaches the value handlers and removes the operands from the composite status before
        /// releasing the references taken in the constructor.
        /// </summary>
        protected override void dispose()
        {
            myOperand1.BooleanValueUpdated -= OnValuesUpdated;
            myOperand2.BooleanValueUpdated -= OnValuesUpdated;            
            myStatus.Remove(myOperand1, myOperand2);
            myOperand1.DecrementRefCount();
            myOperand2.DecrementRefCount();
        }
        
        private void OnValuesUpdated(bool newValue)
        {
            // The incoming value is ignored and both operands are re-read. If either operand is
            // invalid, the result is marked invalid and no update event is raised.
            if (!myOperand1.IsValid() || !myOperand2.IsValid())
            {
                myIsValueValid = false;
                return;
            }
            // Element 0 is always the first operand and element 1 the second, which is the
            // argument order the compute function sees.
            bool[] myOperandValues = new bool[2] { myOperand1.ReadCurrentValue(), myOperand2.ReadCurrentValue() };
            myLastValue = myComputeFunction.Compute(myOperandValues);
            myIsValueValid = true;
            
            BooleanValueUpdatedDelegate del = BooleanValueUpdated;
            if (del != null)
                del(myLastValue);
        }
        /// <summary>
        /// Status changes from either operand are re-raised with this source as the sender.
        /// </summary>
        private void OnStatusChanged(StatusSource source)
        {
            StatusChanged de = StatusChangedEvent;
            if (de != null)
                de(this);
        }
    }
}
