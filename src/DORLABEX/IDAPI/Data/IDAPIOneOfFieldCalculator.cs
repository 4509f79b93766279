/*
 * Copies into the output field the value of the first input field, in SetInputFields order, that
 * has an entry in values.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIOneOfFieldCalculator : IDAPIFieldCalculator
{
    private IIDAPIField[] myInputFields;
    private IIDAPIField myOutputField;

    public void SetInputFields(params IIDAPIField[] fields)
    {
        myInputFields = fields;
    }

    public void SetOutputField(IIDAPIField field)
    {
        myOutputField = field;
    }

    public override IIDAPIField[] GetInputFields()
    {
        return myInputFields;
    }

    public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
    {
        foreach (var field in myInputFields)
        {
            // The presence of the key decides. An entry holding null still wins and ends the
            // search; if no input has an entry, the output is left unchanged.
            if (values.ContainsKey(field))
            {
                values[myOutputField] = values[field];
                return;
            }
        }
    }

    public override IIDAPIField GetOutputField()
    {
        return myOutputField;
    }
}
