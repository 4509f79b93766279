/*
 * Array of handles whose items may each be of any flat type: a flat pointer adds its handle, a
 * flat object adds the handle from GetHandle(true), and a scalar adds a newly allocated scalar
 * handle. Views are built from the array's current pointer or, inside a record, from a handle
 * resolved against the record's root.
 */
using System;

namespace CU.ShMem
{
	public class TVarArray : TFlatArray<FlatHandle, TVarView, FlatHandle>,
		IFlatObjectT<TVarArrayView>
	{
		public TVarArray()
		{ }

		/// <summary>
		/// The user type number is applied to the var-array flat type for this array.
		/// </summary>
		public TVarArray(ushort userType)
			:
			base(FlatType.VarArray.ApplyUserID(userType))
		{ }

		public bool Append(FlatPtr ptr)
		{
			return base.Append(ptr.Handle);
		}

		public bool Append(IFlatObject item)
		{
			return base.Append(item.GetHandle(true));
		}

		public bool AppendScalar<T>(T value)
			where T : unmanaged
		{
			return base.Append(FlatHandle.AllocScalar<T>(value));
		}

		public bool Replace(uint replacePos, FlatPtr ptr)
		{
			return base.Replace(replacePos, ptr.Handle);
		}

		public bool Replace(uint replacePos, IFlatObject item)
		{
			return base.Replace(replacePos, item.GetHandle(true));
		}

		public bool ReplaceScalar<T>(uint replacePos, T value)
			where T : unmanaged
		{
			return base.Replace(replacePos, FlatHandle.AllocScalar<T>(value));
		}

		public bool Insert(uint insertPos, FlatPtr ptr)
		{
			return base.Insert(insertPos, ptr.Handle);
		}

		public bool Insert(uint insertPos, IFlatObject item)
		{
			return base.Insert(insertPos, item.GetHandle(true));
		}

		public bool InsertScalar<T>(uint insertPos, T value)
			where T : unmanaged
		{
			return base.Insert(insertPos, FlatHandle.AllocScalar<T>(value));
		}

		public TVarArrayView ConstructView(FlatHandle flatHandle)
		{
			return new TVarArrayView(flatHandle);
		}

		public TVarArrayView GetView()
		{
			return new TVarArrayView(PeekPtr());
		}

		/// <summary>
		/// rootHandle is the root of the enclosing record, and this member's array handle is
		/// resolved against it.
		/// </summary>
		public TVarArrayView GetRecordItemView(FlatHandle rootHandle)
		{
			return this.ConstructView(ResolveHandle(rootHandle));
		}
	}
}
