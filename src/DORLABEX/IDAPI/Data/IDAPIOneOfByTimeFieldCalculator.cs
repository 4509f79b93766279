/*
 * Selects one of five input values by which of five snapshot timestamps is latest, writes it to
 * the output field, and then optionally passes it through tag mapping. Input fields and snapshot
 * fields are paired by their position in SetInputFields. The base helper finds the latest snapshot
 * and copies the input at the same index. The input values are used as they already stand in
 * values, with no refresh from raw tags.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIOneOfByTimeFieldCalculator : IDAPIFieldCalculator
{
    private IIDAPIField myInput1300LondonField;
    private IIDAPIField myInput1615LondonField;
    private IIDAPIField myInput1500NewYorkField;
    private IIDAPIField myInput1600NewYorkField;
    private IIDAPIField myInput1930AusField;
    private IIDAPIField myEvalSnap1300LondonField;
    private IIDAPIField myEvalSnap1615LondonField;
    private IIDAPIField myEvalSnap1500NewYorkField;
    private IIDAPIField myEvalSnap1600NewYorkField;
    private IIDAPIField myEvalSnap1930AusField;
    private IIDAPIField myOutputField;
    private string myMappingTag;

    public void SetInputFields(IIDAPIField input1300London,
        IIDAPIField input1615London,
        IIDAPIField input1500NewYork,
        IIDAPIField input1600NewYork,
        IIDAPIField input1930Aus,
        IIDAPIField evalSnap1300London,
        IIDAPIField evalSnap1615London,
        IIDAPIField evalSnap1500NewYork,
        IIDAPIField evalSnap1600NewYork,
        IIDAPIField evalSnap1930Aus)
    {
        myInput1300LondonField = input1300London;
        myInput1615LondonField = input1615London;
        myInput1500NewYorkField = input1500NewYork;
        myInput1600NewYorkField = input1600NewYork;
        myInput1930AusField = input1930Aus;
        myEvalSnap1300LondonField = evalSnap1300London;
        myEvalSnap1615LondonField = evalSnap1615London;
        myEvalSnap1500NewYorkField = evalSnap1500NewYork;
        myEvalSnap1600NewYorkField = evalSnap1600NewYork;
        myEvalSnap1930AusField = evalSnap1930Aus;
    }

    public void SetOutputField(IIDAPIField field)
    {
        myOutputField = field;
    }

    public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
    {
        // The order must match inputFields position for position. When two timestamps are equal,
        // the earlier position here wins.
        var evaluationSnaps = new IIDAPIField[]
        {
            myEvalSnap1300LondonField,
            myEvalSnap1615LondonField,
            myEvalSnap1500NewYorkField,
            myEvalSnap1600NewYorkField,
            myEvalSnap1930AusField
        };

        var inputFields = new IIDAPIField[]
        {
            myInput1300LondonField,
            myInput1615LondonField,
            myInput1500NewYorkField,
            myInput1600NewYorkField,
            myInput1930AusField
        };

        // The helper returns false when no snapshot holds a value, or when the paired input has no
        // entry in values. An input entry holding null still counts as set, so mapping then
        // receives a null string.
        if (SetValueForOutputField(values, evaluationSnaps, myOutputField, inputFields))
        {
            // Do mapping only if the value is set.
            mapValueIfNeeded(values);
        }
    }

    public void SetMappingTag(string mappingTag)
    {
        myMappingTag = mappingTag;
    }

    private void mapValueIfNeeded(Dictionary<IIDAPIField, object> values)
    {
        if (!string.IsNullOrWhiteSpace(myMappingTag))
        {
            // The tag is ignored when it is null, empty or whitespace. Otherwise the output value,
            // converted with ToString, is replaced by the mapped result.
            values[myOutputField] = IDAPIFields.GetMappedValueForTag(myMappingTag, values[myOutputField]?.ToString(), null);
        }
    }

    /// <summary>
    /// Lists the inputs before the snapshots, a different grouping from the arrays Calculate
    /// builds; callers see all ten fields this calculator reads.
    /// </summary>
    public override IIDAPIField[] GetInputFields()
    {
        return new IIDAPIField[]
        {
            myInput1300LondonField,
            myInput1615LondonField,
            myInput1500NewYorkField,
            myInput1600NewYorkField,
            myInput1930AusField,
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
}
