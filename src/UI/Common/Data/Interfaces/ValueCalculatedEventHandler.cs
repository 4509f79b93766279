/*
 * Defines the callback that delivers a calculator's result together with the calculator itself.
 */
namespace UI.Common.Data.Interfaces
{
    public delegate void ValueCalculatedEventHandler(IFunctionValueCalculator sender, IExpValue result);
}
