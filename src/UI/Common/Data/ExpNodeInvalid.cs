namespace UI.Common.Data
{
    /// <summary>
    /// Used for displaying of an error message(operator overloading is not supported)
    /// </summary>
    public class ExpNodeInvalid : ExpNode
    {
        /// <summary>
        /// Definition returned by the function/operator of the parent node
        /// </summary>
        public string ErrorMessage { get; set; }

        public override void CalculateValue()
        {
            FireValueChanging();

            // The error message becomes the node's value each time, so a changed ErrorMessage
            // shows up on the next calculation.
            Value = new ExpValue(ErrorMessage, ExpressionValueType.Error);
            IsCalculationNeeded = false;

            FireValueChanged();
        }
    }
}
