/*
 * Copies one input field's value into an output field. When a mapping tag has been set, it then
 * replaces that value with the result of IDAPIFields.GetMappedValueForTag for the tag and the
 * value's string form. The input and output fields are protected so that a subclass can compute
 * the output differently.
 */
using DORLABEX.IDAPI.Interfaces;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Data
{
    public class IDAPIMappingFieldCalculator : IDAPIFieldCalculator
    {
        protected IIDAPIField myInputField;
        protected IDAPIField myOutputField;
        private string myMappingTag;

        public IDAPIMappingFieldCalculator(IIDAPIField inputField, IDAPIField outputField)
        {
            myInputField = inputField;
            myOutputField = outputField;
        }

        public void SetMappingTag(string mappingTag)
        {
            myMappingTag = mappingTag;
        }

        public override void Calculate(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues)
        {
            // The output is always written. An input with no entry in values yields null, and that
            // null is still passed on to mapping.
            values[myOutputField] = values.ContainsKey(myInputField) ? values[myInputField] : null;
            mapValueIfNeeded(values);
        }

        private void mapValueIfNeeded(Dictionary<IIDAPIField, object> values)
        {
            if (!string.IsNullOrWhiteSpace(myMappingTag))
            {
                values[myOutputField] = IDAPIFields.GetMappedValueForTag(myMappingTag, values[myOutputField]?.ToString(), null);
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
