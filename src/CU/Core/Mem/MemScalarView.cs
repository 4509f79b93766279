/*
 * A view of a scalar block that stores a MemPtr by plain assignment, with no reference handling of
 * its own; its static constructor resolves the MemScalarType for T once per T and verifies that it
 * exists.
 */
using System.Runtime.CompilerServices;

namespace CU.Core.Mem
{
	public struct MemScalarView<T> where T : unmanaged
	{
		private MemPtr myPtr;

		private static MemScalarType<T> ourMemType;

		public MemScalarView(MemPtr ptr)
		{
			myPtr = ptr;
		}

		public MemScalarView(MemHandle h)
		{
			myPtr = new MemPtr(h);
		}

		public MemPtr MemPtr => myPtr;

		public MemHandle MemHandle => myPtr.GetHandle();

		/// ======================================================================
		#region Construction

		static MemScalarView()
		{
			ourMemType = MemType.ResolveValue(typeof(T)) as MemScalarType<T>;
			DebugUtil.Verify(ourMemType != null,
				"MemScalarType not resolved for " + typeof(T).Name);
		}

		#endregion Construction
	}

}
