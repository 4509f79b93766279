/*
 * Walks a var array like the untyped reader, but turns each current handle into a TItemView
 * through TConstructor.
 */
using System;

namespace CU.ShMem
{
	public class TVarArrayReaderT<TItemView> : IDisposable
	{
		private TReader myReader;

		public TVarArrayReaderT(FlatHandle flatHandle)
		{
			myReader = new TReader(flatHandle);
		}

		public TVarArrayReaderT(FlatPtr ptr)
		{
			myReader = new TReader(ptr);
		}

		public TVarArrayReaderT(TVarArrayView view)
		{
			myReader = new TReader(view.FlatPtr);
		}

		/// <summary>
		/// Releases the inner reader once; later calls find it null and return.
		/// </summary>
		public void Dispose()
		{
			if (myReader != null)
			{
				myReader.Dispose();
				myReader = null;
			}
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

		/// <summary>
		/// A new TItemView is constructed on every read, from the handle at the current index.
		/// </summary>
		public TItemView Current
		{
			get { return TConstructor<TItemView, FlatHandle>.Construct(myReader.Current); }
		}

		//The typed part of inner reader: not exposed to client
		private class TReader : TFlatArrayReader<FlatHandle>
		{
			public TReader(FlatHandle h) : base(h)
			{ }

			public TReader(FlatPtr ptr) : base(ptr)
			{ }
		}
	}

}
