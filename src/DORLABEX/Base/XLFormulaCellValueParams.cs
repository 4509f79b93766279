using System;
using CU;
using CU.ShMem;
using Enums=DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
   /// \brief
   /// Hard coded plot service of a formula cell value for a given D/T, bar, formula index, or symbol
   public class XLFormulaCellValueParams : TFlatRecordT<XLFormulaCellValueParamsView>
   {
      public override XLFormulaCellValueParamsView ConstructView(FlatHandle flatHandle)
      { return new XLFormulaCellValueParamsView(flatHandle); }

      /// <summary>
      /// 65535 is the UInt16 maximum and stands for "no table cell".
      /// </summary>
      public TScalar<UInt16> Id;  //0-N for table cells, 65535 if not available
      public TScalar<DateTime> DateTime;  //cannot be mixed with BarIndex
      public TScalar<int> BarIndex;  //cannot be mixed with DateTime

      public XLFormulaValueParams FormulaParams;
      public TScalar<int> FormulaIndex; //The index of a specific formula for multi formula etc. 
      public TString Key;

      public XLFormulaCellValueParams() : base((ushort)EUserType.XLFormulaCellValueParams)
      {
         AutoInit();
         // A BarIndex of -1 means no bar is selected, leaving DateTime as the way to pick a point.
         BarIndex.Set(-1);
         // Index 0 selects the first formula when several are present.
         FormulaIndex.Set(0);
      }

      public override XLFormulaCellValueParamsView GetView()
      { return new XLFormulaCellValueParamsView(GetHandle()); }
   }
}
