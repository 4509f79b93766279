using System.Globalization;
using System.Threading;
using System.Xml.Linq;
using CommonUtility;
using UI.Common.Data;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// 110's character set and the number parameter a study file describes.
    /// </summary>
    public class UICommonDataTests
    {
        [Fact]
        public void RemovingAnAbsentCharacterLeavesTheSetAsItWas()
        {
            var set = new CharacterSet("ab");
            set.Remove('A', true);
            set['c'] = false;
            set.Remove("bz");
            Assert.False(set['a']);
            Assert.False(set['b']);
            Assert.Equal(0, set.Count);
        }

        [Fact]
        public void StudyNumberParameterReadsPointDecimalsUnderACommaCulture()
        {
            var node = XElement.Parse("<Parameter name=\"Factor\"><Default>1.5</Default><Min>0.25</Min><Max>10</Max></Parameter>");
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var p = DoubleParameter.Deserialize(node);
                Assert.Equal(("Factor", 1.5, 0.25, 10.0), (p.Name, p.Default, p.Min, p.Max));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
