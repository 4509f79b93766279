using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORTANEX.FormulaValue;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using Integer = ExpressionEngine.Parameters.Integer;
using NULL = ExpressionEngine.Parameters.NULL;
using Xunit;
using FormulaEngine = DORTANEX.FormulaValue.ExpressionEngine;

namespace BackEnd.Tests.Engines
{
    /// <summary>
    /// The study provider's formula engine (DORTANEX.FormulaValue on ExpressionEngine's parser and evaluator), which the publisher's formula,
    /// formula-cell and snapshot services build once and feed the RTD server's formula cells through.
    /// </summary>
    public class FormulaEngineTests
    {
        static readonly Lazy<FormulaEngine> Engine = new Lazy<FormulaEngine>(() => new FormulaEngine());

        /// <summary>A column of daily bars, newest first, as the TS node hands it to the studies; the history
        /// extension starts with the oldest bar of the column (the shared anchor) and runs further back.</summary>
        static IParameter Column(double[] bars, double[] history = null)
        {
            var type = typeof(TimeSeriesRecord).Assembly.GetType("DORTANEX.FormulaValue.Parameters.TimeSeriesColumnParameter");
            var last = new DateTime(2024, 1, 31);
            var items = bars.Select((v, i) => new TimeSeriesRecord(last.AddDays(-i), v)).ToList();
            if (history == null)
                return (IParameter)Activator.CreateInstance(type, new object[] { items });
            var ext = history.Select((v, i) => new TimeSeriesRecord(last.AddDays(-(bars.Length - 1 + i)), v)).ToList();
            return (IParameter)Activator.CreateInstance(type, new object[] { (IEnumerable<TimeSeriesRecord>)items, (IEnumerable<TimeSeriesRecord>)ext, history.Length });
        }

        static object[] Values(object column) => ((IEnumerable<TimeSeriesRecord>)column).Select(r => r.Value?.Value).ToArray();

        [Fact]
        public void FormulasEvaluateWithSpreadsheetPrecedence()
        {
            var engine = Engine.Value;
            Assert.Equal(7L, engine.Get("1+2*3").GetValue());
            Assert.Equal(9L, engine.Get("(1+2)*3").GetValue());
            Assert.Equal(5L, engine.Get("10-3-2").GetValue());
            Assert.Equal(8.0, engine.Get("2^3").GetValue());
            Assert.Equal(true, engine.Get("1+2<4").GetValue());
        }

        [Fact]
        public void RequestedFormulasTurnSymbolsIntoSeriesOfOneCall()
        {
            var request = new DORLABEX.Base.XLFormulaValueParams();
            request.Formulas.AppendRange("CL H24-NYM.Close - BRN.Settle", "MA(CL H24-NYM.Close, 5)", "2*3");
            var values = Engine.Value.Get(request.GetView(), out var symbolFields);

            Assert.Equal(3, values.Count);
            Assert.Equal(new[] { "BRN.Settle", "CL H24-NYM.Close" }, symbolFields.Distinct().OrderBy(it => it));
            Assert.Equal(6L, values[2].GetValue());
            // Released as the study provider releases them: a series node holds the engine's argument stack (IsReady,
            // process-wide) until its request is answered, and this thread's next Node.Deinit drops the request.
            foreach (var value in values) value.Dispose();
        }

        [Fact]
        public void ThreadsBuildingTheSameFormulaAtOnceShareItsNode()
        {
            // Each round every thread builds the same new constant at once, so their cache lookups miss together.
            const int threads = 4, rounds = 2000;
            var nodes = new INode[threads, rounds];
            var errors = new System.Collections.Concurrent.ConcurrentQueue<Exception>();
            using (var start = new Barrier(threads))
            {
                var workers = Enumerable.Range(0, threads).Select(t => new Thread(() =>
                {
                    for (var r = 0; r < rounds; r++)
                    {
                        start.SignalAndWait();
                        try { nodes[t, r] = Constant.Invoke(new Integer(9000000 + r)); }
                        catch (Exception e) { errors.Enqueue(e); }
                    }
                })).ToArray();
                foreach (var worker in workers) worker.Start();
                foreach (var worker in workers) worker.Join();
            }
            foreach (var node in nodes) node?.Dispose();
            Assert.Empty(errors);
        }

        [Fact]
        public void FormulaErrorsComeBackAsEngineErrors()
        {
            var engine = Engine.Value;
            Assert.Contains("\"FOO\"", Assert.Throws<CreationNodeEEException>(() => engine.Get("FOO(1)")).Message);
            Assert.Contains("Column 2", Assert.Throws<SyntaxError>(() => engine.Get("1+")).Message);
            Assert.Contains("position 3", Assert.Throws<SyntaxError>(() => engine.Get("1+2)")).Message);
        }

        [Fact]
        public void MovingAverageReachesIntoTheHistoryExtension()
        {
            var engine = Engine.Value;
            IValue Ma(IParameter ts) => engine.Get(engine.GetFunction("MA"), new[] { (IValue)Constant.Invoke(ts), (IValue)Constant.Invoke(new Integer(3)) });

            // Released after reading: the engine shares nodes by creation string, and every column constant has the same one.
            using (var ma = Ma(Column(new double[] { 5, 4, 3 }, new double[] { 3, 2, 1 })))
                Assert.Equal(new object[] { 4.0, 3.0, 2.0 }, Values(ma.GetValue()));
            // Less history than the period: every bar is empty rather than a partial average.
            Assert.All(Values(engine.GetFunction("MA").Invoke(new[] { Column(new double[] { 5, 4, 3 }, new double[] { 3, 2 }), new Integer(3) }).Value), Assert.Null);
            Assert.Contains("NULL", Assert.Throws<ArgumentEEException>(() => engine.GetFunction("MA").Invoke(new IParameter[] { NULL.Instance, new Integer(3) })).Message);
        }

        [Fact]
        public void CommodityChannelIndexAveragesThePeriodsDeviations()
        {
            // Typical price and its 2-bar average, newest first: each bar's mean deviation is over its own 2 bars.
            var cci = Values(Engine.Value.GetFunction("CCI").Invoke(new[] { Column(new double[] { 10, 8, 6 }), Column(new double[] { 9, 7, 5 }), new Integer(2) }).Value);
            Assert.Equal(1 / 0.015, (double)cci[0], 6);
            Assert.Equal(1 / 0.015, (double)cci[1], 6);
            Assert.Null(cci[2]);
        }

        [Fact]
        public void OnBalanceVolumeComparesEachCloseWithThePreviousOne()
        {
            // Closes 1, 2, 4, 5, 3 oldest to newest: the last close falls, so its volume comes off the balance.
            var obv = Engine.Value.GetFunction("OBV").Invoke(new[] { Column(new double[] { 3, 5, 4, 2 }, new double[] { 2, 1 }), Column(new double[] { 10, 20, 30, 40 }, new double[] { 40, 50 }) });
            Assert.Equal(new object[] { 130.0, 140.0, 120.0, 90.0 }, Values(obv.Value));
        }

        [Fact]
        public void PlotNamesPickTableColumnsAndPastTheLastGiveTheTable()
        {
            // A study's output table of two plots, as ElementAt (a formula's ["PLOTn"]) reads it.
            var columnType = typeof(TimeSeriesRecord).Assembly.GetType("DORTANEX.FormulaValue.Parameters.TimeSeriesColumnParameter");
            var columns = Array.CreateInstance(columnType, 2);
            columns.SetValue(Column(new double[] { 5, 4, 3 }), 0);
            columns.SetValue(Column(new double[] { 1, 2, 3 }), 1);
            var table = (IParameter)Activator.CreateInstance(typeof(TimeSeriesRecord).Assembly.GetType("DORTANEX.FormulaValue.Parameters.TimeSeriesTableParameter"), new object[] { columns });
            var at = Engine.Value.GetFunction("ElementAt");

            Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, Values(at.Invoke(new[] { table, new ExpressionEngine.Parameters.String("PLOT2") }).Value));
            Assert.Same(table, at.Invoke(new[] { table, new ExpressionEngine.Parameters.String("PLOT3") }));
            Assert.Same(table, at.Invoke(new[] { table, new ExpressionEngine.Parameters.String("PLOT0") }));
        }

        [Fact]
        public void SeriesArithmeticPairsBarsByTime()
        {
            var engine = Engine.Value;
            var close = Column(new double[] { 5, 4, 3 });
            var other = Column(new double[] { 1, 2, 3 });
            Assert.Equal(new object[] { 4.0, 2.0, 0.0 }, Values(engine.GetFunction("-").Invoke(new[] { close, other }).Value));
            Assert.Equal(new object[] { 10.0, 8.0, 6.0 }, Values(engine.GetFunction("*").Invoke(new[] { close, new Integer(2) }).Value));
        }

        [Fact]
        public void TriangularAverageTakesTheTypeBeforeThePeriod()
        {
            var engine = Engine.Value;
            // Down halves period 4 to 2: averages 7, 5, 3, 1 of the bars, then 6, 4, 2 of those.
            var arguments = new IParameter[] { Column(new double[] { 8, 6, 4 }, new double[] { 4, 2, 0, 0 }), new ExpressionEngine.Parameters.String("Down"), new Integer(4) };
            using (var tma = engine.Get(engine.GetFunction("TMA"), arguments.Select(it => (IValue)Constant.Invoke(it)).ToArray()))
                Assert.Equal(new object[] { 6.0, 4.0, 2.0 }, Values(tma.GetValue()));
        }

        [Fact]
        public void UltimateOscillatorDefaultsToShortMediumAndLongPeriods()
        {
            var engine = Engine.Value;
            using (var node = (INode)engine.Get(engine.GetFunction("ULTOSC"), new[] { (IValue)Constant.Invoke(new ExpressionEngine.Parameters.String("SYM")) }))
                Assert.Equal(new object[] { 7L, 14L, 28L }, node.Children.Skip(node.Children.Count() - 3).Select(it => it.GetValue().Value).ToArray());
        }
    }
}
