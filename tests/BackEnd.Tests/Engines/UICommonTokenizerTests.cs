using UI.Common.Data;
using Xunit;

namespace BackEnd.Tests.Engines
{
    /// <summary>
    /// UI.Common's tokenizer (UI.Common.Data), as FormulasAndCurves' study data-source control decides whether a symbol picked in the
    /// symbol search is written into the formula as typed (one token) or in single quotes.
    /// </summary>
    public class UICommonTokenizerTests
    {
        [Fact]
        public void PickedSymbolNamesAreOneTokenAndListsAreNot()
        {
            int Count(string name) => new Tokenizer(name, true).Tokenize().Count;

            Assert.Equal(1, Count("IBM"));
            Assert.Equal(1, Count("CL H24-NYM"));
            Assert.Equal(1, Count("BRN 24H-ICE"));
            Assert.IsType<ExpTokenLiteral>(Assert.Single(new Tokenizer("'CL H24-NYM'", true).Tokenize()));
            Assert.Equal(3, Count("IBM, MSFT"));
        }
    }
}
