/*
 * Builds an auto-suggest request holding a keyword and a limit on the number of suggestions, with
 * the limit set to 10 after AutoInit. The paired view reads both fields from a handle by way of a
 * static layout record.
 */
using CU;
using CU.ShMem;

namespace DORLABEX.Base
{
   public class XLFormulaAutoSuggestParams : TFlatRecordT<XLFormulaAutoSuggestParamsView>
   {
      public override XLFormulaAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
      { return new XLFormulaAutoSuggestParamsView(flatHandle); }

      public TString Keyword;
      public TScalar<int> MaxNumberOfSuggestions;      

      public XLFormulaAutoSuggestParams() : base((ushort)EUserType.XLFormulaAutoSuggestParams)
      {
         AutoInit();
         // By default a request asks for up to 10 suggestions; this can be changed after
         // construction.
         MaxNumberOfSuggestions.Set(10);

      }

      public override XLFormulaAutoSuggestParamsView GetView()
      { return new XLFormulaAutoSuggestParamsView(GetHandle()); }
   }

   /// <summary>
   /// The view's static record is built with the constructor above, so it also holds the default of
   /// 10. Even so, each property reads its value from myHandle and not from that record.
   /// </summary>
   public struct XLFormulaAutoSuggestParamsView
   {
      FlatHandle myHandle; 
      public XLFormulaAutoSuggestParamsView(FlatHandle flatHandle) { myHandle = flatHandle; }

      static XLFormulaAutoSuggestParams ourRecord;
      static XLFormulaAutoSuggestParamsView()
      {
         ourRecord = new XLFormulaAutoSuggestParams();
      }

      public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
      public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
   }

}
