using System;
using RENNEZA;
using Xunit;

namespace BackEnd.Tests.XLRtd
{
    /// <summary>Worksheet functions that need no Excel C API, called as Excel calls them.</summary>
    public class ExcelFunctionsTests
    {
        [Fact]
        public void EncodeStringStoresLongTextOnceAndDecodesIt()
        {
            // Texts of 250 characters or more go into the shared string store under a short handle.
            var longText = Guid.NewGuid() + new string('x', 300);
            int before = ExcelFunctions.XllEncodedStringCount();
            var encoded = ExcelFunctions.XllEncodeString(longText);
            Assert.True(encoded.Length < 250);
            Assert.Equal(encoded, ExcelFunctions.XllEncodeString(longText));
            Assert.Equal(before + 1, ExcelFunctions.XllEncodedStringCount());
            Assert.Equal(longText, ExcelFunctions.XllEncodedStringAt(before));
            Assert.Equal(longText, ExcelFunctions.XllDecodeString(encoded));
            // Short texts pass through both ways unchanged.
            Assert.Equal("IBM", ExcelFunctions.XllEncodeString("IBM"));
            Assert.Equal("IBM", ExcelFunctions.XllDecodeString("IBM"));
        }
    }
}
