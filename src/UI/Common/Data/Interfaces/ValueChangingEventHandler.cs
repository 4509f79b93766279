/*
 * Defines the callback type of the ValueChanging event, which carries only the node.
 */
namespace UI.Common.Data.Interfaces
{
    public delegate void ValueChangingEventHandler(IExpNode node);
}
