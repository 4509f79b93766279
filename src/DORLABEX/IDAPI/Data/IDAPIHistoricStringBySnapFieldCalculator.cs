/*
 * Picks one of a fixed list of output values by which of five snapshot timestamps is latest, with
 * one twist. When the latest is the 1300 London or 1500 New York snapshot, and its partner (1615
 * London or 1600 New York) holds a time within seven days of it, the partner's position is used
 * instead. Snapshot fields and output values are matched by position, in the order GetInputFields
 * returns them. Calculate finds the latest index through the base helper, ResolveTargetIndex may
 * swap it for the partner's, and SetOutputFromIndex writes the matching value.
 */
using System;
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIHistoricStringBySnapFieldCalculator : IDAPIFieldCalculator
{
    private IIDAPIField myEvalSnap1300LondonField;
    private IIDAPIField myEvalSnap1615LondonField;
    private IIDAPIField myEvalSnap1500NewYorkField;
    private IIDAPIField myEvalSnap1600NewYorkField;
    private IIDAPIField myEvalSnap1930AusField;
    /// <summary>
    /// Positional: entry i is written when snapshot i, in GetInputFields order, is the one chosen.
    /// </summary>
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
        IIDAPIField[] evaluationFields = GetInputFields();
        // Nothing is written when no snapshot field holds a non-null value.
        int? latestIndex = FindIndexOfMostRecentTime(values, evaluationFields);

        if (!latestIndex.HasValue)
        {
            return;
        }

        int targetIndex = ResolveTargetIndex(values, evaluationFields, latestIndex.Value);
        SetOutputFromIndex(values, targetIndex);
    }

    private int ResolveTargetIndex(Dictionary<IIDAPIField, object> values, IIDAPIField[] evaluationFields, int latestIndex)
    {
        IIDAPIField latestField = evaluationFields[latestIndex];
        IIDAPIField alternateFieldForSnapshot = GetAlternateSnapshotField(latestField);

        if (alternateFieldForSnapshot == null)
        {
            return latestIndex;
        }

        if (!values.TryGetValue(alternateFieldForSnapshot, out object alternateRaw) || !(alternateRaw is DateTime alternateSnapshotTime))
        {
            return latestIndex;
        }

        if (!values.TryGetValue(latestField, out object latestRaw) || !(latestRaw is DateTime latestSnapshotTime))
        {
            return latestIndex;
        }

        // Duration makes the gap absolute, so it does not matter which of the two times is
        // earlier. Example: 1300 London on day 10 and 1615 London on day 5 gives 5 days, so index
        // 1 is used. If 1615 London were on day 1, the gap would be 9 days and index 0 would stay.
        TimeSpan snapshotAge = (latestSnapshotTime - alternateSnapshotTime).Duration();
        if (snapshotAge < TimeSpan.FromDays(7))
        {
            int alternateIndex = IndexOfField(evaluationFields, alternateFieldForSnapshot);
            if (alternateIndex >= 0)
            {
                return alternateIndex;
            }
        }

        return latestIndex;
    }

    private IIDAPIField GetAlternateSnapshotField(IIDAPIField field)
    {
        // Compared with ==, which for interface-typed operands is reference equality. Only these
        // two snapshots have a partner; 1615 London, 1600 New York and 1930 Aus return null, which
        // keeps the latest index.
        if (field == myEvalSnap1300LondonField)
        {
            return myEvalSnap1615LondonField;
        }

        if (field == myEvalSnap1500NewYorkField)
        {
            return myEvalSnap1600NewYorkField;
        }

        return null;
    }

    private int IndexOfField(IIDAPIField[] evaluationFields, IIDAPIField field)
    {
        for (int i = 0; i < evaluationFields.Length; i++)
        {
            if (evaluationFields[i].Equals(field))
            {
                return i;
            }
        }

        return -1;
    }

    private void SetOutputFromIndex(Dictionary<IIDAPIField, object> values, int targetIndex)
    {
        // If there is no value list, or the index falls outside it, the output is left untouched.
        if (myValues == null)
        {
            return;
        }

        if (targetIndex >= 0 && targetIndex < myValues.Length)
        {
            values[myOutputField] = myValues[targetIndex];
        }
    }
}
