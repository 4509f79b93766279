/*
 * Holds five input fields and one output field, and passes them to the base calculator's
 * SetValueForOutputField to fill in the output value. Callers must call SetInputFields and
 * SetOutputField before GetInputFields or Calculate, because fields that were never set stay null
 * and are passed on as null. Calculate works only from the field-keyed values and ignores
 * rawValues.
 */
namespace DORLABEX.IDAPI.Data
{
    #region

    using System.Collections.Generic;
    using Interfaces;

    #endregion

    public class IDAPIEvalDateFieldCalculator : IDAPIFieldCalculator
    {
        private IIDAPIField myInput1300LondonField;
        private IIDAPIField myInput1615LondonField;
        private IIDAPIField myInput1500NewYorkField;
        private IIDAPIField myInput1600NewYorkField;
        private IIDAPIField myInput1930AusField;
        private IIDAPIField myOutputField;

        public void SetInputFields(IIDAPIField input1300London, IIDAPIField input1615London,
            IIDAPIField input1500NewYork, IIDAPIField input1600NewYork, IIDAPIField input1930Aus)
        {
            myInput1300LondonField = input1300London;
            myInput1615LondonField = input1615London;
            myInput1500NewYorkField = input1500NewYork;
            myInput1600NewYorkField = input1600NewYork;
            myInput1930AusField = input1930Aus;
        }

        public void SetOutputField(IIDAPIField field)
        {
            myOutputField = field;
        }

        public override IIDAPIField[] GetInputFields()
        {
            // A new array is built on each call, in the same order that Calculate uses. Callers
            // can change the returned array without affecting this calculator.
            return new[]
            {
                myInput1300LondonField, myInput1615LondonField, myInput1500NewYorkField, myInput1600NewYorkField,
                myInput1930AusField
            };
        }

        public override IIDAPIField GetOutputField()
        {
            return myOutputField;
        }

        public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
        {
            var inputFields = new[]
            {
                myInput1300LondonField, myInput1615LondonField, myInput1500NewYorkField, myInput1600NewYorkField,
                myInput1930AusField
            };
            // The base method works out the output from the five inputs, given in the same order
            // that GetInputFields reports them.
            SetValueForOutputField(values, inputFields, myOutputField);
        }
    }
}
