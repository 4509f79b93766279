using System;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using Integer = ExpressionEngine.Parameters.Integer;
using String = ExpressionEngine.Parameters.String;
using Xunit;
using FormulaEngine = DORTANEX.FormulaValue.ExpressionEngine;

namespace BackEnd.Tests.Engines
{
    /// <summary>
    /// The technical studies of the study provider's formula engine: how they read their arguments.
    /// </summary>
    public class TechnicalFunctionTests
    {
        static readonly Lazy<FormulaEngine> Engine = new Lazy<FormulaEngine>(() => new FormulaEngine());

        /// <summary>A column of daily bars, newest first, as the TS node hands it to the studies; the history
        /// extension starts with the oldest bar of the column and runs further back.</summary>
        static IParameter Column(double[] bars, double[] history)
        {
            var type = typeof(TimeSeriesRecord).Assembly.GetType("DORTANEX.FormulaValue.Parameters.TimeSeriesColumnParameter");
            var last = new DateTime(2024, 1, 31);
            var items = bars.Select((v, i) => new TimeSeriesRecord(last.AddDays(-i), v)).ToList();
            var ext = history.Select((v, i) => new TimeSeriesRecord(last.AddDays(-(bars.Length - 1 + i)), v)).ToList();
            return (IParameter)Activator.CreateInstance(type, new object[] { (IEnumerable<TimeSeriesRecord>)items, (IEnumerable<TimeSeriesRecord>)ext, history.Length });
        }

        /// <summary>Reads the study's column and releases its nodes, which the engine shares by creation string.</summary>
        static object[] Values(IValue value)
        {
            using (value) return ((IEnumerable<TimeSeriesRecord>)value.GetValue()).Select(r => r.Value?.Value).ToArray();
        }

        static IValue Call(string name, params IParameter[] arguments) =>
            Engine.Value.Get(Engine.Value.GetFunction(name), arguments.Select(it => (IValue)Constant.Invoke(it)).ToArray());

        [Fact]
        public void TriangularAverageTakesTheTypeBeforeThePeriod()
        {
            // Down halves period 4 to 2: averages 7, 5, 3, 1 of the bars, then 6, 4, 2 of those.
            var tma = Values(Call("TMA", Column(new double[] { 8, 6, 4 }, new double[] { 4, 2, 0, 0 }), new String("Down"), new Integer(4)));
            Assert.Equal(new object[] { 6.0, 4.0, 2.0 }, tma);
        }

        [Fact]
        public void UltimateOscillatorDefaultsToShortMediumAndLongPeriods()
        {
            using (var node = (INode)Call("ULTOSC", new String("SYM")))
                Assert.Equal(new object[] { 7L, 14L, 28L }, node.Children.Skip(node.Children.Count() - 3).Select(it => it.GetValue().Value).ToArray());
        }
    }
}
