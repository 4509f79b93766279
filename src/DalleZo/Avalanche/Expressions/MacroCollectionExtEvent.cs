/*
 * Event signature that passes an extended macro collection as its source.
 */
namespace DalleZo.Avalanche.Expressions
{
	public delegate void MacroCollectionExtEvent(MacroCollectionExt source);
}
