namespace UI.Common.Data
{
    /// <summary>
    /// Represents a leaf node that doesn't have a child. It is a concrete value.
    /// </summary>
    public class ExpNodeName : ExpNode
    {
        /// <summary>
        /// The construction-time value is kept so that recalculation always restores the same
        /// constant.
        /// </summary>
        private object myOriginalValue;

        /// <summary>
        /// Initializes a new instance of ExpNodeName class.
        /// </summary>
        /// <param name="originalValue">Value that must be used by the name node</param>
        public ExpNodeName(object originalValue)
        {
            myOriginalValue = originalValue;
            Value = new ExpValue(myOriginalValue);
            // The value is already set in the constructor, so a name node is usable without ever
            // being calculated.
            IsCalculationNeeded = false;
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
