using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CU;
using CommonUtility;
using UI.Common.Data;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// UI.Common's character set, the number parameter a study file describes, the field folder tree text (FieldsTreeNode)
    /// and the unit tree (UnitOfMeasureItem) as they are read back.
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

        [Fact]
        public void AFieldTreeKeepsOneLetterLeavesAndLeavesAfterAFolderAndRejectsAStrayBrace()
        {
            var single = new FieldsTreeNode("D");
            Assert.True(single.Deserialize("x"));
            Assert.Equal(new[] { "x" }, single.Leaves);

            var mixed = new FieldsTreeNode("D");
            Assert.True(mixed.Deserialize("A{x,y}z,w"));
            Assert.Equal("A", Assert.Single(mixed.Folders).Caption);
            Assert.Equal(new[] { "x", "y" }, mixed.Folders[0].Leaves);
            Assert.Equal(new[] { "z", "w" }, mixed.Leaves);

            var stray = Task.Run(() => new FieldsTreeNode("D").Deserialize("ab}"));
            Assert.True(stray.Wait(5000), "Deserialize did not return");
            Assert.False(stray.Result);
        }

        [Fact]
        public void AUnitTreeLoadsBackWithItsChildren()
        {
            var mass = new UnitOfMeasureItem
            {
                Code = "Mass", Description = "",
                Children = new List<UnitOfMeasureItem>
                {
                    new UnitOfMeasureItem { Code = "KG", Description = "Kilogram", Children = new List<UnitOfMeasureItem>() },
                    new UnitOfMeasureItem { Code = "LB", Description = "Pound", Children = new List<UnitOfMeasureItem>() },
                },
            };
            var wr = new StrWriter();
            mass.Save(wr);

            var loaded = new UnitOfMeasureItem();
            Assert.True(loaded.Load(new StrReader(wr.ToString())));
            Assert.Equal("Mass", loaded.Code);
            Assert.Equal(new[] { "KG", "LB" }, loaded.Children.Select(c => c.Code));
            Assert.Equal("Pound", loaded.Children[1].Description);
        }
    }
}
