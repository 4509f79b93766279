/*
 * Declares the currency list node service, type code 266, whose request is a boolean scalar and
 * whose reply is read through TCurrencyListView. Shared returns a ThreadSingleton instance built
 * on first use with a request of true, which IsSnapshot reads back, and TListener attaches change
 * callbacks to that shared instance.
 */
using System;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Conversion
{
    public class CurrencyListSvc : NodeSvcTT<CurrencyListSvc
                                   , TScalar<bool>
                                   , TScalarView<bool>
                                   , TCurrencyListView
                                   , TFlatNullView> {

      public CurrencyListSvc() : base(SvcType) { }
      public CurrencyListSvc(TScalar<bool> rq, Action<CurrencyListSvc> onChanged = null, Action<CurrencyListSvc> onInfo = null) : base (SvcType, rq, onChanged, onInfo) {}
      public bool IsSnapshot => RqView.Value;
      public static CurrencyListSvc Shared 
        => ThreadSingleton<CurrencyListSvc>.Get(sharedConstructor);

      private static CurrencyListSvc sharedConstructor() {
        // The using disposes the local request once the service has been built from it.
        using var rq = new TScalar<bool>(true);
        return new CurrencyListSvc(rq);
      }
      public static TListener GetListener(Action<CurrencyListSvc> onChanged = null) => new TListener(onChanged);

      public static readonly TSvcType SvcType = new TSvcType(266);

      public class TListener : NodeSvcListener<CurrencyListSvc> {
        public TListener(Action<CurrencyListSvc> onChanged = null) : base (CurrencyListSvc.Shared, onChanged) {}
      }
    }
}
