using com.dallezo.jmaf.tuple;
using CommonUtility;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// FieldOverrideMapper, the field-override map, which the market-center session loads from its properties and its live
    /// records (the quote cells' fields) ask for the field to read in place of the one requested.
    /// </summary>
    public class FieldOverrideTests
    {
        [Fact]
        public void OverridesApplyPerExchangeAndInstrumentType()
        {
            var props = new JavaProperties();
            props.SetProperty("fieldoverride.count", "1");
            props.SetProperty("fieldoverride.item0.fieldmap", "Settlement,Last;Nonsense,Bid");
            props.SetProperty("fieldoverride.item0.exchanges", "NYM,CME");
            props.SetProperty("fieldoverride.item0.symboltypes", "2");
            try
            {
                FieldOverrideMapper.InitInstance(props);
                var mapper = FieldOverrideMapper.Instance;

                Assert.Same(StandardActiveFields.SETTLEMENT, mapper.GetSubstituteFieldFor(StandardActiveFields.LAST, 2, "NYM"));
                // A mapped field outside the rule's exchanges or types has no value to show.
                Assert.Null(mapper.GetSubstituteFieldFor(StandardActiveFields.LAST, 2, "ICE"));
                Assert.Null(mapper.GetSubstituteFieldFor(StandardActiveFields.LAST, 1, "NYM"));
                // Fields no rule maps (the pair with an unknown name is dropped) stay themselves.
                Assert.Same(StandardActiveFields.BID, mapper.GetSubstituteFieldFor(StandardActiveFields.BID, 2, "NYM"));
            }
            finally
            {
                FieldOverrideMapper.InitInstance(new JavaProperties());
            }
        }
    }
}
