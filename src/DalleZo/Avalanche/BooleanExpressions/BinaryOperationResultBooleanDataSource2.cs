/*
 * Works like the two-operand source, except that one side is a fixed boolean, so only one operand
 * is ref-counted and watched. ConstantPosition decides whether the constant is the left or right
 * argument, both for the compute function and for the display name. Updates recompute and cache
 * the result for ReadCurrentValue and IsValid, and dispose releases the single operand.
 */
using System.Collections.Generic;
using System.Linq;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.BooleanExpressions
{
    public class BinaryOperationResultBooleanDataSource2 : RefCountedImpl, BooleanDataSource
    {
        private BooleanDataSource myOperand;
        private string myOperator;
        private ConstantPosition myConstantPosition;
        private bool myConstant;
        private BooleanComputeFunctionBooleanParams myComputeFunction;
        private volatile CompositeStatus myStatus;        
        private bool myLastValue;
        /// <summary>
        /// Stays false until an update arrives while the operand is valid.
        /// </summary>
        private bool myIsValueValid;

        public BinaryOperationResultBooleanDataSource2(BooleanDataSource op1, bool constant, string op, BooleanComputeFunctionBooleanParams computeFunction, ConstantPosition constantPos)
        {
            myOperand = op1;
            myOperator = op;
            myComputeFunction = computeFunction;
            myConstant = constant;
            myConstantPosition = constantPos;

            // The reference taken here is released in dispose.
            myOperand.IncrementRefCount();
            myStatus = new CompositeStatus();
            myStatus.Add(myOperand);
            myStatus.StatusChangedEvent += OnStatusChanged;
            myOperand.BooleanValueUpdated += OnValuesUpdated;
        }
        #region BooleanDataSource Members

        /// <summary>
        /// Cached result: it is not recomputed here and is left unchanged while the operand is
        /// invalid.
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
            ErgonomicName operandName = myOperand.GetErgonomicName();
            ErgonomicName name;
            // The constant is rendered through bool's string conversion, so a Left constant true
            // with operator OR and operand x gives "True OR x".
            if (myConstantPosition == ConstantPosition.Left)
                name = new CompoundErgonomicName().Append(myConstant + " " + myOperator + " ").Append(operandName);
            else
                name = new CompoundErgonomicName().Append(operandName).Append(" " + myOperator + " " + myConstant);
            operandName.DecrementRefCount();
            return name;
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
        /// Handlers are detached before the operand reference is released.
        /// </summary>
        protected override void dispose()
        {
            myOperand.BooleanValueUpdated -= OnValuesUpdated;       
            myStatus.Remove(myOperand);
            myOperand.DecrementRefCount();
        }
        
        private void OnValuesUpdated(bool newValue)
        {
            // An invalid operand marks the result invalid without raising BooleanValueUpdated.
            if (!myOperand.IsValid())
            {
                myIsValueValid = false;
                return;
            }
            // The array order matches the display name: [constant, operand] when the constant is
            // on the Left, otherwise [operand, constant]. For example, a constant false on the
            // Right with an operand reading true gives [true, false].
            bool[] myOperandValues = new bool[2];
            if (myConstantPosition == ConstantPosition.Left)
            {
                myOperandValues[0] = myConstant;
                myOperandValues[1] = myOperand.ReadCurrentValue();
            }
            else
            {
                myOperandValues[0] = myOperand.ReadCurrentValue();
                myOperandValues[1] = myConstant;
            }
            myLastValue = myComputeFunction.Compute(myOperandValues);
            myIsValueValid = true;

            BooleanValueUpdatedDelegate del = BooleanValueUpdated;
            if (del != null)
                del(myLastValue);
        }
        /// <summary>
        /// Operand status changes are re-raised with this source as the sender.
        /// </summary>
        private void OnStatusChanged(StatusSource source)
        {
            StatusChanged de = StatusChangedEvent;
            if (de != null)
                de(this);
        }
    }
}
