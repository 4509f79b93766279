/*
 * Leaf node whose calculation always yields ExpValue.EmptyValue, raising the usual change events
 * around that assignment.
 */
namespace UI.Common.Data
{
    public class ExpNodeEmpty : ExpNode
    {
        public override void CalculateValue()
        {
            FireValueChanging();
            Value = ExpValue.EmptyValue;
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
