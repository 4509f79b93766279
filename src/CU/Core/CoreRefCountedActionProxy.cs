using System;

namespace CU.Core
{
	/// <summary> 'onReleased' action is called when the ref count drops to zero </summary>
	public class CoreRefCountedActionProxy : CoreRefCountedBaseMT
	{
		/// <summary>
		/// Starts with a count of 1, so the creator owns the first reference. The action runs when
		/// the last Release is called.
		/// </summary>
		public CoreRefCountedActionProxy(Action onReleased)
			: base(1)
		{
			myOnReleased = onReleased;
		}

		protected override void OnReleased()
		{
			myOnReleased?.Invoke();
		}

		Action myOnReleased;
	}

}
