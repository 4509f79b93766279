/*
 * Writes a fixed value to the output field whenever the input field has an entry in values, and
 * null otherwise; the base class's tag mapping is not applied.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data;

public class IDAPIValueMappingFieldCalculator : IDAPIMappingFieldCalculator
{
    private readonly object myValue;

    public IDAPIValueMappingFieldCalculator(IIDAPIField inputField, IDAPIField outputField, object value) : base(inputField, outputField)
    {
        myValue = value;
    }

    public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
    {
        values[myOutputField] = values.ContainsKey(myInputField) ? myValue : null;    
    }
}
