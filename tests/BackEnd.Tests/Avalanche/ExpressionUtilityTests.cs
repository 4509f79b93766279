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
                if (root == "NG") return null;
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
        public void ACurveWhoseKitGivesNoChainExpandsToNoMonth()
        {
            var preprocessor = new ExpPreprocessorFCChain(new ChainKit(), "CL 1! - NG 1!", "FGHJKMNQUVXZ", 0, false);
            ChainPreprocessorResult result = null;
            preprocessor.PreprocessingFinished += (code, r) => result = r;

            preprocessor.Preprocess();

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

        /// <summary>
        /// An iterator that cannot step to a newer bar while the series' data is outstanding: it moves to
        /// the head instead, as RangedTimeSeriesIterator does.
        /// </summary>
        private sealed class WaitingIterator : TimeSeriesIterator
        {
            private DateTime myTime;
            public WaitingIterator(DateTime time) { myTime = time; }
            public bool Increment() { myTime = DateTime.MinValue; return false; }
            public bool Decrement() { myTime = DateTime.MinValue; return false; }
            public bool IsAtHead() => myTime == DateTime.MinValue;
            public DateTime Time => myTime;
            public object ReadField(TimeSeriesField field) => 1.0;
            public int ReadIntField(TimeSeriesField field) => 1;
            public long ReadLongField(TimeSeriesField field) => 1;
            public double ReadDoubleField(TimeSeriesField field) => 1.0;
            public TimeSeriesIterator MakeCopy() => new WaitingIterator(myTime);
        }

        /// <summary>The last bar before a wanted date is the day before it.</summary>
        private sealed class WaitingSeries : TimeSeriesProxy
        {
            public WaitingSeries(TimeSeries inner) : base(inner) { }
            public override TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) => new WaitingIterator(d.Date.AddDays(-1));
        }

        [Fact]
        public void SnapshotWithNextFillReturnsWhenTheNextBarIsNotThere()
        {
            var source = new ConstDoubleChartDataSource(null, 1.0, new SimpleTimeSeriesProperties(Aggregation.Daily));
            source.SetTimeSeries(new WaitingSeries(source.GetInnerTimeSeries()));
            var dates = new ExpValue(new IExpValue[] { new ExpValue("2024-01-10") });
            var snapshot = new SnapshotCalculator();

            var run = Task.Run(() => snapshot.CalculateValue(new ExpValueChartDataSource(source), dates, new ExpValue("Backwards")));

            Assert.True(run.Wait(5000), "Snapshot never returned");
        }
    }
}
