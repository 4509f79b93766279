/*
 * Event signature carrying only the affected node, with no value attached.
 */
namespace JaltaZa.Interfaces
{
    public delegate void ValueChangingEventHandler(IExpNode node);
}
