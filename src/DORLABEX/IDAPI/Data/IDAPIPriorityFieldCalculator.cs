/*
 * Refreshes one input field from raw tag values in priority order, then copies it into the output
 * field.
 */
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data
{
    public class IDAPIPriorityFieldCalculator : IDAPIFieldCalculator
    {
        private IIDAPIField myInputField;
        private IIDAPIField myOutputField;

        public IDAPIPriorityFieldCalculator(IIDAPIField inputField, IDAPIField outputField)
        {
            myInputField = inputField;
            myOutputField = outputField;
        }

        public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
        {
            // This runs first so that the copy below sees the refreshed value. The input field's
            // own entry in values is overwritten as well.
            SetHighestPriorityValue(values, rawValues, myInputField);

            if (values.ContainsKey(myInputField))
            {
                values[myOutputField] = values[myInputField];
            }
        }

        private void SetHighestPriorityValue(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues, IIDAPIField targetField)
        {
            if (!values.ContainsKey(targetField))
            {
                return;
            }

            // Only fields already present in values are refreshed. Example: with tags A then B,
            // where A is null and B holds 5, the field is set to 5. If no tag has a non-null raw
            // value, the existing entry is kept.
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
            return new IIDAPIField[] { myInputField };
        }

        public override IIDAPIField GetOutputField()
        {
            return myOutputField;
        }
    }
}
