/*
 * Callback signatures for formula-change and cyclic-formula notifications, each with its own
 * argument type.
 */
using UI.Common.Data.EventArgs;

namespace UI.Common.Data
{
    public delegate void FormulaChangedEventHandler(FormulaChangedEventArgs formulaArgs);
    public delegate void FormulaCyclicEventHandler(FormulaCyclicEventArgs formulaArgs);
}
