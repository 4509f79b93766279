/*
 * Factory contract whose only operation yields an IFunctionValueCalculator.
 */
namespace JaltaZa.Interfaces
{
    public interface IFunctionValueCalculatorFactory
    {
        IFunctionValueCalculator Create();
    }
}
