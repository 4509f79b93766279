/*
 * Works out which dataset names apply to a symbol and hands them to a callback as a string array.
 * Two steps run in sequence: symbol fundamentals are loaded first, either found already available
 * or awaited through a listener, because the dataset step reads the forward symbol from them. The
 * dataset step then asks LiberatorService to cache datasets for the symbol and, if different, its
 * forward symbol. Each finished step sets a bit in a shared mask, and the callback fires from
 * whichever completion brings the mask to 7.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit.marketcenter.liberator;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf;
using RenviRio;
using com.dallezo.jmaf.tuple;

namespace EvbeRix
{
    /// <summary>
    /// Helper class for resolving which datasets match a symbol
    /// </summary>
    public class CQSymbolDatasetsResolver
    {
        private McSession mySession;
        private string mySymbol;
        private Action<string[]> myDatasetsResolvedAction;

        /// <summary>
        /// Bit mask of finished steps: 1 for fundamentals, 2 for the symbol's own datasets, 4 for
        /// the forward symbol's datasets; symbolResolved reports only at 7. For example, with a
        /// distinct forward symbol it goes 1, then 5, then 7.
        /// </summary>
        private int myAdditionalInformationReceived;

        public CQSymbolDatasetsResolver(McSession session, string symbol, Action<string[]> onDatasetsResolved)
        {
            mySession = session;
            mySymbol = symbol;
            myDatasetsResolvedAction = onDatasetsResolved;
            myAdditionalInformationReceived = 0;

            // The dataset loader is passed as the continuation, so it runs only once fundamentals
            // exist and the forward symbol can be read.
            loadAdditionalInformationFromELJ(loadAdditionalInformationFromCloudQuant);

        }

        private void loadAdditionalInformationFromELJ(Action executeOnFundamentals)
        {
            // The cast requires the session to also be a SymbolFundamentalsSession; otherwise it
            // throws.
            SymbolFundamentalsProvider p = ((SymbolFundamentalsSession)mySession).SymbolFundamentalsProvider;

            // When fundamentals are already available, the continuation runs synchronously, still
            // inside the constructor; otherwise it runs later, when the listener fires.
            if (p.AreFundamentalsAvailable(mySymbol.ToString()) == true)
            {
                SymbolFundamentalsDiscovered(executeOnFundamentals);
                return;
            }

            p.RequestSymbolFundamentalsFor(mySymbol.ToString(), new FundamentalsListenerHelper(this, executeOnFundamentals));
        }

        public void SymbolFundamentalsDiscovered(Action executeOnFundamentals)
        {
            // Bit 1 is set before the continuation runs, so it is present by the time any dataset
            // callback checks for 7.
            myAdditionalInformationReceived |= 1;
            executeOnFundamentals();
        }


        private void loadAdditionalInformationFromCloudQuant()
        {
            if (LiberatorService.Enabled == false)
            {
                // With the service disabled, both dataset bits are set at once; the mask reaches 7
                // and the callback fires immediately.
                myAdditionalInformationReceived |= (2 | 4);
                symbolResolved();
                return;
            }

            string fwdSymbol =
                (string)
                ((SymbolFundamentalsSession)mySession).SymbolFundamentalsProvider.GetValueFor(mySymbol.ToString(),
                                                                                               StandardActiveFields
                                                                                                   .ForwardRetSym);

            // An empty forward symbol, or one equal to the symbol, needs no separate fetch, so bit
            // 4 is set directly below.
            if (!string.IsNullOrEmpty(fwdSymbol) && mySymbol != fwdSymbol)
            {

                LiberatorService.Instance.CacheDatasetsFor(fwdSymbol, () =>
                                                                          {
                                                                              myAdditionalInformationReceived |= 4;
                                                                              symbolResolved();
                                                                          });
            }
            else
            {
                myAdditionalInformationReceived |= 4;
            }


            // Each dataset callback sets its own bit and tries to resolve; only the one that
            // completes the mask gets past the check.
            LiberatorService.Instance.CacheDatasetsFor(mySymbol.ToString(), () =>
                                                                                {

                                                                                    myAdditionalInformationReceived |= 2;
                                                                                    symbolResolved();
                                                                                });
        }

        private void symbolResolved()
        {
            if (myAdditionalInformationReceived != 7)
            {
                return;
            }

            string fwdSymbol =
                (string)
                ((SymbolFundamentalsSession)mySession).SymbolFundamentalsProvider.GetValueFor(mySymbol.ToString(),
                                                                                               StandardActiveFields
                                                                                                   .ForwardRetSym);

            HashSet<CloudQuantDataSet> fwdDatasets = LiberatorService.Instance.GetDatasetsFor(fwdSymbol);
            HashSet<CloudQuantDataSet> org = LiberatorService.Instance.GetDatasetsFor(mySymbol);

            // The forward symbol's datasets take priority; the symbol's own are used only when the
            // forward set is empty.
            HashSet<CloudQuantDataSet> master = fwdDatasets.Count == 0 ? org : fwdDatasets;


            // An empty set still reports, with an empty array, so the caller hears back once the
            // mask is complete.
            if (master.Count == 0)
            {
                myDatasetsResolvedAction?.Invoke(new string[0]);
                return;
            }




            List<string> resolved = new List<string>();
            foreach (CloudQuantDataSet ds in master)
            {
                // Only datasets flagged IsMatchToExisting are reported, by name; if none match,
                // the array is empty.
                if (ds.IsMatchToExisting)
                {
                    resolved.Add(ds.Name);
                }
            }

            myDatasetsResolvedAction?.Invoke(resolved.ToArray());
        }


        /// <summary>
        /// Adapts the provider's listener interface back to the resolver, carrying the continuation
        /// to run once fundamentals are discovered.
        /// </summary>
        private class FundamentalsListenerHelper : SymbolFundamentalsListener
        {
            private CQSymbolDatasetsResolver myParent;
            private Action myExecuteOnFundamentals;

            public FundamentalsListenerHelper(CQSymbolDatasetsResolver parent, Action executeOnFundamentals)
            {
                myParent = parent;
                myExecuteOnFundamentals = executeOnFundamentals;
            }

            public void OnSymbolFundamentalsDiscovered(SymbolFundamentalsProvider symbolFundamentalsProvider,
                                                       string symbol)
            {
                myParent.SymbolFundamentalsDiscovered(myExecuteOnFundamentals);
            }
        }
    }
}
