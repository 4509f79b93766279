/*
 * Defines a node callback that carries the node and a value typed as object.
 */
namespace UI.Common.Data.Interfaces
{
    public delegate void ValueChangedEventHandler(IExpNode node, object value);
}
