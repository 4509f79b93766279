using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AvalancheValueLinks.Preprocessing;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Avalanche's formula helpers: the chain-formula expansion, the chart-aware unary plus and the
    /// Snapshot function.
    /// </summary>
    public class ExpressionUtilityTests
    {
        private sealed class ChainItem : IFuturesChainItem
        {
            public ChainItem(string symbol) { Symbol = symbol; }
            public string Symbol { get; }
            public DateTime ExpirationDate => DateTime.MinValue;
            public string AlternateSymbol => Symbol;
            public bool Active => true;
            public string Period => "";
        }

        /// <summary>A chain with no contracts stands for one in error.</summary>
        private sealed class Chain : IFuturesChain
        {
            private readonly string[] mySymbols;
            public Chain(string root, params string[] symbols) { Root = root; mySymbols = symbols; }
            public string Root { get; }
            public int Count => mySymbols.Length;
            public IFuturesChainItem this[int index] => new ChainItem(mySymbols[index]);
            public bool IsReady => mySymbols.Length > 0;
            public bool IsError => mySymbols.Length == 0;
            public string ErrorMessage => IsError ? "No contracts" : null;
            public event EventHandler StatusChanged { add { } remove { } }
            public void Dispose() { }
        }

        private sealed class ChainKit : Kit, IFuturesChainFacet
        {
            public readonly List<string> Requested = new List<string>();
            public string KitPrefix => "T";
            public void Dispose() { }
            public IFuturesChain GetFuturesChainFor(string root, bool liveOnly)
            {
                Requested.Add(root);
                return root == "CL" ? new Chain(root, "CL H24", "CL M24") : new Chain(root);
            }
            public IFuturesChain GetWeatherListFor(string root) => null;
        }

        [Fact]
        public void AbsoluteChainWithAFailedCurveExpandsToNoMonth()
        {
            var kit = new ChainKit();
            var preprocessor = new ExpPreprocessorFCChain(kit, "CL 1! - HO 1!", "FGHJKMNQUVXZ", 0, false);
            ChainPreprocessorResult result = null;
            preprocessor.PreprocessingFinished += (code, r) => result = r;

            preprocessor.Preprocess();

            Assert.Equal(new[] { "CL", "HO" }, kit.Requested);
            Assert.NotNull(result);
            Assert.Empty(result.ChainExpressions);
        }

        [Fact]
        public void UnaryPlusReturnsANumberUnchanged()
        {
            var child = new ExpNodeConst(2.5);
            child.CalculateValue();
            var plus = new ExpNodeUnaryPlusCDS(child);

            plus.CalculateValue();

            Assert.Equal(2.5, plus.Value.AsDouble);
        }
    }
}
