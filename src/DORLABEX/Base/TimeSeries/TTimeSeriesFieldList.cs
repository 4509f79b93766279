/*
 * Builds a table of time-series field descriptions in flat memory, keyed by integer row ID, and
 * reads it back through a struct view. The writer appends a row with AddNew and then fills that
 * row through chained setters, each returning this on success and null on failure; SetName also
 * records the name in a name-to-ID map. The table, the name map and a property record are children
 * 0, 1 and 2 of one parent container, which is how the view finds them. The view locates each
 * column by its position in a static prototype list, so both sides rely on the column order set in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.TimeSeries
{
    /// <summary>
    /// Every setter writes into the row chosen by the latest AddNew, so a row is built by calling
    /// AddNew first and its setters afterwards.
    /// </summary>
    public class TTimeSeriesFieldList: TFlatObjectProxyT<TTimeSeriesFieldListView>
    {
        public readonly TDataColumn<int,int,int,
            FlatHandle,TStringView,string>          Name;
        
        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         Caption;

        public readonly TDataColumn<int,int,int,
            FlatHandle,TStringView,string>          Description;

        public readonly TDataColumn<int,int,int,
            FlatType,FlatType,FlatType>             FieldType;

        public readonly TDataColumn<int,int,int,
             FlatType,FlatType,FlatType>            DisplayType;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         ExcSuffixes;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         TargetsAndExchanges;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         ParentName;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         Unit;

        public readonly TDataColumn<int,int,int,
             bool,bool,bool>                        IsForexConvertible;

        public readonly TDataColumn<int,int,int,
             bool,bool,bool>                        IsUnitConvertible;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         Targets;

        public readonly TDataColumn<int,int,int,
             bool,bool,bool>                        IsDefault;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         EvalFlavor;

        public readonly TDataColumn<int,int,int,
             FlatHandle,TStringView,string>         TreePath;

        /// <summary>
        /// Keyed by row ID; each column declared above is appended to it in the constructor.
        /// </summary>
        public readonly TDataTable<int>             Table;
        
        /// <summary>
        /// Maps a field name to the ID of the first row that was given that name.
        /// </summary>
        public readonly TFlatMap<
            FlatHandle,TStringView,
            string,  
            int,int,int>                            NameIndexer;


        /// <summary>
        /// Free-form extra data; RemoveAll leaves it untouched.
        /// </summary>
        public readonly TVarRecord                  Properties;

        /// <summary>
        /// Parent container whose child order the view reads by position.
        /// </summary>
        private TFlatParent myResult;

        /// <summary>
        /// Lets a writer be passed wherever the read-only view is expected, by wrapping this list's
        /// pointer.
        /// </summary>
        public static implicit operator TTimeSeriesFieldListView(TTimeSeriesFieldList fieldList)
        {
            return new TTimeSeriesFieldListView(fieldList.PeekPtr());
        }

        public TTimeSeriesFieldList():base(null, false)
        {
            Name                    = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("Name");
            
            Caption                 = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("Caption");
            
            Description             = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("Description");
            
            FieldType               = new TDataColumn<int,int,int,
                FlatType,FlatType,FlatType>("FieldType");
            
            DisplayType             = new TDataColumn<int,int,int,
                FlatType,FlatType,FlatType>("DisplayType");
            
            ExcSuffixes             = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("ExcSuffixes");
            
            TargetsAndExchanges     = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("TargetsAndExchanges");
            
            ParentName              = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("ParentName");
            
            Unit                    = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("Unit");
            
            IsForexConvertible      = new TDataColumn<int,int,int,
                bool,bool,bool>("IsForexConvertible");
            
            IsUnitConvertible       = new TDataColumn<int,int,int,
                bool,bool,bool>("IsUnitConvertible");
            
            Targets                 = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("Targets");
            
            IsDefault               = new TDataColumn<int,int,int,
                bool,bool,bool>("IsDefault");
            
            EvalFlavor              = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("EvalFlavor");

            TreePath                = new TDataColumn<int,int,int,
                FlatHandle,TStringView,string>("TreePath");

            Table                   = new TDataTable<int>("TimeSeriesFieldList");
            
            // The order of this list sets each column's position in the table, and the view's
            // getValue uses that position to pick the column, so changing it changes which column
            // each getter reads.
            Table.Columns.AppendList(
                    Name, 
                    Caption, 
                    Description, 
                    FieldType,
                    DisplayType,
                    ExcSuffixes,
                    TargetsAndExchanges,
                    ParentName,
                    Unit,
                    IsForexConvertible,
                    IsUnitConvertible,
                    Targets,
                    IsDefault,
                    EvalFlavor,
                    TreePath
                    );

            NameIndexer = new TFlatMap<FlatHandle,TStringView,string, 
                int,int,int>();

            Properties = new TVarRecord();
            // Children are appended as Table, NameIndexer, Properties; the view reads them back
            // with GetHandleAt(0), (1) and (2).
            myResult = new TFlatParent(0, true);
            myResult.AppendList(Table, NameIndexer,Properties);
            SetInner(myResult, true);
        }
        /// <summary>
        /// ID of the row being filled; -1 means no row yet, and every setter refuses to write until
        /// AddNew has run.
        /// </summary>
        private int myCurrentID = -1;

        /// <summary>
        /// Example: on a fresh list the first call moves the ID from -1 to 0 and adds key 0, the
        /// second adds key 1. The counter is advanced before the key is added, so a failed call
        /// still uses up that ID.
        /// </summary>
        public TTimeSeriesFieldList AddNew()
        {
            myCurrentID++;
            if(Table.Keys.ReplaceX(myCurrentID) < 0)
            {
                return null;
            }
            return this;
        }

        public TTimeSeriesFieldList SetName(TStringParam value)
        {
            // Name is the only indexed column, so it is the only value the view can look up with
            // ContainsName and IndexOfName.
            return Set(Name,value,true);
        }

        public TTimeSeriesFieldList SetCaption(TStringParam value)
        {
            return Set(Caption, value, false);
        }

        public TTimeSeriesFieldList SetDescription(TStringParam value)
        {
            return Set(Description, value, false);
        }

        public TTimeSeriesFieldList SetFieldType(FlatType value)
        {
            return Set(FieldType, value);
        }

        public TTimeSeriesFieldList SetDisplayType(FlatType value)
        {
            return Set(DisplayType, value);
        }

        public TTimeSeriesFieldList SetExcSuffixes(TStringParam value)
        {
            return Set(ExcSuffixes, value, false);
        }

        public TTimeSeriesFieldList SetTargetsAndExchanges(TStringParam value)
        {
            return Set(TargetsAndExchanges, value, false);
        }

        public TTimeSeriesFieldList SetParentName(TStringParam value)
        {
            return Set(ParentName,value,false);
        }

        public TTimeSeriesFieldList SetUnit(TStringParam value)
        {
            return Set(Unit,value,false);
        }

        /// <summary>
        /// Called without an argument, this and SetIsUnitConvertible store true, while SetIsDefault
        /// stores false.
        /// </summary>
        public TTimeSeriesFieldList SetIsForexConvertible(bool value = true)
        {
            return Set(IsForexConvertible,value);
        }

        public TTimeSeriesFieldList SetIsUnitConvertible(bool value = true)
        {
            return Set(IsUnitConvertible,value);
        }

        public TTimeSeriesFieldList SetTargets(TStringParam value)
        {
            return Set(Targets,value,false);
        }

        public TTimeSeriesFieldList SetIsDefault(bool value = false)
        {
            return Set(IsDefault,value);
        }

        public TTimeSeriesFieldList SetEvalFlavor(TStringParam value)
        {
            return Set(EvalFlavor,value,false);
        }

        public TTimeSeriesFieldList SetTreePath(TStringParam value)
        {
            return Set(TreePath,value,false);
        }


        /// <summary>
        /// Clears every column, the keys and the name map, then resets the counter so the next
        /// AddNew starts again at ID 0.
        /// </summary>
        public void RemoveAll()
        {
            Name.RemoveAll();
            Caption.RemoveAll();
            Description.RemoveAll();
            FieldType.RemoveAll();
            DisplayType.RemoveAll();
            ExcSuffixes.RemoveAll();
            TargetsAndExchanges.RemoveAll();
            ParentName.RemoveAll();
            Unit.RemoveAll();
            IsForexConvertible.RemoveAll();
            IsUnitConvertible.RemoveAll();
            Targets.RemoveAll();
            IsDefault.RemoveAll();
            EvalFlavor.RemoveAll();
            TreePath.RemoveAll();
            Table.Keys.RemoveAll();
            NameIndexer.RemoveAll();
            myCurrentID = -1;
        }

        /// <summary>
        /// Keeps the first ID recorded for a name: a later row with the same name is not indexed,
        /// and a row renamed by a second SetName keeps its earlier entry as well.
        /// </summary>
        private void UpdateNameIndexer(TStringParam value)
        {
            if(NameIndexer.Contains(value.FlatHandle))
            {
                return;
            }
            NameIndexer.Replace(value.FlatHandle, myCurrentID);
        }

        /// <summary>
        /// String path: refuse when no row exists, merge the cell, and touch the name map only for
        /// the indexed column and only after the merge succeeded.
        /// </summary>
        private TTimeSeriesFieldList Set(
            TDataColumn<int,int,int,FlatHandle,TStringView,string> col, 
            TStringParam value,bool isIndexed)
        {
            if(!VerifyCurrentID()) { return null; }
            // AddRef takes an extra reference on the string handle for the table cell to hold.
            var sts = Table.MergeCellVV(
                    myCurrentID,
                    col,
                    value.FlatHandle.AddRef());

            if (!VerifySetStatus(sts))
                return null;

            if(isIndexed)
            {
                UpdateNameIndexer(value);
            }
            return this;
        }

        /// <summary>
        /// Same checks for FlatType columns; the value is passed as it is, with no AddRef.
        /// </summary>
        private TTimeSeriesFieldList Set(TDataColumn<int,int,int,FlatType,FlatType,FlatType> col, FlatType value)
        {
            if (!VerifyCurrentID()) { return null; }
            var sts = Table.MergeCell(
                    myCurrentID,
                    col,
                    value);

            if (!VerifySetStatus(sts))
                return null;

            return this;
        }

        private TTimeSeriesFieldList Set(TDataColumn<int,int,int,int,int,int> col, int value)
        {
            if (!VerifyCurrentID()) { return null; }
            var sts = Table.MergeCell<int>(
                    myCurrentID,
                    col,
                    value);

            if (!VerifySetStatus(sts))
                return null;

            return this;
        }

        private TTimeSeriesFieldList Set(TDataColumn<int,int,int,bool,bool,bool> col, 
            bool value)
        {
            if (!VerifyCurrentID()) { return null; }
            bool sts = Table.MergeCell(
                    myCurrentID,
                    col,
                    value);

            if (!VerifySetStatus(sts))
                return null;

            return this;
        }

        /// <summary>
        /// True once AddNew has run at least once since construction or the last RemoveAll.
        /// </summary>
        private bool VerifyCurrentID()
        {
            if(myCurrentID < 0) { return false; }
            return true;
        }

        private bool VerifySetStatus(bool sts)
        {
            if(!sts) { return false; }
            return true;
        }
    }



    /// <summary>
    /// Read-only view over the same flat container; it holds only the container view, so every copy
    /// reads the same data.
    /// </summary>
    public struct TTimeSeriesFieldListView: IEnumerable<ITimeSeriesFieldInfo>
    {
        private TVarArrayView      myResult;
        /// <summary>
        /// A view over a null pointer, for places where no list exists.
        /// </summary>
        public static TTimeSeriesFieldListView Null { get => new TTimeSeriesFieldListView(FlatPtr.Null); }

        public TTimeSeriesFieldListView(FlatPtr ptr)
        {
            myResult = new TVarArrayView(ptr);
        }

        public TTimeSeriesFieldListView(FlatHandle h)
        {
            myResult = new TVarArrayView(h);
        }

        public FlatPtr FlatPtr { get => myResult.FlatPtr; }
        public FlatHandle FlatHandle { get => myResult.FlatHandle; }

        /// <summary>
        /// The column object comes from the prototype list and supplies only its position; that
        /// position is read from this view's table. Returns TVarView.Null when the column has no
        /// position or the ID is not a key.
        /// </summary>
        private TVarView getValue(int fieldID, IDataColumn ourListColumn)
        {
            var tableIndex = ((IFlatChild)ourListColumn).ParentIndex;
            if(tableIndex < 0) { return TVarView.Null; }

            if(!Table.Keys.Contains(fieldID)) { return TVarView.Null; }

            return Table.Columns.GetAt((uint)tableIndex).Map.GetValueVarView(fieldID);
        }

        private string      getString(int fieldID, IDataColumn col) =>  getValue(fieldID, col).GetString();
        private FlatType    getFlatType(int fieldID, IDataColumn col) => getValue(fieldID, col).GetFlatType();
        private int         getInt(int fieldID, IDataColumn col) =>  getValue(fieldID, col).GetInt();
        private bool        getBool(int fieldID, IDataColumn col) =>  getValue(fieldID, col).GetBool();

        /// <summary>
        /// Number of rows, counted from the keys.
        /// </summary>
        public int Count => (int)Table.Keys.Count;
        public bool IsValidIndex(int index)
        {
            return (0 <= index && index < Count);
        }

        /// <summary>
        /// Turns a position from 0 to Count-1 into the row ID stored there; -1 for a position
        /// outside that range.
        /// </summary>
        public int GetIDAt(int index)
        {
            if (!IsValidIndex(index)) { return -1; }
            return Table.Keys.GetAt((uint)index);
        }

        public bool ContainsID(int id)
        {
            return Table.Keys.Contains(id);
        }
        public bool ContainsName(string name)
        {
            return NameIndexer.ContainsX(name);
        }

        /// <summary>
        /// IDs and positions differ: IndexOfID gives the position of an ID in the sorted key array,
        /// and IndexOfName gives a position within the name map, not a row ID.
        /// </summary>
        public int IndexOfID(int id)
        {
            return Table.Keys.IndexOfEQ(id);
        }
        public int IndexOfName(string name)
        {
            return NameIndexer.IndexOfX(name);
        }

        /// <summary>
        /// Prototype built once for the view type; getValue uses its columns only for their
        /// positions, never for its data.
        /// </summary>
        private static TTimeSeriesFieldList ourList = new TTimeSeriesFieldList();

        public string GetName(int id)                   => getString(id, ourList.Name);

        public string GetCaption(int id)                => getString(id, ourList.Caption);

        public string GetDescription(int id)            => getString(id, ourList.Description);

        public FlatType GetFieldType(int id)            => getFlatType(id, ourList.FieldType);

        public FlatType GetDisplayType(int id)          => getFlatType(id, ourList.DisplayType);

        public string GetExcSuffixes(int id)            => getString(id, ourList.ExcSuffixes);

        public string GetTargetsAndExchanges(int id)    => getString(id, ourList.TargetsAndExchanges);

        public string GetParentName(int id)             => getString(id, ourList.ParentName);

        public string GetUnit(int id)                   => getString(id, ourList.Unit);

        public bool GetIsForexConvertible(int id)       => getBool(id, ourList.IsForexConvertible);

        public bool GetIsUnitConvertible(int id)        => getBool(id, ourList.IsUnitConvertible);

        public string GetTargets(int id)                => getString(id, ourList.Targets);

        public bool GetIsDefault(int id)                => getBool(id, ourList.IsDefault);

        public string GetEvalFlavor(int id)             => getString(id, ourList.EvalFlavor);

        public string GetTreePath(int id)               => getString(id, ourList.TreePath);

        /// <summary>
        /// Enumeration goes through a reader over the same pointer, which GetEnumerator returns
        /// directly as the enumerator.
        /// </summary>
        public TTimeSeriesFieldListReader GetReader()
        {
            return new TTimeSeriesFieldListReader(myResult.FlatPtr);
        }

        public IEnumerator<ITimeSeriesFieldInfo> GetEnumerator()
        {
            return GetReader();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The sorted row IDs that Count, GetIDAt and IndexOfID also read.
        /// </summary>
        public TSortedArrayView<int,int,int> IDArray => Table.Keys;

        /// <summary>
        /// Child 0 of the container, matching the order the writer appends in.
        /// </summary>
        public TDataTableView<int,int,int> Table => new TDataTableView<int,int,int>(myResult.GetHandleAt(0));

        /// <summary>
        /// Child 1: the name-to-ID map filled by SetName.
        /// </summary>
        public FlatMapViewTT<
            FlatHandle,TStringView,string,
            int,int,int> NameIndexer => new FlatMapViewTT<
            FlatHandle,TStringView,string,
            int,int,int> (myResult.GetHandleAt(1));

        /// <summary>
        /// Child 2: the property record.
        /// </summary>
        public TVarRecordView Properties => new TVarRecordView(myResult.GetHandleAt(2));
    }
}
