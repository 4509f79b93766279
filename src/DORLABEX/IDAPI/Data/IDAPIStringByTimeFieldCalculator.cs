/*
 * Writes one of a fixed list of output values into the output field, chosen by which of five
 * snapshot timestamps is latest. Value i from SetOutputValues goes with snapshot i in
 * SetInputFields order. There is no partner-swap rule and no mapping.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIStringByTimeFieldCalculator : IDAPIFieldCalculator
{
    private IIDAPIField myEvalSnap1300LondonField;
    private IIDAPIField myEvalSnap1615LondonField;
    private IIDAPIField myEvalSnap1500NewYorkField;
    private IIDAPIField myEvalSnap1600NewYorkField;
    private IIDAPIField myEvalSnap1930AusField;
    private object[] myValues;
    private IIDAPIField myOutputField;

    public void SetInputFields(IIDAPIField evalSnap1300London,
        IIDAPIField evalSnap1615London,
        IIDAPIField evalSnap1500NewYork,
        IIDAPIField evalSnap1600NewYork,
        IIDAPIField evalSnap1930Aus)
    {
        myEvalSnap1300LondonField = evalSnap1300London;
        myEvalSnap1615LondonField = evalSnap1615London;
        myEvalSnap1500NewYorkField = evalSnap1500NewYork;
        myEvalSnap1600NewYorkField = evalSnap1600NewYork;
        myEvalSnap1930AusField = evalSnap1930Aus;
    }


    /// <summary>
    /// Calculate indexes this array by the position of the winning snapshot, so it needs one value
    /// per snapshot, five in all.
    /// </summary>
    public void SetOutputValues(params object[] values)
    {
        myValues = values;
    }

    public void SetOutputField(IIDAPIField field)
    {
        myOutputField = field;
    }

    public override IIDAPIField[] GetInputFields()
    {
        return new IIDAPIField[]
        {
            myEvalSnap1300LondonField,
            myEvalSnap1615LondonField,
            myEvalSnap1500NewYorkField,
            myEvalSnap1600NewYorkField,
            myEvalSnap1930AusField
        };
    }

    public override IIDAPIField GetOutputField()
    {
        return myOutputField;
    }

    public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
    {
        var evaluationFields = new IIDAPIField[]
        {
            myEvalSnap1300LondonField,
            myEvalSnap1615LondonField,
            myEvalSnap1500NewYorkField,
            myEvalSnap1600NewYorkField,
            myEvalSnap1930AusField,
        };

        // Example: with snapshots only at 1615 London and 1930 Aus, the latter later, index 4 wins
        // and myValues[4] is written. When no snapshot has a value, the output is left unchanged.
        SetValueForOutputField(values, evaluationFields, myOutputField, myValues);
    }
}
