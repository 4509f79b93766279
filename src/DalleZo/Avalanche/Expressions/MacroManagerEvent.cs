/*
 * Event signature that passes a macro manager as its source.
 */
namespace DalleZo.Avalanche.Expressions
{
	public delegate void MacroManagerEvent(MacroManager source);
}
