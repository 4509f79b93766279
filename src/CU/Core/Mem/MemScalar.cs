using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.RuntimeHelpers;


namespace CU.Core.Mem
{
	/// <summary>
	/// 
	/// MemScalar: A thin allocated memory wrapper for a simple unmanaged value
	/// 
	/// IMPORTANT!!! Operations in this class are NOT thread-safe.
	/// Client should take care about thread safety of data (typically, use locks/mutexes).
	/// 
	/// Motivation: 
	/// Client may wish to avoid GC pressure by allocating runtime object to arena-based
	/// shared memory.
	/// Client may wish to pass alias to unmanaged memory block that could be
	/// consistent with other processes
	/// 
	/// Technique:
	/// Allocate a MemBlock for the structure, populating the type information
	/// Write the value to allocated memory
	/// Store pointer in the handle
	/// </summary>
    public class MemScalar<T> where T : unmanaged
    {
        /// <summary>
        /// Resolved once per T in the static constructor. If it stays null, construction and reads
        /// throw NullReferenceException.
        /// </summary>
        private static MemScalarType<T> ourMemType;

        /// <summary>
        /// Never null. A default-constructed scalar holds a null block, and TryGetValue then
        /// returns false.
        /// </summary>
        private MemObject myPtr = new MemObject();

        /// ======================================================================
        #region Construction

        static MemScalar()
        {
            ourMemType = MemType.ResolveValue(typeof(T)) as MemScalarType<T>;
            DebugUtil.Verify(ourMemType != null,
                "MemScalarType not resolved for " + typeof(T).Name);
        }

        public MemScalar()
        {
        }

        /// <summary>
        /// Construct a MemScalar by allocating a new MemBlock and populating it with the specified value after writing
        /// </summary>
        /// <param name="value"></param>
        public MemScalar(T value)
        {
            // AllocOrThrow inside Construct throws when allocation fails, so no null block is
            // linked here.
            MemPtr ptr = ourMemType.Construct(value);
            myPtr.Link(ptr);
        }

#endregion Construction
        /// ======================================================================
        #region Public

        public bool IsNull => myPtr.IsNull;

		public bool NotNull => myPtr.NotNull;

#endregion Public
        /// ======================================================================
        #region ValueOps

		// Convenience. Useful when working with nullable types and/or multiple return paths
		public bool TryGetValue(out T value)
		{
			// Reads fail both when there is no block and when the block's type ID is not this
			// scalar type's.
			return ourMemType.TryRead(myPtr, out value);
		}

        #endregion ValueOps
    }
}
