/*
 * Defines two flat record layouts: one holds a symbol with an integer index, the other holds
 * symbol, type and price strings. Each record is paired with a view struct. A record is built with
 * its own user-type tag and then calls AutoInit. Its view holds only a FlatHandle and reads each
 * field by asking a static template instance of the record to resolve that item against the
 * handle.
 */
using CU;
using CU.ShMem;

namespace DORLABEX.Base
{
   public class XLEquityOptionStrikeParams : TFlatRecordT<XLEquityOptionStrikeParamsView>
   {
      /// <summary>
      /// ConstructView wraps whatever handle it is given, while GetView below wraps this record's
      /// own handle; both produce the same view type.
      /// </summary>
      public override XLEquityOptionStrikeParamsView ConstructView(FlatHandle flatHandle)
      { return new XLEquityOptionStrikeParamsView(flatHandle); }

      public TString Symbol;
      public TScalar<int> Index;

      public XLEquityOptionStrikeParams() : base((ushort)EUserType.XLEquityOptionStrikeParams)
      {
         AutoInit();
      }

      public override XLEquityOptionStrikeParamsView GetView()
      { return new XLEquityOptionStrikeParamsView(GetHandle()); }
   }

   public struct XLEquityOptionStrikeParamsView
   {
      FlatHandle myHandle;
      public XLEquityOptionStrikeParamsView(FlatHandle flatHandle) { myHandle = flatHandle; }

      /// <summary>
      /// There is one template record per view type, built by the static constructor before the
      /// struct is first used. Each property passes myHandle to the template's item, so the
      /// template supplies the layout and the handle selects whose data is read.
      /// </summary>
      static XLEquityOptionStrikeParams ourRecord;
      static XLEquityOptionStrikeParamsView()
      {
         ourRecord = new XLEquityOptionStrikeParams();
      }

      public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
      public TScalarView<int> Index { get { return ourRecord.Index.GetRecordItemView(myHandle); } }
   }

   public class XLEquityOptionSymbolParams : TFlatRecordT<XLEquityOptionSymbolParamsView>
   {
      public override XLEquityOptionSymbolParamsView ConstructView(FlatHandle flatHandle)
      { return new XLEquityOptionSymbolParamsView(flatHandle); }

      public TString Symbol;
      public TString Type;
      public TString Price;

      public XLEquityOptionSymbolParams() : base((ushort)EUserType.XLEquityOptionSymbolParams)
      {
         AutoInit();
      }

      public override XLEquityOptionSymbolParamsView GetView()
      { return new XLEquityOptionSymbolParamsView(GetHandle()); }
   }

   public struct XLEquityOptionSymbolParamsView
   {
      FlatHandle myHandle;
      public XLEquityOptionSymbolParamsView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLEquityOptionSymbolParams ourRecord;
      static XLEquityOptionSymbolParamsView()
      {
         ourRecord = new XLEquityOptionSymbolParams();
      }

      public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
      public TStringView Type { get { return ourRecord.Type.GetRecordItemView(myHandle); } }
      public TStringView Price { get { return ourRecord.Price.GetRecordItemView(myHandle); } }
   }
}
