/*
 * Leaf node wrapping a fixed object; each calculation builds a new ExpValue from it. It has no
 * parameters, so it never reports itself as changing.
 */
namespace UI.Common.Data
{
    public class ExpNodeConst : ExpNode
    {
        private object myOriginalValue;
        
        public ExpNodeConst(object originalValue)
        {
            myOriginalValue = originalValue;
        }

        public override void CalculateValue()
        {
            FireValueChanging();
            Value = new ExpValue(myOriginalValue);
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
