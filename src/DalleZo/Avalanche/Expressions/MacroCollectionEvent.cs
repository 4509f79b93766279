/*
 * Event signature that passes a macro collection as its source.
 */
namespace DalleZo.Avalanche.Expressions
{
	public delegate void MacroCollectionEvent(MacroCollection source);
}
