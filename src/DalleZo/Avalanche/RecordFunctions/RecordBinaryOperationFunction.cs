/*
 * Two boolean data sources turn the LAST field of records into a true/false result through a
 * compute function over two doubles. The first compares two record sources, and the second
 * compares one source with a fixed constant placed left or right. Each listens to a combined
 * status and to field changes. It queues a recalculation on the message queue whenever that status
 * is Ok, and recomputes at once on any change that includes LAST. References on the sources and
 * records are taken in the constructor and released in dispose, after the handlers are detached.
 */
using System;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.BooleanExpressions;

namespace DalleZo.Avalanche.RecordFunctions
{
	internal class RecordBinaryOperationResultBooleanDataSource : RefCountedImpl, BooleanDataSource
	{
		private RecordDataSource myOperand1;
		private RecordDataSource myOperand2;
		private Record           myOperandRecord1;
		private Record           myOperandRecord2;
		private string           myOperator;
		private BooleanComputeFunctionDoubleParams myComputeFunction;

		/// <summary>
		/// Combines the status of both operand records; StatusCode and StatusDescription are read
		/// through it, and its change event drives queued recalculation.
		/// </summary>
		private volatile CompositeStatus myStatus;
		/// <summary>
		/// The last computed result; myIsValueValid becomes true after the first result from two
		/// defined inputs and is never reset.
		/// </summary>
		private bool myLastValue;
		private bool myIsValueValid;
		/// <summary>
		/// Set first in dispose so a Recalculate still waiting on the message queue returns without
		/// reading released records.
		/// </summary>
		private volatile bool myDisposed;

		public RecordBinaryOperationResultBooleanDataSource(RecordDataSource op1, RecordDataSource op2, string op,
			BooleanComputeFunctionDoubleParams computeFunction)
		{
			myOperand1 = op1;
			myOperand2 = op2;
			myOperator = op;
			myComputeFunction = computeFunction;

			myOperand1.IncrementRefCount();
			myOperand2.IncrementRefCount();
			// The records are fetched once and held until dispose, which decrements their counts.
			myOperandRecord1 = myOperand1.GetRecord();
			myOperandRecord2 = myOperand2.GetRecord();

			myStatus = new CompositeStatus();
			myStatus.Add(myOperandRecord1, myOperandRecord2);
			myStatus.StatusChangedEvent += OnStatusChanged;
			myOperandRecord1.FieldsChangedEvent += OnFieldsChanged;
			myOperandRecord2.FieldsChangedEvent += OnFieldsChanged;

			// Only an Ok status at construction queues the first computation; otherwise it waits
			// for OnStatusChanged to report Ok.
			if (myStatus.StatusCode == StatusCode.Ok)
			{
				MessageQueuePoster.Post(new VoidFunction(Recalculate));
			}
		}

		public bool ReadCurrentValue()
		{
			return myLastValue;
		}

		public bool IsValid()
		{
			return myIsValueValid;
		}

		public StatusCode StatusCode
		{
			get { return myStatus.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myStatus.StatusDescription; }
		}

		public ErgonomicName GetErgonomicName()
		{
			ErgonomicName op1Name = myOperand1.GetErgonomicName();
			ErgonomicName op2Name = myOperand2.GetErgonomicName();
			// Operands named "A" and "B" with operator ">" give "A > B".
			CompoundErgonomicName name = new CompoundErgonomicName().Append(op1Name).Append(" " + myOperator + " ")
				.Append(op2Name);
			op1Name.DecrementRefCount();
			op2Name.DecrementRefCount();
			return name;
		}

		public event BooleanValueUpdatedDelegate BooleanValueUpdated;
		public event StatusChanged StatusChangedEvent;

		protected override void dispose()
		{
			myDisposed = true;
			// Handlers are detached before the record counts are dropped, so no callback arrives
			// after this object lets go of the records.
			myOperandRecord1.FieldsChangedEvent -= OnFieldsChanged;
			myOperandRecord2.FieldsChangedEvent -= OnFieldsChanged;

			myStatus.StatusChangedEvent -= OnStatusChanged;
			myStatus.Remove(myOperandRecord1, myOperandRecord2);

			myOperandRecord1.DecrementRefCount();
			myOperandRecord2.DecrementRefCount();
			myOperand1.DecrementRefCount();
			myOperand2.DecrementRefCount();
		}

		/// <summary>
		/// Runs Recalculate directly on the event's thread, but only when LAST is among the changed
		/// fields; other changes are ignored.
		/// </summary>
		private void OnFieldsChanged(Record record, RecordField[] changedFields)
		{
			bool recalculate = false;
			foreach (RecordField field in changedFields)
			{
				if (field == StandardRecordFields.LAST)
				{
					recalculate = true;
					break;
				}
			}

			if (!recalculate)
			{
				return;
			}

			Recalculate();
		}

		private void Recalculate()
		{
			if (myDisposed)
			{
				return;
			}

			// A LAST value that is neither a Price nor a double becomes NaN; for example, a
			// missing value on the first record gives dVals = {NaN, x}.
			object val1 = myOperandRecord1.ReadField(StandardRecordFields.LAST);
			object val2 = myOperandRecord2.ReadField(StandardRecordFields.LAST);
			double[] dVals = new double[2];

			if (val1 is Price)
			{
				dVals[0] = (double)(Price)val1;
			}
			else if (val1 is double)
			{
				dVals[0] = (double)val1;
			}
			else
			{
				dVals[0] = Double.NaN;
			}

			if (val2 is Price)
			{
				dVals[1] = (double)(Price)val2;
			}
			else if (val2 is double)
			{
				dVals[1] = (double)val2;
			}
			else
			{
				dVals[1] = Double.NaN;
			}

			// If either input is undefined, the previous result and validity stay unchanged, yet
			// BooleanValueUpdated still fires with that old value.
			if (Value.IsDefined(dVals[0]) && Value.IsDefined(dVals[1]))
			{
				myLastValue = myComputeFunction.Compute(dVals);
				myIsValueValid = true;
			}
			if (BooleanValueUpdated != null)
			{
				BooleanValueUpdated(myLastValue);
			}
		}

		/// <summary>
		/// Forwards every status change with this object as the source, then queues a recalculation
		/// if the reporting status is now Ok.
		/// </summary>
		private void OnStatusChanged(StatusSource source)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);

			if (source.StatusCode == StatusCode.Ok)
			{
				MessageQueuePoster.Post(new VoidFunction(Recalculate));
			}
		}
	}

	//This type of binary operation function only supports one record field and one constant
	internal class RecordBinaryOperationResultBooleanDataSource2 : RefCountedImpl, BooleanDataSource
	{
		private RecordDataSource myOperand;
		private Record           myOperandRecord;
		private string           myOperator;
		/// <summary>
		/// Left means the constant is the left operand, so it goes into dVals[0] and the record
		/// value into dVals[1].
		/// </summary>
		private ParameterPosition myParameterPosition;
		private double           myConstant;
		private BooleanComputeFunctionDoubleParams myComputeFunction;

		private volatile CompositeStatus myStatus;
		private bool myLastValue;
		private bool myIsValueValid;
		private volatile bool myDisposed;

		public RecordBinaryOperationResultBooleanDataSource2(RecordDataSource input, double constant, string op,
			BooleanComputeFunctionDoubleParams computeFunction, ParameterPosition constantPos)
		{
			myOperand = input;
			myOperator = op;
			myConstant = constant;
			myParameterPosition = constantPos;
			myComputeFunction = computeFunction;

			myOperand.IncrementRefCount();
			myOperandRecord = myOperand.GetRecord();
			
			myStatus = new CompositeStatus();
			myStatus.Add(myOperandRecord);
			myStatus.StatusChangedEvent += OnStatusChanged;
			myOperandRecord.FieldsChangedEvent += OnFieldsChanged;

			if (myStatus.StatusCode == StatusCode.Ok)
			{
				MessageQueuePoster.Post(new VoidFunction(Recalculate));
			}			
		}

		public bool ReadCurrentValue()
		{
			return myLastValue;
		}

		public bool IsValid()
		{
			return myIsValueValid;
		}

		public StatusCode StatusCode
		{
			get { return myStatus.StatusCode; }
		}

		public StatusDescription StatusDescription
		{
			get { return myStatus.StatusDescription; }
		}

		public ErgonomicName GetErgonomicName()
		{
			ErgonomicName inputName = myOperand.GetErgonomicName();
			CompoundErgonomicName name = new CompoundErgonomicName();
			
			// With constant 5, operator "<" and input "X", Left gives "5 < X" and otherwise "X <
			// 5"; the invariant culture keeps the decimal separator fixed.
			if (myParameterPosition == ParameterPosition.Left)
			{
				name.Append(myConstant.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + myOperator + " ")
					.Append(inputName);
			}
			else
			{
				name.Append(inputName)
					.Append(" " + myOperator + " " + myConstant.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			inputName.DecrementRefCount();
			return name;
		}

		public event BooleanValueUpdatedDelegate BooleanValueUpdated;
		public event StatusChanged StatusChangedEvent;

		protected override void dispose()
		{
            myDisposed = true;
			myOperandRecord.FieldsChangedEvent -= OnFieldsChanged;

			myStatus.StatusChangedEvent -= OnStatusChanged;
			myStatus.Remove(myOperandRecord);

			myOperandRecord.DecrementRefCount();
			myOperand.DecrementRefCount();
		}

		private void OnFieldsChanged(Record record, RecordField[] changedFields)
		{
			bool recalculate = false;
			foreach (RecordField field in changedFields)
			{
				if (field == StandardRecordFields.LAST)
				{
					recalculate = true;
					break;
				}
			}

			if (!recalculate)
			{
				return;
			}

			Recalculate();
		}

		private void Recalculate()
		{
			if (myDisposed)
			{
				return;
			}

			object val1 = myOperandRecord.ReadField(StandardRecordFields.LAST);			
			double[] dVals = new double[2];

			// With Left, dvalPosition is 1, so LAST 7.5 and constant 10 give dVals = {10, 7.5};
			// otherwise they give {7.5, 10}.
			int dvalPosition = myParameterPosition == ParameterPosition.Left ? 1 : 0;

			if (val1 is Price)
			{
				dVals[dvalPosition] = (double)(Price)val1;
			}
			else if (val1 is double)
			{
				dVals[dvalPosition] = (double)val1;
			}
			else
			{
				dVals[dvalPosition] = Double.NaN;
			}

			// Fills whichever slot the record value did not take, so the compute function always
			// sees the operands in their written order.
			dVals[1 - dvalPosition] = myConstant;

			// The constant is checked with Value.IsDefined on every pass too, so a NaN constant
			// keeps the result from ever becoming valid.
			if (Value.IsDefined(dVals[0]) && Value.IsDefined(dVals[1]))
			{
				myLastValue = myComputeFunction.Compute(dVals);
				myIsValueValid = true;
			}
			if (BooleanValueUpdated != null)
			{
				BooleanValueUpdated(myLastValue);
			}
		}

		private void OnStatusChanged(StatusSource source)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);

			// Any Ok report queues another computation, even when the value was already current.
			if (source.StatusCode == StatusCode.Ok)
			{
				MessageQueuePoster.Post(new VoidFunction(Recalculate));
			}
		}
	}
}
