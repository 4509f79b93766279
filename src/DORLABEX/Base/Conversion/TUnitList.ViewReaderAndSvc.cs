/*
 * Reads a unit list from a flat array and serves it to clients. Slot 0 is a data table keyed by
 * unit ID, and slot 1 maps unit names to ints. TUnitListView looks up a field by unit ID: the
 * column's ParentIndex from a static TUnitList picks the table column, and the ID picks the value
 * in that column's map. TUnitListReader walks that view as a cursor and is itself the IUnitInfo of
 * the current row. UnitListSvc is the client side: its bool request is read as IsSnapshot, and it
 * offers a shared instance with a false request plus listeners bound to that instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using CU.ShMem;

namespace DORLABEX.Base.Conversion
{
    public struct TUnitListView : IEnumerable<IUnitInfo>
    {
        #region construction
        /// <summary>
        /// Slot 0 holds the table and slot 1 the name index; Table and NameIndexer read them by
        /// position.
        /// </summary>
        private TVarArrayView myResult;
        /// <summary>
        /// Dispose in TUnitListReader resets its view to this value.
        /// </summary>
        public static TUnitListView Null
        {
            get { return new TUnitListView(FlatPtr.Null); }
        }
        public TUnitListView(FlatPtr ptr)
        {
            myResult = new TVarArrayView(ptr);
        }
        public TUnitListView(FlatHandle h)
        {
            myResult = new TVarArrayView(h);
        }
        public FlatPtr FlatPtr {get{ return myResult.FlatPtr;}}
        public FlatHandle FlatHandle { get { return myResult.FlatHandle; } }
        #endregion // construction

        #region indexers
        /// <summary>
        /// Returns TVarView.Null when the column has a negative position in its parent or when the
        /// ID is not a table key. Otherwise it reads the value for that ID from the column at that
        /// position.
        /// </summary>
        private TVarView getValue(int fieldID, IDataColumn ourListColumn)
        {
            int tableIndex = (ourListColumn as IFlatChild).ParentIndex;
            if (tableIndex < 0)
                return TVarView.Null;
            // The fieldID argument receives the unit ID from the Get methods; the field itself is
            // chosen by the column argument.
            if ( ! Table.Keys.Contains(fieldID))
                return TVarView.Null;
            return Table.Columns.GetAt((uint)tableIndex).Map.GetValueVarView(fieldID);
        }
        private string getString(int fieldID, IDataColumn col) { return getValue(fieldID, col).GetString(); }
        private bool getBool(int fieldID, IDataColumn col) { return getValue(fieldID, col).GetBool(); }
        #endregion // indexers
        #region TUnitList.IUnitInfo methods       
        /// <summary>
        /// This is the number of unit IDs in the table, so valid row indexes run from 0 to Count-1.
        /// </summary>
        public int Count { get { return (int)Table.Keys.Count; } }

        public bool IsValidIndex(int index)
        {
            return 0 <= index && index < Count;
        }
        /// <summary>
        /// Returns -1 for an index outside the range, for example index 3 when Count is 3.
        /// </summary>
        public int GetIDAt(int index)
        {
            if ( ! IsValidIndex(index) )
                return -1;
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
        public int IndexOfID(int id)
        {
            return Table.Keys.IndexOfEQ(id);
        }
        public int IndexOfName(string name)
        {
            return NameIndexer.IndexOfX(name);
        }
        /// <summary>
        /// The Get methods take a unit ID, not a row index; an ID missing from the table reads from
        /// TVarView.Null.
        /// </summary>
        public string GetCode(int id)
        {
            return getString(id, ourList.Code);
        }
        public string GetDescription(int id)
        {
            return getString(id, ourList.Description);
        }
        public string GetUnitType(int id)
        {
            return getString(id, ourList.UnitType);
        }
        public bool GetIsOK(int id)
        {
            return getBool(id, ourList.IsOK);
        }
        public bool GetIsUsed(int id)
        {
            return getBool(id, ourList.IsUsed);
        }

        /// <summary>
        /// Each call makes a new reader that starts before the first row. The reader takes a
        /// reference in its constructor and releases it in Dispose, and foreach disposes it when
        /// the loop ends.
        /// </summary>
        public TUnitListReader GetReader() { return new TUnitListReader(FlatPtr); }

        public IEnumerator<IUnitInfo> GetEnumerator() { return this.GetReader(); }

        IEnumerator IEnumerable.GetEnumerator() { return this.GetReader(); }
        #endregion // TUnitList.IUnitInfo methods

        public TSortedArrayView<int, int, int> IDArray { get { return Table.Keys; } }
        /// <summary>
        /// Built anew from slot 0 on each access; its keys are the unit IDs.
        /// </summary>
        public TDataTableView<int, int, int> Table { get { return new TDataTableView<int, int, int>(myResult.GetHandleAt(0)); } }
        /// <summary>
        /// Built anew from slot 1 on each access; IndexOfX and ContainsX look names up here.
        /// </summary>
        public FlatMapViewTT<FlatHandle, TStringView, string, int, int, int> NameIndexer { get { return new FlatMapViewTT<FlatHandle, TStringView, string, int, int, int>(myResult.GetHandleAt(1)); } }

        /// <summary>
        /// Used only for its column objects, whose ParentIndex gives each field's column position
        /// in the table.
        /// </summary>
        private static TUnitList ourList = new TUnitList();
    } //TUnitListView

    /// <summary>
    /// The reader returns itself as Current, so Code, IsOK and the other properties always read the
    /// row under the cursor. A value taken from Current changes when the cursor moves.
    /// </summary>
    public class TUnitListReader : IDisposable, IUnitInfo, IEnumerator<IUnitInfo>
    {
        #region construction
        public TUnitListReader(FlatPtr ptr)
        {
            // AddRef keeps the flat data alive while the reader exists; Dispose releases it.
            myView = new TUnitListView(ptr.AddRef());
            // The cursor starts at -1, so MoveNext must be called before any field is read.
            this.Reset();
        }
        public TUnitListReader(FlatHandle h)
        {
            myView = new TUnitListView(h.AddRef());
            this.Reset();
        }

        public void Dispose()
        {
            // Releases the reference taken in the constructor, then replaces the view with the
            // null view.
            myView.FlatPtr.Release();
            myView = TUnitListView.Null;
        }
        #endregion // construction

        private TUnitListView myView;
        /// <summary>
        /// Set to -1 by Reset. It can move past Count, and IsCurrentValid is then false.
        /// </summary>
        private int myCurrentIndex;

        public bool IsCurrentValid { get { return 0 <= myCurrentIndex && myCurrentIndex < myView.Count; } }
        #region IEnumerator of IUnitInfo
        public IUnitInfo Current { get { return this; } }

        object IEnumerator.Current { get { return this.Current; } }
        #endregion // IEnumerator of IUnitInfo

        #region IUnitInfo of current
        /// <summary>
        /// Returns -1 when the cursor is off the rows, and the field properties then look up ID -1.
        /// </summary>
        public int ID { get { return myView.GetIDAt(myCurrentIndex); } }
        public string Code { get { return myView.GetCode(this.ID); } }
        public string Description { get { return myView.GetDescription(this.ID); } }
        public string UnitType { get { return myView.GetUnitType(this.ID); } }
        public bool IsOK { get { return myView.GetIsOK(this.ID); } }
        public bool IsUsed { get { return myView.GetIsUsed(this.ID); } }
        #endregion // IUnitInfo of current

        #region IEnumerator of IUnitInfo
        public void Reset() { myCurrentIndex = -1; }

        public bool MoveNext()
        {
            // The cursor advances before the check, so from -1 the first call lands on row 0. With
            // Count 0 the first call returns false.
            ++myCurrentIndex;
            return this.IsCurrentValid;
        }
        #endregion // IEnumerator of IUnitInfo

        #region find in iterator
        public bool FindByName(string name)
        {
            // Moves the cursor to the found row, so later MoveNext calls go on from there. The
            // result is true only if the index lies in 0..Count-1.
            myCurrentIndex = myView.IndexOfName(name);
            return IsCurrentValid;
        }
        public bool FindByID(int id)
        {
            myCurrentIndex = myView.IndexOfID(id);
            return IsCurrentValid;
        }
        #endregion // find in iterator
    }//TUnitListReader

    public class UnitListSvc : NodeSvcTT<UnitListSvc, TScalar<bool>, TScalarView<bool>, TUnitListView, TFlatNullView>
    {
        #region static
        public static readonly TSvcType SvcType = new TSvcType((ushort)ProviderKit.ESvcTypeID.UnitList);

        public UnitListSvc() : base(SvcType) { }
        public UnitListSvc(TScalar<bool> rq, Action<UnitListSvc> onChanged = null, Action<UnitListSvc> onInfo = null)
        : base(SvcType, rq, onChanged, onInfo) { }
        #endregion
        #region properties
        /// <summary>
        /// Reads the bool request; the shared instance sends false.
        /// </summary>
        public bool IsSnapshot {get{ return RqView.Value; } }
        #endregion // properties

        #region shared
        /// <summary>
        /// Obtained through ThreadSingleton, with sharedConstructor as the factory.
        /// </summary>
        public static UnitListSvc Shared { get { return CU.Core.ThreadSingleton<UnitListSvc>.Get(sharedConstructor); } }
        /// <summary>
        /// Builds the service from a false request, then disposes the request object once the
        /// constructor returns.
        /// </summary>
        private static UnitListSvc sharedConstructor()
        { using (var rq = new TScalar<bool>(false)) { return new UnitListSvc(rq); } }
        #endregion // shared

        #region listener
        /// <summary>
        /// Each TListener subscribes to Shared rather than to a new service.
        /// </summary>
        public class TListener : NodeSvcListener<UnitListSvc>
        { public TListener(Action<UnitListSvc> onChanged = null) : base(UnitListSvc.Shared, onChanged) { } }

        public static TListener GetListener(Action<UnitListSvc> onChanged = null) { return new TListener(onChanged); }
        #endregion //listener
    } // UnitListSvc

    /// <summary>
    /// provider link base
    /// </summary>
    public class UnitListSvcLinkBase : DORLABEX.Base.ProviderKit.TProviderLinkBase<TScalarView<bool>, TUnitList, TFlatNull>
    {
        #region SvcLink factory
        /// <summary>
        /// Handed to the base constructor as this link's name.
        /// </summary>
        public const string SvcLinkName = "UnitListSvcLinkBase";
        #endregion

        #region construction
        protected UnitListSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
        #endregion

        #region SnapRt methods
        /// <summary>
        /// Reads the same bool request as UnitListSvc.IsSnapshot, seen from the provider side.
        /// </summary>
        public bool IsSnapshot { get { return this.RqView.Value; } }
        #endregion //SnapRt methods
    }//UnitListSvcLink
}//DORLABEX.Base.Conversion
