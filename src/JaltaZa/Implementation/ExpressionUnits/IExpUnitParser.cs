namespace JaltaZa.Implementation.ExpressionUnits
{
    /// <summary>
    /// Parser that is able to evaluate one formula token/unit
    /// </summary>
    public interface IExpUnitParser
    {
        /// <summary>
        /// Parses current data (input) into an ExpUnit.
        /// For this to have a meaning, the input had to be set before this method is called.
        /// </summary>
        ExpUnit Parse();
    }
}
