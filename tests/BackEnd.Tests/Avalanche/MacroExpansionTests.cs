using DalleZo.Avalanche.Expressions;
using DalleZo.Utility;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Avalanche.Expressions' expression shortcuts (macros), as the symbol input validator (InputValidator) expands them before
    /// an expression is charted or put in a cell.
    /// </summary>
    public class MacroExpansionTests
    {
        [Fact]
        public void MacrosExpandRecursivelyInParenthesesAndCyclesLeaveTheInput()
        {
            var macros = new MacroManager();
            try
            {
                macros.Add(new MacroRecord("tava_sum", "=2+3", "", ""));
                macros.Add(new MacroRecord("TAVA_TWICE", "=TAVA_SUM*2", "", ""));
                macros.Add(new MacroRecord("TAVA_TWO", "=2", "", ""));
                var checker = new SymbolValidityChecker_Generic();

                // A multi-token body keeps its own precedence.
                Assert.Equal("=((2+3)*2)-TAVA_NONE", ExpressionPreprocessor.Process("=TAVA_TWICE-TAVA_NONE", macros, checker));
                // A single-token body goes in bare.
                Assert.Equal("=1+2", ExpressionPreprocessor.Process("=1+TAVA_TWO", macros, checker));

                macros.Add(new MacroRecord("TAVA_X", "=TAVA_Y+1", "", ""));
                macros.Add(new MacroRecord("TAVA_Y", "=TAVA_X+1", "", ""));
                Assert.Equal("=TAVA_X*3", ExpressionPreprocessor.Process("=TAVA_X*3", macros, checker));
            }
            finally
            {
                macros.Dispose();
            }
        }

        [Fact]
        public void MacroSetsRoundTripThroughTheirXml()
        {
            // The user shortcuts file and the system download are this XML.
            var set = new MacroRecordSet(new[]
            {
                new MacroRecord("spread", "=cl1-cl2", "Energy", "Front spread"),
                new MacroRecord("Two", "=2", null, null),
            });
            var back = new MacroRecordSet(set.Xml);

            Assert.Equal(new[] { "SPREAD", "TWO" }, back.SortedNames);
            Assert.Equal("=CL1-CL2", back["SPREAD"].Expression);
            Assert.Equal("Energy", back["SPREAD"].Category);
            Assert.Equal("Front spread", back["SPREAD"].Description);
            Assert.Equal("", back["TWO"].Category);
            Assert.True(back["SPREAD"].IsIdenticalTo(set["SPREAD"]));
        }
    }
}
