/*
 * Walks a var array item by item through an inner handle reader and exposes each item as a
 * TVarView. Its type description is fixed: a block array of handles with no single item type.
 */
using System;

namespace CU.ShMem
{
	public class TVarArrayReader : IFlatArrayReader, IDisposable
	{
		private TFlatArrayReader<FlatHandle> myReader;

		public TVarArrayReader(FlatHandle flatHandle)
		{
			myReader = new TFlatArrayReader<FlatHandle>(flatHandle);
		}

		public TVarArrayReader(FlatPtr ptr)
		{
			myReader = new TFlatArrayReader<FlatHandle>(ptr);
		}

		public TVarArrayReader(TVarArrayView view)
		{
			myReader = new TFlatArrayReader<FlatHandle>(view.FlatPtr);
		}

		/// <summary>
		/// Disposes the inner reader once and then clears it, so repeated calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (myReader != null)
			{
				myReader.Dispose();
				myReader = null;
			}
		}

		public FlatType ArrayType
		{
			get { return FlatType.VarArray; }
		}

		/// <summary>
		/// None, since each item may carry its own flat type.
		/// </summary>
		public FlatType ItemType
		{
			get { return FlatType.None; }
		}

		public bool IsBlockArray
		{
			get { return true; }
		}

		public bool IsScalarArray
		{
			get { return false; }
		}

		public int Count
		{
			get { return myReader.Count; }
		}

		public int Index
		{
			get { return myReader.Index; }
		}

		public bool MoveTo(int index)
		{
			return myReader.MoveTo(index);
		}

		public bool MoveNext()
		{
			return myReader.MoveNext();
		}

		public TVarView CurrentVarView
		{
			get { return TVarView.FromHandle(myReader.CurrentItem); }
		}

	}
}
