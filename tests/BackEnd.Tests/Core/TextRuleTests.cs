using System;
using System.Collections.Generic;
using System.IO;
using CommonUtility;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Text forms the publisher reads: server session properties and escaped formula lists.</summary>
    public class TextRuleTests
    {
        [Fact]
        public void SessionPropertiesReadTheJavaFormatAndStoreBack()
        {
            // McSession and FSPKit load the server's session strings as Java properties.
            var p = new JavaProperties();
            p.Load("# comment\nhost=md.example\nuser : trader one\nlist=a,\\\n    b\nc\\:d=\\u0041\\tB\n! other comment\n".ToStream());
            Assert.Equal(4, p.Count);
            Assert.Equal("md.example", p["host"]);
            Assert.Equal("trader one", p["user"]);
            Assert.Equal("a,b", p["list"]);
            Assert.Equal("A\tB", p["c:d"]);

            var stored = new MemoryStream();
            p.Store(stored, "saved");
            stored.Position = 0;
            var back = new JavaProperties();
            back.Load(stored);
            Assert.Equal(p, back);
        }

        [Fact]
        public void SortedPropertiesKeepATrailingBackslashAndRejectAShortUnicodeEscape()
        {
            // FSPKit loads the ZE workspace in the tab-indented form, which has no line continuation.
            var p = new Dictionary<string, string>().Load("share=a\\\nuser=b\n".ToStream(), true);
            Assert.Equal("a\\", p["share"]);
            Assert.Equal("b", p["user"]);
            Assert.Throws<Exception>(() => new JavaProperties().LoadFromSorted("k=\\u41\n".ToStream()));
        }

        [Fact]
        public void EscapedFormulaComesBackAsWritten()
        {
            // Formulas travel inside ';'-separated lists with their own separators escaped.
            const string formula = "=ICEHistory(\"CL 1!;NG 1!\",\"Last,Bid\",\"D|W\")";
            var escaped = formula.EscapePunctuation();
            Assert.DoesNotContain(";", escaped);
            Assert.DoesNotContain(",", escaped);
            Assert.DoesNotContain("|", escaped);
            Assert.Equal(formula, EncryptionManager.DecodeSeparatorString(escaped));
        }

        [Fact]
        public void NamedParameterTextComesBackAsWritten()
        {
            // Text parameters are stored inside comma-separated name=value lists.
            foreach (var value in new[] { "a,b=c'd\"e\nf", "x\\y", ".", "" })
            {
                var encoded = DalleZo.Utility.NamedParameterUtility.EncodeStrValue(value);
                Assert.True(DalleZo.Utility.NamedParameterUtility.IsStrValueValid(encoded));
                Assert.Equal(value, DalleZo.Utility.NamedParameterUtility.DecodeStrValue(encoded));
            }
            Assert.Null(DalleZo.Utility.NamedParameterUtility.DecodeStrValue(DalleZo.Utility.NamedParameterUtility.EncodeStrValue(null)));
        }

        [Fact]
        public void RangeTakesIndexesFromEitherEnd()
        {
            Assert.Equal("BC", DalleZo.Utility.StringExtensions.Range("ABCDE", 1, 3));
            Assert.Equal("BCD", DalleZo.Utility.StringExtensions.Range("ABCDE", 1, -1));
            Assert.Equal("CDE", DalleZo.Utility.StringExtensions.Range("ABCDE", -3, -9));
        }
    }
}
