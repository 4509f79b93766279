/*
 * Defines a flat record TY with a flag, count, name, price and integer array, a struct view that
 * reads them, and a self-check that writes a record and compares every field with its view. Unlike
 * TX, GetView builds the view from PeekPtr, and the pointer constructor keeps that pointer's
 * Handle. GetRecordItemView lets TZ embed TY members.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;
    using CU.Core;

    public class TY : TFlatRecordT<TYView> 
    {
        public TScalar<bool> Flag;
        public TScalar<int> Count;
        public TString Name;
        public TScalar<double> Price;
        public TScalarArray<int> IntArray;
        

        public TY() : base((ushort) 0)
        {
            AutoInit();
        }

        public override TYView GetView()
        {
            return new TYView(PeekPtr());
        }

        public override TYView ConstructView(FlatHandle flatHandle)
        {
            return new TYView(flatHandle);
        }

        public TYView GetRecordItemView(FlatHandle rootHandle)
        {
            return new TYView(ResolveHandle(rootHandle));
        }

        public static bool UnitTest()
        {
            var p = new TY();
            p.Flag.Value = true;
            p.Count.Value = 22;
            p.Name.Value = "abcd";
            p.Price.Value = 33.45;
            // SetList stores the five values. The check below compares the whole ranges with
            // IsEqual rather than element by element.
            p.IntArray.SetList(new int[] { 1, 2, 3, 4, 5 });

            TYView pV = p.GetView();
            bool t1 = pV.Flag.Value == p.Flag.Value;
            bool t2 = pV.Count.Value == p.Count.Value;
            bool t3 = pV.Name.Value == p.Name.Value;
            bool t4 = pV.Price.Value == p.Price.Value;
            bool t5 = pV.IntArray.GetRange().IsEqual(p.IntArray.GetRange());
            // True only when all five fields read back equal through the view.
            return t1 && t2 && t3 && t4 && t5;
        }
    }

    public struct TYView
    {
        private static TY ourRecord = new TY();

        private FlatHandle myHandle;

        /// <summary>
        /// Keeps just the pointer's handle, so both constructors end up in the same state.
        /// </summary>
        public TYView(FlatPtr ptr)
        {
            myHandle = ptr.Handle;
        }

        public TYView(FlatHandle handle)
        {
            myHandle = handle;
        }

        /// <summary>
        /// IsNull and NotNull test the handle alone, letting callers check a nested view before
        /// reading its fields.
        /// </summary>
        public bool IsNull
        {
            get { return myHandle.IsNull; }
        }

        public bool NotNull
        {
            get { return !myHandle.IsNull; }
        }

        public TScalarView<bool> Flag
        {
            get { return ourRecord.Flag.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> Count
        {
            get { return ourRecord.Count.GetRecordItemView(myHandle); }
        }

        public TStringView Name
        {
            get { return ourRecord.Name.GetRecordItemView(myHandle); }
        }

        public TScalarView<double> Price
        {
            get { return ourRecord.Price.GetRecordItemView(myHandle); }
        }

        public TScalarArrayView<int> IntArray
        {
            get { return ourRecord.IntArray.GetRecordItemView(myHandle); }
        }
    }
}
