/*
 * Declares the option-board enums for option type, link type, strike range and filter type. Only
 * EOBLinkType is public; the others are internal.
 */
namespace DORLABEX.Clients.Kit.Responses
{
    enum EOBOptionType
    {
        EOBOTCall,
        EOBOTPut
    }

    public enum EOBLinkType
    {
        EOBLTUnderlierSymbol, EOBLTStrike, EOBLTEquityStrike, EOBLTSymbol, EOBLTDummyUnderlierSymbol, EOBLTEquitySymbol, EOBLTChain
    }

    enum EOBStrikeRange
    {
        EOBSRIn, EOBSROut
    }

    enum EOBFilterType
    {
        EOBFTAll,
        EOBFTStrikeRange,
        EOBFTPercentRangeLast,
        EOBFTStrikeRangeLast,
        EOBFTStrikes,
        EOBFTNone
    }
}
