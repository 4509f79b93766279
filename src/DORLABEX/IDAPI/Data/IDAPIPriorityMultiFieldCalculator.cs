/*
 * Combines tag priority with time selection. First, each of five input fields is refreshed from
 * the highest-priority raw tag that has a non-null value. Then the input paired with the latest of
 * five snapshot timestamps is copied to the output field. Inputs and snapshots are paired by their
 * position in SetInputFields. The snapshot fields are read from values as they are, without any
 * refresh.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIPriorityMultiFieldCalculator : IDAPIFieldCalculator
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
        // These refreshes must come before the selection below, so that the copied value already
        // reflects the raw tags. An input with no entry in values is skipped and stays absent.
        SetHighestPriorityValue(values, rawValues, myInput1300LondonField);
        SetHighestPriorityValue(values, rawValues, myInput1615LondonField);
        SetHighestPriorityValue(values, rawValues, myInput1500NewYorkField);
        SetHighestPriorityValue(values, rawValues, myInput1600NewYorkField);
        SetHighestPriorityValue(values, rawValues, myInput1930AusField);

        // Position i here pairs with position i in inputFields.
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

        // The result is ignored: when no snapshot holds a value, or the paired input is absent,
        // the output keeps its earlier value. Example: if only 1500 New York and 1930 Aus have
        // snapshots and 1930 Aus is later, index 4 wins and the refreshed 1930 Aus input is
        // copied.
        SetValueForOutputField(values, evaluationSnaps, myOutputField, inputFields);
    }

    private void SetHighestPriorityValue(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues, IIDAPIField targetField)
    {
        if (!values.ContainsKey(targetField))
        {
            return;
        }

        // Walks the tags in priority order and stops at the first raw value that is present and
        // non-null. If none qualifies, the current entry stays.
        foreach (var tag in targetField.TagsByPriority)
        {
            if (rawValues.ContainsKey(tag) && rawValues[tag] != null)
            {
                values[targetField] = rawValues[tag];
                break;
            }
        }
    }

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
