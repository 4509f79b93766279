/*
 * Chooses one of five evaluation values by which of five snapshot timestamps is latest, and copies
 * it into the evaluation output field. SetInputFields and SetOutputFields must be called before
 * Calculate. Calculate builds two parallel five-element arrays and hands them to the base class
 * selection helper. When a dirty flag field is configured, Calculate writes "False" to it before
 * the selection, then "True" followed by "False" afterwards.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIEvaluationFieldCalculator : IDAPIFieldCalculator
{
    /// <summary>
    /// Each evaluation field below is paired with the snapshot field of the same market and time.
    /// The pairing comes from position in the arrays Calculate builds, not from the names.
    /// </summary>
    private IIDAPIField myEval1300LondonField;
    private IIDAPIField myEval1615LondonField;
    private IIDAPIField myEval1500NewYorkField;
    private IIDAPIField myEval1600NewYorkField;
    private IIDAPIField myEval1930AusField;
    private IIDAPIField myEvalSnap1300LondonField;
    private IIDAPIField myEvalSnap1615LondonField;
    private IIDAPIField myEvalSnap1500NewYorkField;
    private IIDAPIField myEvalSnap1600NewYorkField;
    private IIDAPIField myEvalSnap1930AusField;
    private IIDAPIField myEvaluationField;
    /// <summary>
    /// Optional; when it is left null, Calculate never touches a dirty flag entry in values.
    /// </summary>
    private IIDAPIField myDirtyFlagField;

    public override IIDAPIField[] GetInputFields()
    {
        return new IIDAPIField[]
        {
            myEval1300LondonField,
            myEval1615LondonField,
            myEval1500NewYorkField,
            myEval1600NewYorkField,
            myEval1930AusField,
            myEvalSnap1300LondonField,
            myEvalSnap1615LondonField,
            myEvalSnap1500NewYorkField,
            myEvalSnap1600NewYorkField,
            myEvalSnap1930AusField
        };
    }

    public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
    {
        if (myDirtyFlagField != null)
        {
            values[myDirtyFlagField] = "False";
        }

        // Position i here must match position i in evaluations: the snapshot found to be latest
        // selects the evaluation at that same index.
        var evaluationSnaps = new IIDAPIField[]
        {
            myEvalSnap1300LondonField,
            myEvalSnap1615LondonField,
            myEvalSnap1500NewYorkField,
            myEvalSnap1600NewYorkField,
            myEvalSnap1930AusField
        };

        var evaluations = new IIDAPIField[]
        {
            myEval1300LondonField,
            myEval1615LondonField,
            myEval1500NewYorkField,
            myEval1600NewYorkField,
            myEval1930AusField
        };

        // The base helper casts each present, non-null snapshot value to DateTime and keeps the
        // first strictly greater one, so a tie goes to the earlier position. Example: 1300 London
        // at 09:00 and 1600 New York at 16:00, with the rest absent, gives index 3, so
        // myEval1600NewYorkField's value is copied. If no snapshot has a value, or the chosen
        // evaluation has no entry, the output keeps its earlier value.
        SetValueForOutputField(values, evaluationSnaps, myEvaluationField, evaluations);

        if (myDirtyFlagField != null)
        {
            values[myDirtyFlagField] = "True";
            // This is a little hack to trigger other calculators that's dependent on an update to this field (e.g. historic fields) 
            values[myDirtyFlagField] = "False";
        }
    }

    public void SetInputFields(IIDAPIField eval1300London,
        IIDAPIField eval1615London,
        IIDAPIField eval1500NewYork,
        IIDAPIField eval1600NewYork,
        IIDAPIField eval1930Aus,
        IIDAPIField evalSnap1300London,
        IIDAPIField evalSnap1615London,
        IIDAPIField evalSnap1500NewYork,
        IIDAPIField evalSnap1600NewYork,
        IIDAPIField evalSnap1930Aus)
    {
        myEval1300LondonField = eval1300London;
        myEval1615LondonField = eval1615London;
        myEval1500NewYorkField = eval1500NewYork;
        myEval1600NewYorkField = eval1600NewYork;
        myEval1930AusField = eval1930Aus;
        myEvalSnap1300LondonField = evalSnap1300London;
        myEvalSnap1615LondonField = evalSnap1615London;
        myEvalSnap1500NewYorkField = evalSnap1500NewYork;
        myEvalSnap1600NewYorkField = evalSnap1600NewYork;
        myEvalSnap1930AusField = evalSnap1930Aus;
    }

    public void SetOutputFields(IIDAPIField evaluation, IIDAPIField dirtyFlag = null)
    {
        myEvaluationField = evaluation;
        myDirtyFlagField = dirtyFlag;
    }

    public override IIDAPIField GetOutputField()
    {
        return myEvaluationField;
    }
}
