/*
 * Holds the fixed catalog of market-data fields as public static instances, built once by the
 * static initializer in declaration order, so their identity numbers rise in that order. Each
 * entry pairs a display Name and Caption with a value type and a WebICE name. Trailing constructor
 * arguments that are left out fall back to OnlyWebICE false and Presentable true. Equality rests
 * on instance identity, so code should reuse these shared instances; a new field built with the
 * same values would not compare equal to them.
 */
using System;

namespace DORLABEX.WELSALIO.Data
{
  public class WELSALIOFields
  {
    /// <summary>
    /// The class declares no instance members, so an instance carries nothing, and every field is
    /// reached through the class itself.
    /// </summary>
    public WELSALIOFields()
    {
    }

    /// <summary>
    /// Product, Hub and Strip use the same text for Name, Caption and WebICE name. Entries that
    /// pass only four arguments, like these, get OnlyWebICE false and Presentable true.
    /// </summary>
    public static WELSALIOField Product = new WELSALIOField("Product", "Product", typeof(string), "Product");
    public static WELSALIOField Hub = new WELSALIOField("Hub", "Hub", typeof(string), "Hub");
    public static WELSALIOField Strip = new WELSALIOField("Strip", "Strip", typeof(string), "Strip");
    /// <summary>
    /// The Name here is the display label "Bid Size", while the WebICE name is "BstHitQty". The two
    /// strings serve different roles and are not interchangeable.
    /// </summary>
    public static WELSALIOField BstHitQty = new WELSALIOField("Bid Size", "Bid Size", typeof(int), "BstHitQty");
    public static WELSALIOField BstHitPrc = new WELSALIOField("Bid", "Bid", typeof(double), "BstHitPrc");
    public static WELSALIOField BstLiftQty = new WELSALIOField("Ask Size", "Ask Size", typeof(int), "BstLiftQty");
    public static WELSALIOField BstLiftPrc = new WELSALIOField("Ask", "Ask", typeof(double), "BstLiftPrc");
    public static WELSALIOField LastPrc = new WELSALIOField("Last", "Last Done Deal Price", typeof(double), "LstPrc");
    /// <summary>
    /// The fifth argument, true, sets OnlyWebICE. Presentable stays true because the sixth argument
    /// is left out.
    /// </summary>
    public static WELSALIOField LastQty = new WELSALIOField("LstQty", "Last Done Deal Quantity", typeof(int), "LstQty", true);
    /// <summary>
    /// LastDate and LstBlkTime use non-nullable DateTime, while BeginDate, EndDate, IMLstDate and
    /// MktExpDate use DateTime?. Code that inspects Type therefore meets two different date types.
    /// </summary>
    public static WELSALIOField LastDate = new WELSALIOField("Last Trade Time", "Last Done Deal Time", typeof(DateTime), "LstDate");
    public static WELSALIOField LastType = new WELSALIOField("Last Type", "Last Done Deal Type", typeof(String), "LstType");
    /// <summary>
    /// Vol is displayed as "VolumeAccum" but keeps the WebICE name "Vol". The separate Volume entry
    /// further down maps to "Total Volume" instead.
    /// </summary>
    public static WELSALIOField Vol = new WELSALIOField("VolumeAccum", "Cumulative Volume", typeof(int), "Vol");
    public static WELSALIOField High = new WELSALIOField("High", "Daily High Price", typeof(double), "High");
    public static WELSALIOField Low = new WELSALIOField("Low", "Daily Low Price", typeof(double), "Low");
    public static WELSALIOField Avg = new WELSALIOField("Avg", "Avg", typeof(double), "Avg");
    /// <summary>
    /// Midpoint, PrevSettle, ChangeRecSet and ChangePercRecSet have WebICE names beginning with
    /// "Dummy ", which none of the other entries use.
    /// </summary>
    public static WELSALIOField Midpoint = new WELSALIOField("Midpoint", "Midpoint", typeof(double), "Dummy Midpoint");
    public static WELSALIOField PrevSettle = new WELSALIOField("OldSet", "Previous Day's Settlement Price", typeof(double), "Dummy OldSet");
    public static WELSALIOField RecSettle = new WELSALIOField("RecSet", "Recent Settlement", typeof(double), "Settle");
    public static WELSALIOField MktState = new WELSALIOField("MktState", "Market State", typeof(string), "MktState", true);
    public static WELSALIOField BeginDate = new WELSALIOField("Begin Date", "Begin Date", typeof(DateTime?), "BeginDate");
    public static WELSALIOField EndDate = new WELSALIOField("End Date", "End Date", typeof(DateTime?), "EndDate");
    /// <summary>
    /// These four My* entries are WebICE-only and use int for sizes and double for prices. MyBid,
    /// MyBidQty, MyOffer and MyOfferQty below reuse the same four WebICE names, but with different
    /// Names, OnlyWebICE false and double for every value.
    /// </summary>
    public static WELSALIOField MyBstBidQty = new WELSALIOField("MyBidSize", "My Bid Size", typeof(int), "MyBstBidQty", true);
    public static WELSALIOField MyBstBidPrc = new WELSALIOField("MyBid", "My Bid", typeof(double), "MyBstBidPrc", true);
    public static WELSALIOField MyBstOffQty = new WELSALIOField("MyOfferSize", "My Offer Size", typeof(int), "MyBstOffQty", true);
    public static WELSALIOField MyBstOffPrc = new WELSALIOField("MyOffer", "My Offer", typeof(double), "MyBstOffPrc", true);
    public static WELSALIOField WAP = new WELSALIOField("VWAP", "VWAP", typeof(double), "WAP");
    public static WELSALIOField IMBought = new WELSALIOField("IMBought", "ICEMaker Bought", typeof(int), "IMBought", true);
    public static WELSALIOField IMSold = new WELSALIOField("IMSold", "ICEMaker Sold", typeof(int), "IMSold", true);
    public static WELSALIOField IMCoBought = new WELSALIOField("IMCoBought", "ICEMaker Co Bought", typeof(int), "IMCoBought", true);
    public static WELSALIOField IMCoSold = new WELSALIOField("IMCoSold", "ICEMaker Co Sold", typeof(int), "IMCoSold", true);
    /// <summary>
    /// The position totals, net position and the two WAP entries are all typed double.
    /// </summary>
    public static WELSALIOField TotBought = new WELSALIOField("My Total Volume Bought", "My Total Volume Bought", typeof(double), "TotBought");
    public static WELSALIOField TotSold = new WELSALIOField("My Total Volume Sold", "My Total Volume Sold", typeof(double), "TotSold");
    public static WELSALIOField NetPos = new WELSALIOField("My Net Position", "My Net Position", typeof(double), "NetPos");
    public static WELSALIOField MyBWAP = new WELSALIOField("My Bought WAP", "My Bought WAP", typeof(double), "MyBWAP");
    public static WELSALIOField MySWAP = new WELSALIOField("My Sold WAP", "My Sold WAP", typeof(double), "MySWAP");
    public static WELSALIOField BlkVol = new WELSALIOField("Block Volume", "Block Volume", typeof(int), "BlkVol");
    public static WELSALIOField EfsVol = new WELSALIOField("EFSVol", "EFS Volume", typeof(int), "EfsVol", true);
    public static WELSALIOField EfpVol = new WELSALIOField("EFPVol", "EFP Volume", typeof(int), "EfpVol", true);
    public static WELSALIOField OptVol = new WELSALIOField("OptVol", "Option Volume", typeof(int), "OpVol", true);
    public static WELSALIOField OpBlkVol = new WELSALIOField("OpBlkVol", "Option Block Volume", typeof(int), "OpBlkVol", true);
    public static WELSALIOField TrdBidPrc = new WELSALIOField("TrdBidPrc", "Trade Bid", typeof(double), "TrdBidPrc", true);
    public static WELSALIOField TrdBidQty = new WELSALIOField("TrdBidQty", "Trade Bid Size", typeof(int), "TrdBidQty", true);
    public static WELSALIOField TrdOffPrc = new WELSALIOField("TrdOffPrc", "Trade Off", typeof(double), "TrdOffPrc", true);
    public static WELSALIOField TrdOffQty = new WELSALIOField("TrdOffQty", "Trade Off Size", typeof(int), "TrdOffQty", true);
    public static WELSALIOField IMLstPrc = new WELSALIOField("IMLstPrc", "ICEMaker Last Price", typeof(double), "IMLstPrc", true);
    public static WELSALIOField IMLstQty = new WELSALIOField("IMLstPrc", "ICEMaker Last Qty", typeof(double), "IMLstQty", true);
    public static WELSALIOField IMLstDate = new WELSALIOField("IMLstDate", "ICEMaker Last Date", typeof(DateTime?), "IMLstDate", true);
    /// <summary>
    /// Open Interest uses the short WebICE name "OI", so its Name and WebICE name differ.
    /// </summary>
    public static WELSALIOField OpenInt = new WELSALIOField("Open Interest", "Open Interest", typeof(int), "OI");
    public static WELSALIOField MyBidPosInStack = new WELSALIOField("MyBidPosInStack", "My Bid Position In Stack", typeof(int), "MyBidPosInStack", true);
    /// <summary>
    /// The member is MyAskPosInStack, but its Name is "MyOffPosInStack", and ToString returns that
    /// Name.
    /// </summary>
    public static WELSALIOField MyAskPosInStack = new WELSALIOField("MyOffPosInStack", "My Ask Position In Stack", typeof(int), "MyAskPosInStack", true);
    public static WELSALIOField LstBlkPrc = new WELSALIOField("Block Price", "Block Price", typeof(double), "LstBlkPrc");
    public static WELSALIOField LstBlkVol = new WELSALIOField("Block Size", "Block Size", typeof(double), "LstBlkVol");
    public static WELSALIOField LstBlkTime = new WELSALIOField("Block Price DT", "Block Price Time", typeof(DateTime), "LstBlkTime");
    public static WELSALIOField NGXVol = new WELSALIOField("NGXVol", "NGX Volume", typeof(int), "NGXVol", true);
    public static WELSALIOField LstEdxSt = new WELSALIOField("LstEdxSt", "Endex Market Status", typeof(string), "LstEdxSt", true);
    public static WELSALIOField PCC = new WELSALIOField("PCC", "Product Commodity Code", typeof(string), "PCC", true);
    public static WELSALIOField MIC = new WELSALIOField("PCC", "Market Identifier Code", typeof(string), "MIC", true);
    public static WELSALIOField Strike = new WELSALIOField("Strike", "Strike Price", typeof(double), "Strike");
    public static WELSALIOField ErisAccruedCoupons = new WELSALIOField("ErisAccruedCoupons", "ErisAccruedCoupons", typeof(double), "ErisAccruedCoupons",true);
    public static WELSALIOField ErisPAI = new WELSALIOField("ErisPAI", "Eris PAI", typeof(double), "ErisPAI",true);
    public static WELSALIOField MktExpDate = new WELSALIOField("LastTradingDay", "Last Trading Day", typeof(DateTime?), "MktExpDate");
    public static WELSALIOField CallVol = new WELSALIOField("CallVol", "Call Volume", typeof(double), "CallVol");
    public static WELSALIOField PutVol = new WELSALIOField("PutVol", "Put Volume", typeof(double), "PutVol");
    public static WELSALIOField CallOptBlk = new WELSALIOField("CallOptBlock", "Call Block Volume", typeof(double), "CallOptBlock");
    public static WELSALIOField PutOptBlk = new WELSALIOField("PutOptBlock", "Put Block Volume", typeof(double), "PutOptBlock");
    public static WELSALIOField CallSettle = new WELSALIOField("CallSettle", "CallSettle", typeof(double), "CallSettle", true);
    public static WELSALIOField PutSettle = new WELSALIOField("PutSettle", "PutSettle", typeof(double), "PutSettle", true);
    public static WELSALIOField Strategy = new WELSALIOField("Strategy", "Strategy", typeof(string), "Strategy");
    /// <summary>
    /// These are presentable counterparts of the My* entries above and share their WebICE names. As
    /// separate instances, they are never equal to those entries.
    /// </summary>
    public static WELSALIOField MyBid = new WELSALIOField("My Bid", "My Bid", typeof(double), "MyBstBidPrc");
    public static WELSALIOField MyBidQty = new WELSALIOField("My Bid Qty", "My Bid Qty", typeof(double), "MyBstBidQty");
    public static WELSALIOField MyOffer = new WELSALIOField("My Offer", "My Offer", typeof(double), "MyBstOffPrc");
    public static WELSALIOField MyOfferQty = new WELSALIOField("My Offer Qty", "My Offer Qty", typeof(double), "MyBstOffQty");
    public static WELSALIOField Change = new WELSALIOField("Change", "Change", typeof(double), "Change");
    public static WELSALIOField ChangePerc = new WELSALIOField("%Change", "%Change", typeof(double), "%Change");
    public static WELSALIOField ChangeRecSet = new WELSALIOField("Change (RecSettle)", "Change (RecSettle)", typeof(double), "Dummy Change RecSet");
    public static WELSALIOField ChangePercRecSet = new WELSALIOField("Change % (RecSettle)", "Change % (RecSettle)", typeof(double), "Dummy %Change RecSet");
    /// <summary>
    /// Volume maps to the WebICE name "Total Volume". Apart from the "Dummy " entries, it is the
    /// only WebICE name containing a space.
    /// </summary>
    public static WELSALIOField Volume = new WELSALIOField("Volume", "Volume", typeof(int), "Total Volume");
    /// <summary>
    /// From here to the end, every entry passes false as the sixth argument, so Presentable is
    /// false. Every one of these except MarketID also passes false for OnlyWebICE.
    /// </summary>
    public static WELSALIOField ProductId = new WELSALIOField("ProductId", "ProductId", typeof(int), "ProductId", false,false);
    public static WELSALIOField HubId = new WELSALIOField("HubId", "HubId", typeof(int), "HubId", false, false);
    public static WELSALIOField StripId = new WELSALIOField("StripId", "StripId", typeof(int), "StripId", false, false);
    public static WELSALIOField UnderlyingId = new WELSALIOField("UnderlyingId", "UnderlyingId", typeof(int), "UnderlyingId", false, false);
    public static WELSALIOField ProductHubGroupId = new WELSALIOField("ProductHubGroupId", "ProductHubGroupId", typeof(int), "ProductHubGroupId", false, false);
    /// <summary>
    /// IsCallOption is the only entry typed as Boolean.
    /// </summary>
    public static WELSALIOField IsCallOption = new WELSALIOField("IsCallOption", "IsCallOption", typeof(Boolean), "IsCallOption", false, false);
    /// <summary>
    /// MarketID is the only entry that is both WebICE-only and not presentable.
    /// </summary>
    public static WELSALIOField MarketID = new WELSALIOField("MarketID", "MarketID", typeof(int), "MarketID", true, false);
    /// <summary>
    /// ContractType closes the group of non-presentable entries and is the only string-typed one
    /// among them.
    /// </summary>
    public static WELSALIOField ContractType = new WELSALIOField("ContractType", "ContractType", typeof(string), "ContractType", false, false);
  }
}
