using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// Expression Node which is used for any error processing.
    /// </summary>
    public class ExpNodeInvalid : ExpNode
    {
        public string ErrorMessage { get; set; }

        public override void CalculateValue()
        {
            FireValueChanging();
            // The error text becomes the value, with type Error, so the failure travels through
            // evaluation as a value and is not thrown.
            Value = new ExpValue(ErrorMessage, ExpressionValueType.Error);
            IsCalculationNeeded = false;
            FireValueChanged();
        }
    }
}
