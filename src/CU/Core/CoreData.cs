/*
 * Builds a table view over keyed columns: CoreDataView keeps a list of row keys and an ordered
 * list of column maps, and each cell is read by looking up the row's key through that column's
 * iterator using the current fill mode. CoreDataHeaders records the column captions under named
 * groups, using parallel arrays of group names, headers per group and the header index where each
 * group starts. AppendColumn adds the caption, the column and its iterator together, so the three
 * lists stay index-aligned. Row keys are set separately: directly, or as the union, the
 * intersection or the first column's keys. Cells can then be read singly, by row or column, or as
 * zero- or one-based matrices.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	public static class CoreDataHeadersView
	{
		public static int HeaderCount( this ICoreDataHeadersView src )
		{
			return src.Headers.Count;
		}
		public static int GroupCount( this ICoreDataHeadersView src )
		{
			return src.Groups.Count;
		}
	}

	/// <summary>
	/// Keeps myGroups, myGroupSizes and myGroupOffsets the same length, one entry per group.
	/// Headers always go to the last group. Example: AppendGroup("A"), two headers, then
	/// AppendGroup("B") gives offsets [0,2], and A's size stays 2.
	/// </summary>
	public class CoreDataHeaders : ICoreDataHeadersView
	{
		public ICoreArrayViewT<string> Headers => myHeaders;
		public ICoreArrayViewT<string> Groups => myGroups;
		public ICoreArrayViewT<int> GroupSizes => myGroupSizes;
		public ICoreArrayViewT<int> GroupOffsets => myGroupOffsets;

		public void Clear()
		{
			myHeaders.Clear();
			myGroups.Clear();
			myGroupSizes.Clear();
			myGroupOffsets.Clear();
		}

		public void AppendGroup( string group )
		{
			myGroups.Append( group );
			myGroupSizes.Append( 0 );
			// The offset is the header count at the moment the group is created, which is the
			// index of the group's first header, because later headers only join the last group.
			myGroupOffsets.Append( myHeaders.Count );
		}

		public void AppendHeader( string header )
		{
			// Headers added before any group get an unnamed group, which currentGroupIndex
			// creates.
			appendHeader( currentGroupIndex(), header );
		}
		public void AppendHeaders( IEnumerable<string> headerList )
		{
			appendHeaders( currentGroupIndex(), headerList );
		}
		public void AppendHeaders( ICoreArrayViewT<string> headerList )
		{
			AppendHeaders( headerList.GetEnumerable() );
		}
		public void Append( string group, IEnumerable<string> headerList )
		{
			AppendGroup( group );
			AppendHeaders( headerList );
		}
		public void Append( string group, ICoreArrayViewT<string> headerList )
		{
			Append( group, headerList.GetEnumerable() );
		}
		/// <summary>
		/// Stops at the shorter of the two sequences, so extra groups or extra header lists are
		/// ignored.
		/// </summary>
		public void Append( IEnumerable<string> groupList, IEnumerable<IEnumerable<string>> headerListsList )
		{
			var eGroup = groupList.GetEnumerator();
			var eHeaders = headerListsList.GetEnumerator();
			while( eGroup.MoveNext() && eHeaders.MoveNext() )
				Append( eGroup.Current, eHeaders.Current );
		}
		/// <summary>
		/// Loops over groupList.Count, so headerListsList needs at least that many entries.
		/// </summary>
		public void Append( ICoreArrayViewT<string> groupList, ICoreArrayViewT<ICoreArrayViewT<string>> headerListsList )
		{
			for( int i = 0; i < groupList.Count; i++ )
				Append( groupList.GetAt( i ), headerListsList.GetAt( i ) );
		}

		int currentGroupIndex()
		{
			// Creating the empty-named group here keeps myGroupSizes indexable for the size
			// increment that follows.
			if( myGroups.Count == 0 )
				AppendGroup( string.Empty );
			return myGroups.Count - 1;
		}
		int getGroupSize( int groupIndex )
		{
			return myGroupSizes.GetAt( groupIndex );
		}
		void setGroupSize( int groupIndex, int value )
		{
			myGroupSizes.SetAt( groupIndex, value );
		}
		void incrementGroupSize( int groupIndex, int value )
		{
			setGroupSize( groupIndex, getGroupSize( groupIndex ) + value );
		}
		void appendHeader( int groupIndex, string header )
		{
			myHeaders.Append( header );
			incrementGroupSize( groupIndex, 1 );
		}
		void appendHeaders( int groupIndex, IEnumerable<string> headerList )
		{
			// The group size grows by the change in header count, because an IEnumerable gives no
			// count up front. Example: 3 headers before and 5 after adds 2 to the group.
			var n0 = myHeaders.Count;
			myHeaders.AppendList( headerList );
			var dn = myHeaders.Count - n0;
			incrementGroupSize( groupIndex, dn );
		}
		static readonly string NullString = string.Empty;
		static string safeString( string s )
		{
			return s ?? NullString;
		}

		CoreArray<string> myHeaders = new CoreArray<string>();
		CoreArray<string> myGroups = new CoreArray<string>();
		CoreArray<int> myGroupSizes = new CoreArray<int>();
		CoreArray<int> myGroupOffsets = new CoreArray<int>();
	}

	public class CoreDataView<TKey> : ICoreDataViewT<TKey>, ICoreDataView
	{
		ECoreFill myFill;
		CoreArray<TKey> myKeys = new CoreArray<TKey>();
		CoreDataHeaders myColumnHeaders = new CoreDataHeaders();
		CoreArray<ICoreMapViewT<TKey>> myColumns = new CoreArray<ICoreMapViewT<TKey>>();
		/// <summary>
		/// Holds one iterator per column, created once in AppendColumn and reused by every GetCell
		/// for that column index.
		/// </summary>
		CoreArray<ICoreMapIteratorT<TKey>> myColumnIterators = new CoreArray<ICoreMapIteratorT<TKey>>();

		public CoreDataView()
		{
		}

		public int NRows => myKeys.Count;
		public int NCols => myColumns.Count;

		/// <summary>
		/// rowIndex must be below NRows and colIndex below NCols. A null from the fill lookup is
		/// replaced by nullValue.
		/// </summary>
		public object GetCell( int rowIndex, int colIndex, object nullValue = null )
		{
			var key = myKeys.GetAt( rowIndex );
			var it = myColumnIterators.GetAt( colIndex );

			var val = CoreFill.GetValue( key, it, myFill );
			if( val == null )
				return nullValue;
			else
				return val;
		}

		/// <summary>
		/// The callback receives the column index and the raw value, which may be null. No
		/// nullValue is substituted here.
		/// </summary>
		public object GetCell( int rowIndex, int colIndex, DModifyValue cbModifyValue )
		{
			var key = myKeys.GetAt( rowIndex );
			var it = myColumnIterators.GetAt( colIndex );

			var val = CoreFill.GetValue( key, it, myFill );
			if( cbModifyValue == null )
				return val;
			else
				return cbModifyValue( colIndex, val );
		}

		public static object EncodeCellXL( object value )
		{
			// Excel mis-interpretes simple numeric cells (treats them as numbers)
			// thus any value starting with a non-white digit should be escaped.
			if( value is string s && !string.IsNullOrWhiteSpace( s ) && char.IsDigit( s[0] ) )
			{
				return "'" + value; // "'" is Excel-defined escape sequence
			}
			else
			{
				return value;
			}
		}

		public object GetCellXL( int rowIndex, int colIndex, object nullValue = null )
		{
			return EncodeCellXL( GetCell( rowIndex, colIndex, nullValue ) );
		}

		public object GetCellXL( int rowIndex, int colIndex, DModifyValue cbModifyValue )
		{
			return EncodeCellXL( GetCell( rowIndex, colIndex, cbModifyValue ) );
		}

		public object[] GetRow( int rowIndex )
		{
			// Missing cells come back as null, because the nullValue default is used.
			var row = new object[NCols];
			for( int i = 0; i < NCols; i++ )
				row[i] = GetCell( rowIndex, i );
			return row;
		}

		public object[] GetColumn( int colIndex )
		{
			var col = new object[NRows];
			for( int i = 0; i < NRows; i++ )
				col[i] = GetCell( i, colIndex );
			return col;
		}

		/// <summary>
		/// The result is zero-based, NRows by NCols, or NCols by NRows when transposed. Reversing
		/// flips the row order before the swap, so with transpose the reversed axis becomes the
		/// result's columns.
		/// </summary>
		public object[,] GetMatrix( bool reverse, bool transpose )
		{
			int nCols = transpose ? NRows : NCols;
			var m = new object[transpose ? NCols : NRows, nCols];
			for( int i = 0; i < NRows; i++ )
			{
				for( int j = 0; j < NCols; j++ )
				{
					// Example: with 3 rows, source row 0 lands at index 2 and row 2 at index 0.
					int i_ = reverse ? NRows - i - 1 : i;
					int j_ = j;
					if( transpose ) swap( ref i_, ref j_ );

					m[i_, j_] = GetCell( i, j );
				}
			}
			return m;
		}

		public object[,] GetMatrixBase1( bool reverse, bool transpose, object nullValue = null )
		{
			int nCols = transpose ? NRows : NCols;
			int rows = transpose ? NCols : NRows;
			// The array is created with lower bounds of 1 on both dimensions. Callers must index
			// from 1, or use GetLowerBound.
			var mb = System.Array.CreateInstance( typeof( object ), new int[] { rows, nCols }, new int[] { 1, 1 } );
			for( int i = 0; i < NRows; i++ )
			{
				for( int j = 0; j < NCols; j++ )
				{
					// The one-based reverse is NRows - i rather than NRows - i - 1. Example: with
					// 3 rows, i=0 goes to 3 and i=2 goes to 1.
					int i_ = reverse ? NRows - i : i + 1;
					int j_ = j + 1;
					if( transpose ) swap( ref i_, ref j_ );

					mb.SetValue( GetCell( i, j, nullValue ), new int[] { i_, j_ } );
				}
			}
			return (object[,])mb;
		}

		/// <summary>
		/// Same layout as GetMatrixBase1, but each cell goes through EncodeCellXL, so strings that
		/// start with a digit get the apostrophe prefix.
		/// </summary>
		public object[,] GetMatrixXL( bool reverse, bool transpose, object nullValue = null )
		{
			int nCols = transpose ? NRows : NCols;
			int rows = transpose ? NCols : NRows;
			var mb = System.Array.CreateInstance( typeof( object ), new int[] { rows, nCols }, new int[] { 1, 1 } );
			for( int i = 0; i < NRows; i++ )
			{
				for( int j = 0; j < NCols; j++ )
				{
					int i_ = reverse ? NRows - i : i + 1;
					int j_ = j + 1;
					if( transpose ) swap( ref i_, ref j_ );

					mb.SetValue( GetCellXL( i, j, nullValue ), new int[] { i_, j_ } );
				}
			}
			return (object[,])mb;
		}

		/// <summary>
		/// The callback's result is what gets encoded, so a string it returns can still be escaped.
		/// </summary>
		public object[,] GetMatrixXL( bool reverse, bool transpose, DModifyValue cbModifyValue )
		{
			int nCols = transpose ? NRows : NCols;
			int rows = transpose ? NCols : NRows;
			var mb = System.Array.CreateInstance( typeof( object ), new int[] { rows, nCols }, new int[] { 1, 1 } );
			for( int i = 0; i < NRows; i++ )
			{
				for( int j = 0; j < NCols; j++ )
				{
					int i_ = reverse ? NRows - i : i + 1;
					int j_ = j + 1;
					if( transpose ) swap( ref i_, ref j_ );

					mb.SetValue( GetCellXL( i, j, cbModifyValue ), new int[] { i_, j_ } );
				}
			}
			return (object[,])mb;
		}

		static void swap( ref int x1, ref int x2 )
		{
			int x = x1;
			x1 = x2;
			x2 = x;
		}

		public ICoreArrayViewT<TKey> Keys
		{
			get
			{
				return myKeys;
			}
		}

		public ICoreArrayViewT<ICoreMapViewT<TKey>> Columns
		{
			get
			{
				return myColumns;
			}
		}

		public ICoreDataHeadersView ColumnHeaders
		{
			get
			{
				return myColumnHeaders;
			}
		}

		ICoreArrayView ICoreDataView.Keys
		{
			get
			{
				return myKeys;
			}
		}

		ICoreArrayViewT<ICoreMapView> ICoreDataView.Columns
		{
			get
			{
				// Uses an as-cast, so a column that does not implement ICoreMapView appears as
				// null.
				return myColumns.Convert( x => (x as ICoreMapView) );
			}
		}

		/// <summary>
		/// Columns, iterators and headers are cleared together to keep them index-aligned. Row keys
		/// are left as they are.
		/// </summary>
		public void ClearColumns()
		{
			myColumns.Clear();
			myColumnIterators.Clear();
			myColumnHeaders.Clear();
		}

		public void AppendGroup( string groupName = null )
		{
			myColumnHeaders.AppendGroup( groupName );
		}

		/// <summary>
		/// The caption goes to the headers unchanged, even when null. Appending the header, the
		/// column and the iterator in one step keeps their indexes equal.
		/// </summary>
		public void AppendColumn( ICoreMapViewT<TKey> column, string caption = null )
		{
			myColumnHeaders.AppendHeader( caption );
			myColumns.Append( column );
			myColumnIterators.Append( column.GetIterator( -1 ) );
		}

		/// <summary>
		/// A shared placeholder column, one per TKey, stands in for missing columns or tables. This
		/// keeps the column count equal to the number of requested names.
		/// </summary>
		static ICoreDataColumnViewTT<TKey, bool> ourDummyColumnView => ourDummyColumn.GetView();
		static readonly CoreDataColumn<TKey, bool> ourDummyColumn = new CoreDataColumn<TKey, bool>( "dummy" );

		public void AppendColumn( ICoreDataColumnSetViewT<TKey> columns, string columnName, string caption = null )
		{
			var column = columns.Get( columnName );
			// When the named column is not found, the placeholder takes its place so the following
			// columns keep their positions. The caption falls back to columnName.
			if( !DebugUtil.Verify( column != null, "Column " + columnName + " not found" ) )
				column = ourDummyColumnView;
			string captionName = caption ?? columnName;
			AppendColumn( column, captionName );
		}

		void appendDummyColumn( string caption = null )
		{
			AppendColumn( ourDummyColumnView, caption );
		}

		void appendDummyColumns( ICoreArrayViewT<string> columnNames )
		{
			for( int i = 0; i < columnNames.Count; i++ )
				appendDummyColumn( columnNames.GetAt( i ) );
		}

		public void AppendColumns( ICoreArrayViewT<ICoreMapViewT<TKey>> columns, ICoreArrayViewT<string> captions = null )
		{
			for( int i = 0; i < columns.Count; i++ )
			{
				var column = columns.GetAt( i );
				// When captions is null or shorter than columns, the remaining columns get null
				// captions.
				string caption = captions != null && captions.Count > i ? captions.GetAt( i ) : null;
				AppendColumn( column, caption );
			}
		}
		public void AppendColumns( ICoreDataColumnSetViewT<TKey> columns, ICoreArrayViewT<string> columnNames )
		{
			for( int i = 0; i < columnNames.Count; i++ )
			{
				string columnName = columnNames.GetAt( i );
				AppendColumn( columns, columnName );
			}
		}

		public void AppendColumns( ICoreDataTableViewT<TKey> dataTable, ICoreArrayViewT<string> columnNames )
		{
			AppendColumns( dataTable.Columns, columnNames );
		}

		/// <summary>
		/// Each table becomes a header group named after it, and tableColumnNames must be
		/// index-aligned with tableNames. A table that is not found still gets one placeholder
		/// column per requested name, captioned with that name.
		/// </summary>
		public void AppendColumns( ICoreDataTableSetViewT<TKey> tableSet, ICoreArrayViewT<string> tableNames, ICoreArrayViewT<ICoreArrayViewT<string>> tableColumnNames )
		{
			for( int i = 0; i < tableNames.Count; i++ )
			{
				string tableName = tableNames.GetAt( i );
				var columnNames = tableColumnNames.GetAt( i );
				AppendGroup( tableName );
				var table = tableSet.Get( tableName );
				if( !DebugUtil.Verify( table != null, "Table name " + tableName + " not found" ) )
					appendDummyColumns( columnNames );
				else
					AppendColumns( table, columnNames );
			}
		}

		public void ClearKeys()
		{
			myKeys.Clear();
		}

		public bool SetKeys( IEnumerable<TKey> keys, int keysCountHint = 0 )
		{
			return myKeys.SetList( keys, keysCountHint );
		}
		public bool SetKeys( ICoreArrayViewT<TKey> keys )
		{
			return myKeys.SetList( keys );
		}

		/// <summary>
		/// The result is built in a fresh array, so the current keys stay unchanged when the union
		/// fails.
		/// </summary>
		public bool SetKeys_Union()
		{
			var setKeys = new CoreArray<TKey>();
			if( !setKeys.SortedUnion( EnumerateColumnKeys() ) )
				return false;

			return SetKeys( setKeys );
		}

		public bool SetKeys_Intersection()
		{
			var setKeys = new CoreArray<TKey>();
			if( !setKeys.SortedIntersection( EnumerateColumnKeys() ) )
				return false;

			return SetKeys( setKeys );
		}

		/// <summary>
		/// With no columns this returns false and keeps the existing keys. Otherwise the rows
		/// follow the first column's keys.
		/// </summary>
		public bool SetKeys_Leftmost()
		{
			if( myColumns.Count == 0 )
				return false;

			var setKeys = myColumns.GetAt( 0 ).Keys;
			return SetKeys( setKeys );
		}

		public ECoreFill Fill { get => myFill; set => myFill = value; }

		/// <summary>
		/// Yields each column's key list lazily, in column order.
		/// </summary>
		IEnumerable<ICoreArrayViewT<TKey>> EnumerateColumnKeys()
		{
			for( int i = 0; i < myColumns.Count; i++ )
				yield return myColumns.GetAt( i ).Keys;
		}
	}
}
