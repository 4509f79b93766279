/*
 * Passes one record data source through a single-input composite record built with `PlusFunction`,
 * while wrapping its name in a prefix and a closing parenthesis. Time zone, format and linearity
 * are read straight from the operand. The constructor takes a reference on the operand, and
 * dispose gives it back.
 */
using System;
using DalleZo.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.RecordFunctions
{
	internal class ModifierRecordDataSource : ArithmeticResultRecordDataSource, QuestionablyLinear
	{
		private String myModName;
		private RecordDataSource myOperand;

		public ModifierRecordDataSource(String modName, RecordDataSource input)
		{
			myModName = modName;
			myOperand = input;

			myOperand.IncrementRefCount();
		}

		public bool IsLinear
		{
			get { return IsDataSourceLinear(myOperand); }
		}

		public override ErgonomicName GetErgonomicName()
		{
			ErgonomicName innerName = myOperand.GetErgonomicName();
			CompoundErgonomicName name = new CompoundErgonomicName();
			// With myModName "abs(" and an inner name "X", the name reads "abs(X)", so the prefix
			// must carry its own opening parenthesis.
			name.Append(myModName).Append(innerName).Append(")");
			innerName.DecrementRefCount();
			return name;
		}

		public override TimeZoneOffset GetTimeZoneOffset()
		{
			return myOperand.GetTimeZoneOffset();
		}

		public override LiveFormatDef GetFormatDef()
		{
			return myOperand.GetFormatDef();
		}

		public override Record GetRecord()
		{
			Record inputRecord = myOperand.GetRecord();
			CompositeRecord outputRecord = new CompositeRecord(new Record[] {inputRecord},
				RecordFunctions.PlusFunction.Instance);
			// The input record is released here once the composite has been built around it.
			inputRecord.DecrementRefCount();
			return outputRecord;
		}

		protected override void dispose()
		{
			base.dispose();

			myOperand.DecrementRefCount();
		}
	}
}
