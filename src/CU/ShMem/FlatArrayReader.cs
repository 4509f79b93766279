/*
 * Walks the items of a FlatArray with raw byte pointers, stepping ItemSize bytes at a time between
 * the first item and one past the last.
 */
namespace CU.ShMem
{
	public unsafe struct FlatArrayReader
	{
		byte*	myBegin;
		byte*	myEnd;
		byte*	myCur;
		byte	myItemSize;
		FlatType myItemType;
		
		/// <summary>
		/// A null array leaves the begin, end and cursor pointers null and the item size 0, so
		/// IsLinked is false.
		/// </summary>
		public FlatArrayReader(FlatArray* arr)
		{
			myBegin = (byte*)FlatArray.PtrBegin(arr);
			myEnd = (byte*)FlatArray.PtrEnd(arr);
			myCur = (byte*)myBegin;
			myItemSize = (byte)(arr == null? 0: (*arr).ItemSize);
			// Item type is taken from the array's item storage id, and Link leaves it
			// unchanged.
			myItemType = (arr != null? (*arr).ItemType: FlatType.None);
		}
		
		public void Link(FlatArray* arr)
		{
			myBegin = (byte*)FlatArray.PtrBegin(arr);
			myEnd = (byte*)FlatArray.PtrEnd(arr);
			myCur = (byte*)myBegin;
			myItemSize = (byte)(arr == null? 0: (*arr).ItemSize);
		}
	
		public void Unlink()
		{
			myBegin = null;
			myEnd = null;
			myCur = null;
			myItemSize = 0;
		}
		
		public bool IsLinked {get {return myBegin != null;}}
		public bool IsEmpty {get {return myBegin == myEnd;}}
		public FlatType ItemType {get {return myItemType;}}		
		public bool IsEnd {get {return myCur == myEnd;}}
		public bool NotEnd {get {return myCur < myEnd;}}
		
		/// <summary>
		/// Seeks to position * ItemSize bytes from the start. With 3 four-byte items, GoTo(3) lands
		/// at offset 12, which is the end, so the cursor stays there and false is returned.
		/// </summary>
		public bool GoTo(uint position) 
		{
			myCur = (byte*)(myBegin + position*myItemSize);
			if(myCur >= myEnd) { myCur = myEnd; return false; }
			return true;
		}
		
//Go
		public void GoBegin() {myCur = myBegin;}
		public void GoEnd() {myCur = myEnd;}
		public bool GoFirst() {myCur = myBegin; return NotEnd;}
		public bool GoLast() {if(IsEmpty) return false; myCur = myEnd - myItemSize; return true;}
		
		/// <summary>
		/// True means the cursor moved, and a move from the last item puts it on the end.
		/// </summary>
		public bool GoNext() {if(myCur == myEnd) return false; myCur+=myItemSize; return true;}
		public bool GoPrev() {if(myCur == myBegin) return false; myCur-=myItemSize; return true;}
	}		
}
