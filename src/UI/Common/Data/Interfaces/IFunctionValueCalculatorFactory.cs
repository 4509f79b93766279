/*
 * Describes a factory whose parameterless Create returns a function value calculator.
 */
namespace UI.Common.Data.Interfaces
{
    public interface IFunctionValueCalculatorFactory
    {
        IFunctionValueCalculator Create();
    }
}
