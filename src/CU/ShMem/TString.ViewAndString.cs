/*
 * Represents strings stored as byte arrays in flat memory. TStringView reads one without owning
 * it, and TString owns a TFlatArray<byte> of type FlatType.String that it fills, appends to and
 * replaces. TStringUtil decodes and compares text over the byte range, and static helpers compare
 * two strings given only their flat handles. Equality, ordering and hashing through the standard
 * interfaces ignore case, while IsEqual(string) without a flag is case-sensitive. TString saves
 * and loads its text through StrLoadSave.
 */
using System;
using System.Text;

namespace CU.ShMem
{
	/*****************************************************************************\
	|* StringView                                                                *|
	\*****************************************************************************/
	public struct TStringView
		: IEquatable<TStringView>
		, IComparable<TStringView>
	{
		//=========================================================================
		private TScalarArrayView<byte> myView;

		//-------------------------------------------------------------------------
		public static FlatType ValueType => FlatType.String;
		/// <summary>
		/// A default struct whose inner view is default as well.
		/// </summary>
		public static TStringView Null => default;

		//-------------------------------------------------------------------------
		public TStringView(FlatPtr ptr)
		{
			myView = new TScalarArrayView<byte>(ptr);
		}
		public TStringView(FlatHandle hBlk)
		{
			myView = new TScalarArrayView<byte>(hBlk);
		}

		//-------------------------------------------------------------------------
		public FlatPtr FlatPtr => myView.FlatPtr;
		public FlatHandle FlatHandle => myView.FlatHandle;
		public bool IsNull => myView.IsNull;
		public bool NotNull => myView.NotNull;

		//-------------------------------------------------------------------------
		public TRange<byte> GetRange()
		{
			return myView.GetRange();
		}

		//-------------------------------------------------------------------------
		public string GetString()
		{
			return TStringUtil.GetString(GetRange());
		}
		/// <summary>
		/// Decodes the bytes again on every read.
		/// </summary>
		public string Value => GetString();

		//-------------------------------------------------------------------------
		public bool IsEqual(TRange<byte> r, bool ignoreCase)
		{
			return TStringUtil.IsEqual(GetRange(), r, ignoreCase);
		}
		public bool IsEqual(TRange<char> r, bool ignoreCase)
		{
			return TStringUtil.IsEqual(GetRange(), r, ignoreCase);
		}
		public bool IsEqual(TStringView s, bool ignoreCase)
		{
			return IsEqual(s.GetRange(), ignoreCase);
		}
		public bool IsEqual(string s, bool ignoreCase)
		{
			return TStringUtil.IsEqual(GetRange(), s, ignoreCase);
		}
		public bool IsEqual(string s)
		{
			// Case-sensitive, unlike Equals, which passes true.
			return IsEqual(s, false);
		}

		//-------------------------------------------------------------------------
		public int Compare(TRange<byte> r, bool ignoreCase)
		{
			return TStringUtil.Compare(GetRange(), r, ignoreCase);
		}
		public int Compare(TRange<char> r, bool ignoreCase)
		{
			return TStringUtil.Compare(GetRange(), r, ignoreCase);
		}
		public int CompareTo(TStringView s, bool ignoreCase)
		{
			return Compare(s.GetRange(), ignoreCase);
		}
		public int CompareTo(string s, bool ignoreCase)
		{
			return TStringUtil.Compare(GetRange(), s, ignoreCase);
		}

		//-------------------------------------------------------------------------
		public override string ToString()
		{
			// Returns the decoded text, so callers such as the sorted array's Save write the text
			// itself.
			return GetString();
		}

		//-------------------------------------------------------------------------
		public static bool		IsEqual(FlatHandle h1, FlatHandle h2, bool ignoreCase)
		{
			// Both handles are wrapped in temporary views just for this comparison.
			TStringView s1 = new TStringView(h1);
			TStringView s2 = new TStringView(h2);
			return s1.IsEqual(s2, ignoreCase);
		}
		public static bool		IsEqualCS(FlatHandle h1, FlatHandle h2)
		{
			// The CS helpers pass false and the CI helpers pass true as ignoreCase.
			return IsEqual(h1, h2, false);
		}
		public static bool		IsEqualCI(FlatHandle h1, FlatHandle h2)
		{
			return IsEqual(h1, h2, true);
		}
		public static int		Compare(FlatHandle h1, FlatHandle h2, bool ignoreCase)
		{
			TStringView s1 = new TStringView(h1);
			TStringView s2 = new TStringView(h2);
			return s1.CompareTo(s2, ignoreCase);
		}
		public static int		CompareCS(FlatHandle h1, FlatHandle h2)
		{
			return Compare(h1, h2, false);
		}
		public static int		CompareCI(FlatHandle h1, FlatHandle h2)
		{
			return Compare(h1, h2, true);
		}

		//-------------------------------------------------------------------------
		#region IEquatable<TStringView>, IComparable<TStringView> Members
		/*********************************************************************\
		|* This method returns if the two strings are equal. We use           *|
		|* case-insensitive comparision here                                 *|
		\*********************************************************************/
		public bool Equals(TStringView other)
		{
			return IsEqual(other, true);
		}
		/*********************************************************************\
		|* This method compares two strings. We use case-insensitive          *|
		|* comparision here                                                  *|
		\*********************************************************************/
		public int CompareTo(TStringView other)
		{
			return CompareTo(other, true);
		}
		#endregion IEquatable<TStringView>, IComparable<TStringView> Members

		//-------------------------------------------------------------------------
		public override int GetHashCode()
		{
			// The hash ignores case, as Equals does, so strings equal under Equals hash alike.
			string s = GetString();
			// A null or empty decoded string hashes to 0, so a null view and an empty string get
			// the same hash.
			return string.IsNullOrEmpty(s) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(s);
		}

		//-------------------------------------------------------------------------
		public static TStringView FromHandle(FlatHandle h)
		{
			return new TStringView(h);
		}
		public static TStringView FromPtr(FlatPtr ptr)
		{
			return new TStringView(ptr);
		}

		//=========================================================================
	}

	/*****************************************************************************\
	|* TString                                                                   *|
	\*****************************************************************************/
	public class TString 
		: TFlatObjectProxyT<TStringView>
		, IStrLoadSave
		, IEquatable<TString>
		, IComparable<TString>
	{
		//=========================================================================
		private TFlatArray<byte> myFlatArray;

		//-------------------------------------------------------------------------
		public TString()
			: base(null, false)
		{
			// The base is built with a null inner, and SetInner then registers this array with it.
			myFlatArray = new TFlatArray<byte>(FlatType.String);
			SetInner(myFlatArray);
		}
		public TString(ushort userID)
			: base(null, false)
		{
			// Same as the default constructor, but the flat type carries userID through
			// ApplyUserID.
			myFlatArray = new TFlatArray<byte>(FlatType.String.ApplyUserID(userID));
			SetInner(myFlatArray);
		}
		public TString(TStringView s) 
			: this()
		{
			Set(s);
		}
		public TString(string s)
			: this()
		{
			Set(s);
		}

		//-------------------------------------------------------------------------
		public uint Length => myFlatArray.Count;

		//-------------------------------------------------------------------------
		public void Clear()
		{
			Release();
		}

		//-------------------------------------------------------------------------
		public TStringView GetRecordItemView(FlatHandle rootHandle)
		{
			return new TStringView(ResolveHandle(rootHandle));
		}
 
		//-------------------------------------------------------------------------
		public bool Set(TStringView s)
		{
			// Copies the bytes of the range of s into this array with SetRange.
			return myFlatArray.SetRange(s.GetRange());
		}
		public bool Set(string s)
		{
			// A null string clears the value and counts as success; an empty string instead goes
			// through AllocString.
			if (s == null)
			{
				Clear();
				return true;
			}
			// Links a newly allocated flat string in place of the current block, and reports
			// whether a block is now held.
			myFlatArray.Link(FlatPtr.AllocString(s));
			return NotNull;
		}
		public bool Append(TStringView s)
		{
			return myFlatArray.AppendRange(s.GetRange());
		}
		public bool Append(string s)
		{
			// Encodes as UTF-8, so Length grows by bytes: appending "é" adds 2. A null s throws
			// ArgumentNullException from GetBytes, whereas Set treats null as a clear.
			byte[] data = Encoding.UTF8.GetBytes(s);
			unsafe
			{
				// The managed array is pinned only while AppendRange runs; the TRange holds a raw
				// pointer into it and must not be kept past this block.
				fixed (byte* p = data)
				{
					TRange<byte> range = new TRange<byte>(p, data.Length);
					return myFlatArray.AppendRange(range);
				}
			}
		}

		//-------------------------------------------------------------------------
		public string GetString()
		{
			return GetView().GetString();
		}
		public string Value
		{
			get
			{
				return GetString();
			}
			set
			{
				Set(value);
			}
		}

		//-------------------------------------------------------------------------
		public static FlatPtr Alloc(string s)
		{
			// Allocates a standalone flat string that no TString holds.
			return FlatPtr.AllocString(s);
		}
		public static FlatPtr Alloc(TRange<byte> r)
		{
			return FlatPtr.AllocString(r);
		}
		public static FlatPtr Alloc(TStringView s)
		{
			return FlatPtr.AllocString(s);
		}
		public static FlatHandle		AllocHandle(string s)
		{
			// Keeps only the handle of the new block.
			return Alloc(s).Handle;
		}
		public static FlatHandle		AllocHandle(TRange<byte> r)
		{
			return Alloc(r).Handle;
		}
		public static FlatHandle		AllocHandle(TStringView s)
		{
			return Alloc(s).Handle;
		}

		//-------------------------------------------------------------------------
		public override void Save(StrWriter wr)
		{
			StrLoadSave.TString.Save(wr, Value);
		}
		public override bool Load(StrReader rd)
		{
			StrView ret;
			bool bRes = StrLoadSave.TString.Load(rd, out ret);
			// The loaded text is assigned first, and then the reader's success flag is returned.
			Value = ret.ToString();
			return bRes;
		}

		//-------------------------------------------------------------------------
		#region IEquatable<TString>, IComparable<TString> Members
		public bool Equals(TString other)
		{
			// Ignores case, as TStringView.Equals does.
			return GetView().IsEqual(other.GetView(), true);
		}
		public int CompareTo(TString other)
		{
			return GetView().CompareTo(other.GetView(), true);
		}
		#endregion IEquatable<TString>, IComparable<TString> Members

		public override int GetHashCode()
		{
			// Delegates to the view, whose hash ignores case just as these Equals and CompareTo
			// do.
			return GetView().GetHashCode();
		}

		//=========================================================================
	}
}
