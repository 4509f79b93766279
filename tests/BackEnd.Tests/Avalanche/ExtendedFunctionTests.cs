using DalleZo.Avalanche;
using DalleZo.Avalanche.ExtendedFunctionsCommon;
using DalleZo.Avalanche.RecordSuite;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Avalanche's extended functions (SPREAD, SOYCRUSH, ...), which a chart or a cell expands into a
    /// plain expression over their symbols.
    /// </summary>
    public class ExtendedFunctionTests
    {
        [Fact]
        public void SoyCrushIsMealAndOilLessBeans()
        {
            var generator = new ExtendedExpressionGenerator("SOYCRUSH", new[] { "ZS H5", "ZL H5", "ZM H5" }, false);

            // Parameters come in as beans, oil, meal: meal * 2.2 + oil * 11 - beans.
            string beans = new SymbolName("ZS H5").Encoded;
            string oil = new SymbolName("ZL H5").Encoded;
            string meal = new SymbolName("ZM H5").Encoded;
            Assert.Equal(meal + " * 2.2 + " + oil + " * 11 - " + beans, generator.Expression);
        }

        [Fact]
        public void TurningOnTreasuryNoteFormattingChangesHowPricesAreShown()
        {
            // 108 and 16.5/32: treasury-note style shows the half 32nd as '+'.
            FormatDefinition format = FormatDefinition.Create(0, 32, 2);
            format.UseTreasuryNoteFormatting = true;

            Assert.Equal("108 16+", format.Format(108.515625, ValueDisplayFormat.Pretty));
        }

        [Fact]
        public void MidpointCalculatorWritesTheMidpointFieldNotTheRange()
        {
            Assert.Same(StandardRecordFields.MIDPOINT, new CalcMidpoint().CalculatedField);
            Assert.NotSame(new CalcRange().CalculatedField, new CalcMidpoint().CalculatedField);
        }
    }
}
