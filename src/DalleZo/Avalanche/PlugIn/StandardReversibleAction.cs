/*
 * Base class for reversible actions: subclasses supply Do and Undo, Redo repeats Do, and Reduce
 * returns false unless it is overridden. The file also defines an empty exception type.
 */
using System;


namespace DalleZo.Avalanche.PlugIn
{
	public class ReversibleActionException : Exception
	{
		public ReversibleActionException() : base() {
		}
	}

	[Serializable]
	public abstract class StandardReversibleAction : ReversibleAction
	{
		public abstract void Do();
		public abstract void Undo();

		public virtual void Redo() {
			Do();
		}

		public virtual bool Reduce(ReversibleAction action) {
			return false;
		}

		protected StandardReversibleAction() 
		{
		}
	}
}
