/*
 * Declares a manager contract with a refresh-completion flag, teardown, and execution under an
 * optional owner window, plus a generic form that adds a parameterized refresh at a cell position
 * with a completion callback.
 */
using System.Windows;
using DORLABEX.Base;
using XL.Common.Params;

namespace UI.Managers
{
	public interface IManager
	{
		bool IsRefreshDone { get; }

		void DeInit ();
		void Execute (Window owner = null);
	}

	public interface IManager<TParams> : IManager where TParams : IXLBaseParams
    {
		void Refresh (TParams xlParams, XLPosition cellPosition, System.Action refreshDone);
	}
}
