/*
 * Event signature carrying the affected node and its value as an object.
 */
namespace JaltaZa.Interfaces
{
    public delegate void ValueChangedEventHandler(IExpNode node, object value);
}
