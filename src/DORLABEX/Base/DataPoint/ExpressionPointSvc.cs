/*
 * Declares the expression point node service, type code 275, which replies with a value. The base
 * is given a static proxy that forwards each change to the callback kept in a field.
 */
using System;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.DataPoint
{
    public class ExpressionPointSvc : NodeSvcTT<ExpressionPointSvc
                                   , XLExpressionPointParams
                                   , XLExpressionPointParamsView
                                   , TVarValueView
                                   , TFlatNullView> {

      public ExpressionPointSvc() : base(SvcType) { }
	  /// <summary>
	  /// The callback is stored only after the base constructor returns, so a change signalled
	  /// before then finds the field null and calls nothing.
	  /// </summary>
	  public ExpressionPointSvc(XLExpressionPointParams rq
          , Action<ExpressionPointSvc> onChanged = null
          , Action<ExpressionPointSvc> onInfo = null) 
            : base (SvcType, rq, onChangedProxy, onInfo) {
              myOnChanged = onChanged;
          }

      private void fireOnChanged() { 
        var onChanged  = myOnChanged;
        onChanged?.Invoke(this);
      }
      private static void onChangedProxy(ExpressionPointSvc src) { 
        src?.fireOnChanged();         
      }

      public static readonly TSvcType SvcType = new TSvcType(275);


      private Action<ExpressionPointSvc> myOnChanged;
    }
}
