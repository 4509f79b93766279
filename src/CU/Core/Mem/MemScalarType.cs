/*
 * Describes the layout for a single unmanaged value T: a block whose data is sizeof(T) bytes,
 * tagged with this type's ID. Construct allocates, tags and writes the value. TryWriteValue and
 * TryRead check capacity or type ID first, while Write and Read access memory without checks.
 * InitInstance keeps one instance per T and reports, without replacing it, any later call that
 * gives a different ID.
 */
namespace CU.Core.Mem
{
	public class MemScalarType<T> : MemValueTypeBase<T> 
		where T : unmanaged
	{
		private static MemScalarType<T> ourInstance;

		protected MemScalarType(ushort id, string name) : base(id, name)
		{
		}

		protected MemScalarType(ushort id) : base(id, DefaultName)
		{
		}

		public override MemPtr Construct()
		{
			MemPtr ptr = MemPtr.AllocOrThrow(DataSize);
			SetTypeInfo(ptr);
			Write(ptr, default);
			return ptr;
		}
		public override MemPtr Construct(T value)
		{
			MemPtr ptr = MemPtr.AllocOrThrow(DataSize);
			SetTypeInfo(ptr);
			Write(ptr, value);
			return ptr;
		}

		public override bool TryWriteValue(MemPtr ptr, T value)
        {
			if (!CanWrite(ptr))
				return false;

			Write(ptr, value);
			return true;
        }

		public override bool TryGetValue(MemPtr src, out T value)
        {
			return TryRead(src, out value);
        }

		/// <summary>
		/// Hides the base DataSize; for example, long gives 8 bytes.
		/// </summary>
		public static new unsafe uint DataSize => (uint) sizeof(T);

		public bool CanWrite(MemPtr ptr)
        {
			return ptr.CanWrite(DataSize, ID);
        }

		public unsafe void Write(MemPtr ptr, T value)
        {
			var ptrT = (T*)ptr.DataPtr;
			*ptrT = value;
        }

		public bool CanRead(MemPtr ptr)
        {
			// Reading needs a non-null pointer whose block carries this type's ID.
			return ptr.NotNull && ptr.TypeID == ID;
        }

		public unsafe T Read(MemPtr ptr)
        {
			var ptrT = (T*)ptr.DataPtr;
			return *ptrT;
        }

		public bool TryRead(MemPtr ptr, out T value)
        {
			if (!CanRead(ptr))
            {
				value = default;
				return false;
            }

			value = Read(ptr);
			return true;
        }

		public static string DefaultName => typeof(T).Name;

		public static MemScalarType<T> Instance => ourInstance;

		internal static MemScalarType<T> InitInstance(ushort id, string name)
        {
			if (ourInstance == null)
            {
				ourInstance = new MemScalarType<T>(id, name);
			} 
			else if (id != ourInstance.ID)
            {
				DebugUtil.Failed($"Redefining MemScalarType<{typeof(T).Name}> ID: was {ourInstance.ID}; now {id}");
			}
			else if (id != ourInstance.ID || name != ourInstance.Name)
			{
				DebugUtil.Failed("Redefining MemScalarType<" + typeof(T).Name + "> Name: was " + ourInstance.Name + "; now " + name);
			}

			return ourInstance;
        }

		internal static MemScalarType<T> InitInstance(ushort id)
        {
			return InitInstance(id, typeof(T).Name);
        }

	}

}
