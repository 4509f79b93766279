    //--------------------------------------------------------------------------
    using System;
    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public class TIntIntJoinMap : TFlatObjectProxyT<TIntIntJoinMapView> {
        //----------------------
        public TIntIntJoinMap()
            : base(null, false) {
            // Each pair is stored in both directions: LeftMap maps leftKey to rightKey, and
            // RightMap maps rightKey to leftKey. Appending them in this order puts them at slots 0
            // and 1 of the parent's handle array, the slots TIntIntJoinMapView reads.
            LeftMap  = new TIntIntMultiMap();
            RightMap = new TIntIntMultiMap();
            myResult = new TFlatParent(0, true);
            myResult.AppendList(LeftMap, RightMap);
            SetInner(myResult, true);
            }

        //----------------------
        public bool Add(int leftKey, int rightKey) {
            // RightMap is written only when LeftMap accepted the pair, so a pair rejected on the
            // left is never added on the right and the two maps stay mirrored.
            if(!LeftMap.Add(leftKey, rightKey))
                return false;

            RightMap.Add(rightKey, leftKey);
            return true;
            }

        public bool Remove(int leftKey, int rightKey) {
            // Removal follows the same rule: RightMap is touched only after LeftMap actually
            // removed the pair.
            if (!LeftMap.Remove(leftKey, rightKey))
                return false;

            RightMap.Remove(rightKey, leftKey);
            return true;
            }

        public void RemoveAll() {
            LeftMap.RemoveAll();
            RightMap.RemoveAll();
            }
        /// <summary>
        /// Each pair appears once in each map, so LeftMap's count equals the number of pairs.
        /// </summary>
        public uint Count =>
            LeftMap.Count;

        public bool Contains(int leftKey, int rightKey) =>
            LeftMap.Contains(leftKey, rightKey);

        public int GetLeftKeyCount(int leftKey) =>
            LeftMap.GetKeyCount(leftKey);

        public int GetRightKeyCount(int rightKey) =>
            RightMap.GetKeyCount(rightKey);

        /// <summary>
        /// The indices returned here and by the other Left methods are positions in LeftMap; the
        /// Right methods index RightMap, so an index from one side does not apply to the other.
        /// </summary>
        public int LeftIndexOf(int leftKey, int rightKey) =>
            LeftMap.IndexOf(leftKey, rightKey);

        public int GetLeftBeginIndex(int leftKey) =>
            LeftMap.GetKeyBeginIndex(leftKey);

        public int GetLeftEndIndex(int leftKey) =>
            LeftMap.GetKeyEndIndex(leftKey);

        public int GetLeftKeyAt(uint index) =>
            LeftMap.GetKeyAt(index);

        public int GetLeftValueAt(uint index) =>
            LeftMap.GetValueAt(index);
        //----------------------
        public int RightIndexOf(int rightKey, int leftKey) =>
            RightMap.IndexOf(rightKey, leftKey);

        public int GetRightBeginIndex(int rightKey) =>
            RightMap.GetKeyBeginIndex(rightKey);

        public int GetRightEndIndex(int rightKey) =>
            RightMap.GetKeyEndIndex(rightKey);

        public int GetRightKeyAt(uint index) =>
            RightMap.GetKeyAt(index);

        public int GetRightValueAt(uint index) =>
            RightMap.GetValueAt(index);
        //----------------------
        private TIntIntMultiMap LeftMap;
        private TIntIntMultiMap RightMap;
        TFlatParent myResult;
        //----------------------
        }
    //--------------------------------------------------------------------------
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    public struct TIntIntJoinMapView { 
        /// <summary>
        /// The view reads the same block as a var array of handles. LeftMap and RightMap build a
        /// new multimap view from slot 0 or slot 1 on every access, so each query below opens its
        /// map again.
        /// </summary>
        public TIntIntJoinMapView(FlatHandle h) =>
            myView = new TVarArrayView(h);

        public TIntIntJoinMapView(FlatPtr ptr) =>
            myView = new TVarArrayView(ptr);
        //----------------------
        public uint Count =>
            LeftMap.Count;

        public bool Contains(int leftKey, int rightKey) =>
            LeftMap.Contains(leftKey, rightKey);

        public int GetLeftKeyCount(int leftKey) =>
            LeftMap.GetKeyCount(leftKey);

        public int GetRightKeyCount(int rightKey) =>
            RightMap.GetKeyCount(rightKey);

        public int LeftIndexOf(int leftKey, int rightKey) =>
            LeftMap.IndexOf(leftKey, rightKey);

        public int GetLeftBeginIndex(int leftKey) =>
            LeftMap.GetKeyBeginIndex(leftKey);

        public int GetLeftEndIndex(int leftKey) =>
            LeftMap.GetKeyEndIndex(leftKey);

        public int GetLeftKeyAt(uint index) =>
            LeftMap.GetKeyAt(index);

        public int GetLeftValueAt(uint index) =>
            LeftMap.GetValueAt(index);
        //----------------------
        public int RightIndexOf(int rightKey, int leftKey) =>
            RightMap.IndexOf(rightKey, leftKey);

        public int GetRightBeginIndex(int rightKey) =>
            RightMap.GetKeyBeginIndex(rightKey);

        public int GetRightEndIndex(int rightKey) =>
            RightMap.GetKeyEndIndex(rightKey);

        public int GetRightKeyAt(uint index) =>
            RightMap.GetKeyAt(index);

        public int GetRightValueAt(uint index) =>
            RightMap.GetValueAt(index);
        //----------------------
        public TIntIntMultiMapView LeftMap =>
            new TIntIntMultiMapView(myView.GetHandleAt(0));

        public TIntIntMultiMapView RightMap =>
            new TIntIntMultiMapView(myView.GetHandleAt(1));
        //----------------------
        private TVarArrayView myView;
        //----------------------
        }
    //--------------------------------------------------------------------------
    }
