#pragma warning disable 1591, 0612, 3021, 8981
using pbr = global::Google.Protobuf.Reflection;

namespace EvdaTia {

#region Enums

/// <summary>
/// The members keep the IbStructure prefix, while enums such as MarketCategory drop their prefix,
/// so callers must spell the full name. Renaming a C# member leaves its JSON text unchanged;
/// changing the OriginalName string changes that text.
/// </summary>
public enum IceBlockStructureField {
  /// <summary>
  /// Zero is the default, so an unset structure field reads as IbStructureNone rather than raising
  /// an error.
  /// </summary>
  [pbr::OriginalName("IB_STRUCTURE_NONE")] IbStructureNone = 0,
  [pbr::OriginalName("IB_STRUCTURE_PRODUCT")] IbStructureProduct = 1,
  [pbr::OriginalName("IB_STRUCTURE_STRATEGY")] IbStructureStrategy = 2,
  [pbr::OriginalName("IB_STRUCTURE_PRICE")] IbStructurePrice = 3,
  [pbr::OriginalName("IB_STRUCTURE_QUANTITY")] IbStructureQuantity = 4,
}

/// <summary>
/// Only the numbers travel in binary messages, so renumbering any member here breaks agreement with
/// peers that still use the old numbers.
/// </summary>
public enum IceBlockTicketConfirmationType {
  [pbr::OriginalName("IB_TKT_CONFIRM_NONE")] IbTktConfirmNone = 0,
  [pbr::OriginalName("IB_TKT_CONFIRM_TRADE")] IbTktConfirmTrade = 1,
  [pbr::OriginalName("IB_TKT_CONFIRM_BUST")] IbTktConfirmBust = 2,
  [pbr::OriginalName("IB_TKT_CONFIRM_REVERSE")] IbTktConfirmReverse = 3,
  [pbr::OriginalName("IB_TKT_CONFIRM_ORIGINAL")] IbTktConfirmOriginal = 4,
}

public enum IceBlockTicketField {
  [pbr::OriginalName("IB_TKT_NONE")] IbTktNone = 0,
  [pbr::OriginalName("IB_TKT_EXECUTION_TIME")] IbTktExecutionTime = 1,
  [pbr::OriginalName("IB_TKT_TRANSACTION_DETAILS")] IbTktTransactionDetails = 2,
  [pbr::OriginalName("IB_TKT_COMMENT")] IbTktComment = 3,
  [pbr::OriginalName("IB_TKT_REASON")] IbTktReason = 4,
}

/// <summary>
/// The numbers match SecurityType (Future 1, Option 2), so a cast between the two types maps Future
/// to Future and Option to Option. The compiler does not check this, so it only holds while both
/// enums keep the same numbers.
/// </summary>
public enum MarketCategory {
  [pbr::OriginalName("MARKET_CATEGORY_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("MARKET_CATEGORY_FUTURE")] Future = 1,
  [pbr::OriginalName("MARKET_CATEGORY_OPTION")] Option = 2,
}

/// <summary>
/// The numbers run from 0 to 11 and then jump to Suspended at 99. A range check such as state &lt;=
/// Kerb leaves Suspended out, and Enum.IsDefined returns false for a value such as 50.
/// </summary>
public enum MarketState {
  [pbr::OriginalName("MARKET_STATE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("MARKET_STATE_OPEN")] Open = 1,
  [pbr::OriginalName("MARKET_STATE_CLOSED")] Closed = 2,
  [pbr::OriginalName("MARKET_STATE_LOCKDOWN")] Lockdown = 3,
  [pbr::OriginalName("MARKET_STATE_PRE_OPEN")] PreOpen = 4,
  [pbr::OriginalName("MARKET_STATE_PRE_CLOSE")] PreClose = 5,
  [pbr::OriginalName("MARKET_STATE_EXPIRED")] Expired = 6,
  [pbr::OriginalName("MARKET_STATE_PRICING")] Pricing = 7,
  [pbr::OriginalName("MARKET_STATE_FINAL")] Final = 8,
  [pbr::OriginalName("MARKET_STATE_EXTENSION")] Extension = 9,
  [pbr::OriginalName("MARKET_STATE_OPEN_IN_WINDOWS")] OpenInWindows = 10,
  [pbr::OriginalName("MARKET_STATE_KERB")] Kerb = 11,
  /// <summary>
  /// Because it is 99, Suspended sorts after every other state in any ordering by number.
  /// </summary>
  [pbr::OriginalName("MARKET_STATE_SUSPENDED")] Suspended = 99,
}

public enum MarketSymbolType {
  [pbr::OriginalName("SYMBOL_UNKNOWN")] SymbolUnknown = 0,
  [pbr::OriginalName("SYMBOL_CONTRACT")] SymbolContract = 1,
  [pbr::OriginalName("SYMBOL_ABSTRACT")] SymbolAbstract = 2,
}

/// <summary>
/// Te is the only named engine besides Unknown. A C# enum variable can still hold any int, so a
/// received 2 is held as (MatchingEngine)2 with no name. A switch needs a default branch for such
/// values.
/// </summary>
public enum MatchingEngine {
  [pbr::OriginalName("MATCHING_ENGINE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("MATCHING_ENGINE_TE")] Te = 1,
}

public enum MifidWaiverIndicator {
  [pbr::OriginalName("MIFID_WAIVER_INDICATOR_NONE")] None = 0,
  [pbr::OriginalName("MIFID_WAIVER_INDICATOR_LRGS")] Lrgs = 1,
  [pbr::OriginalName("MIFID_WAIVER_INDICATOR_SIZE")] Size = 2,
  [pbr::OriginalName("MIFID_WAIVER_INDICATOR_ILQD")] Ilqd = 3,
}

/// <summary>
/// There is no "none" member: 0 is Ice, so an unset field cannot be told apart from an explicit
/// Ice.
/// </summary>
public enum Notify {
  [pbr::OriginalName("NOTIFY_ICE")] Ice = 0,
  [pbr::OriginalName("NOTIFY_PNC")] Pnc = 1,
  [pbr::OriginalName("NOTIFY_DELAYED")] Delayed = 2,
}

/// <summary>
/// The values are exact choices, not bit flags. NoKillOnPartialOrWithdraw is 4, not NoKillOnPartial
/// | NoKillOnWithdraw, which would be 3. Compare them with ==.
/// </summary>
public enum OCOOrderAction {
  [pbr::OriginalName("OCO_ORDER_ACTION_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("OCO_ORDER_ACTION_KILL")] Kill = 1,
  [pbr::OriginalName("OCO_ORDER_ACTION_NO_KILL_ON_PARTIAL")] NoKillOnPartial = 2,
  [pbr::OriginalName("OCO_ORDER_ACTION_NO_KILL_ON_WITHDRAW")] NoKillOnWithdraw = 3,
  [pbr::OriginalName("OCO_ORDER_ACTION_NO_KILL_ON_PARTIAL_OR_WITHDRAW")] NoKillOnPartialOrWithdraw = 4,
}

public enum OptionStyle {
  [pbr::OriginalName("OPTION_STYLE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("OPTION_STYLE_ONE_TIME")] OneTime = 1,
  [pbr::OriginalName("OPTION_STYLE_AMERICAN")] American = 2,
  [pbr::OriginalName("OPTION_STYLE_EUROPEAN")] European = 3,
  [pbr::OriginalName("OPTION_STYLE_ASIAN")] Asian = 4,
}

/// <summary>
/// The eight members run from 0 to 7 with no gaps. Unknown at 0 is what an unset application type
/// reads as.
/// </summary>
public enum OrderAppType {
  [pbr::OriginalName("ORDER_APP_TYPE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("ORDER_APP_TYPE_WEBICE")] Webice = 1,
  [pbr::OriginalName("ORDER_APP_TYPE_MOBILE")] Mobile = 2,
  [pbr::OriginalName("ORDER_APP_TYPE_ICEBLOCK")] Iceblock = 3,
  [pbr::OriginalName("ORDER_APP_TYPE_FIX")] Fix = 4,
  [pbr::OriginalName("ORDER_APP_TYPE_IOA")] Ioa = 5,
  [pbr::OriginalName("ORDER_APP_TYPE_ICEXL")] Icexl = 6,
  [pbr::OriginalName("ORDER_APP_TYPE_CONNECT")] Connect = 7,
}

/// <summary>
/// OeClearingBoth is 3, which equals Cleared | Bilateral in number. The type has no [Flags],
/// though, so ToString and JSON give the single name for 3. Treat it as its own value.
/// </summary>
public enum OrderEntryClearingMode {
  [pbr::OriginalName("OE_CLEARING_UNKNOWN")] OeClearingUnknown = 0,
  [pbr::OriginalName("OE_CLEARING_CLEARED")] OeClearingCleared = 1,
  [pbr::OriginalName("OE_CLEARING_BILATERAL")] OeClearingBilateral = 2,
  [pbr::OriginalName("OE_CLEARING_BOTH")] OeClearingBoth = 3,
}

/// <summary>
/// Numbers follow declaration order, not the order an order moves through its life. For example,
/// Cancelled is 4 and Pending is 5, so a test like status &gt; Filled also matches Pending and
/// Scheduled.
/// </summary>
public enum OrderStatus {
  [pbr::OriginalName("ORDER_STATUS_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("ORDER_STATUS_OPEN")] Open = 1,
  [pbr::OriginalName("ORDER_STATUS_PARTIALLY_FILLED")] PartiallyFilled = 2,
  [pbr::OriginalName("ORDER_STATUS_FILLED")] Filled = 3,
  [pbr::OriginalName("ORDER_STATUS_CANCELLED")] Cancelled = 4,
  [pbr::OriginalName("ORDER_STATUS_PENDING")] Pending = 5,
  [pbr::OriginalName("ORDER_STATUS_INACTIVE")] Inactive = 6,
  [pbr::OriginalName("ORDER_STATUS_PREOPEN")] Preopen = 7,
  [pbr::OriginalName("ORDER_STATUS_SCHEDULED")] Scheduled = 8,
}

/// <summary>
/// Members 0 through 13 are contiguous. Busted sits among the order kinds at 5, so code that lists
/// the placeable types must pick them out by name.
/// </summary>
public enum OrderType {
  [pbr::OriginalName("ORDER_TYPE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("ORDER_TYPE_MARKET")] Market = 1,
  [pbr::OriginalName("ORDER_TYPE_LIMIT")] Limit = 2,
  [pbr::OriginalName("ORDER_TYPE_STOP")] Stop = 3,
  [pbr::OriginalName("ORDER_TYPE_STOP_LIMIT")] StopLimit = 4,
  [pbr::OriginalName("ORDER_TYPE_BUSTED")] Busted = 5,
  [pbr::OriginalName("ORDER_TYPE_BLOCKING")] Blocking = 6,
  [pbr::OriginalName("ORDER_TYPE_CABINET")] Cabinet = 7,
  [pbr::OriginalName("ORDER_TYPE_TRAILING_STOP")] TrailingStop = 8,
  [pbr::OriginalName("ORDER_TYPE_TRAILING_STOP_LIMIT")] TrailingStopLimit = 9,
  [pbr::OriginalName("ORDER_TYPE_CONTINGENCY")] Contingency = 10,
  [pbr::OriginalName("ORDER_TYPE_SCALED")] Scaled = 11,
  [pbr::OriginalName("ORDER_TYPE_BRACKET")] Bracket = 12,
  [pbr::OriginalName("ORDER_TYPE_OCO")] Oco = 13,
}

/// <summary>
/// Unknown at 0 is the unset value. A caller that needs a real increment kind must check for it
/// before use.
/// </summary>
public enum PnlFutureIncrementType {
  [pbr::OriginalName("PNL_FUT_INC_UNKNOWN")] PnlFutIncUnknown = 0,
  [pbr::OriginalName("PNL_FUT_INC_ABSOLUTE")] PnlFutIncAbsolute = 1,
  [pbr::OriginalName("PNL_FUT_INC_TICKS")] PnlFutIncTicks = 2,
  [pbr::OriginalName("PNL_FUT_INC_PERCENT")] PnlFutIncPercent = 3,
}

/// <summary>
/// Only Absolute is named besides Unknown, so any other received number stays an unnamed int value.
/// </summary>
public enum PnlVolatilityIncrementType {
  [pbr::OriginalName("PNL_VOL_INC_UNKNOWN")] PnlVolIncUnknown = 0,
  [pbr::OriginalName("PNL_VOL_INC_ABSOLUTE")] PnlVolIncAbsolute = 1,
}

/// <summary>
/// Values 0 to 6 are contiguous, and None at 0 marks a field with no portfolio type set.
/// </summary>
public enum PortfolioType {
  [pbr::OriginalName("PORTFOLIO_TYPE_NONE")] None = 0,
  [pbr::OriginalName("PORTFOLIO_TYPE_STANDARD")] Standard = 1,
  [pbr::OriginalName("PORTFOLIO_TYPE_PLATTS_STANDARD")] PlattsStandard = 2,
  [pbr::OriginalName("PORTFOLIO_TYPE_PLATTS_PVO")] PlattsPvo = 3,
  [pbr::OriginalName("PORTFOLIO_TYPE_ARB_GRID")] ArbGrid = 4,
  [pbr::OriginalName("PORTFOLIO_TYPE_SPREAD_MATRIX")] SpreadMatrix = 5,
  [pbr::OriginalName("PORTFOLIO_TYPE_CALROCK")] Calrock = 6,
}

/// <summary>
/// PositionNone is 0, so a message without a position indicator reads as none instead of open or
/// close.
/// </summary>
public enum PositionIndicator {
  [pbr::OriginalName("POSITION_NONE")] PositionNone = 0,
  [pbr::OriginalName("POSITION_OPEN")] PositionOpen = 1,
  [pbr::OriginalName("POSITION_CLOSE")] PositionClose = 2,
}

/// <summary>
/// Received is 1, and every value from 2 to 5 is a non-received outcome. Unknown at 0 means no
/// status was set.
/// </summary>
public enum PricingStatus {
  [pbr::OriginalName("PRICING_STATUS_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("PRICING_STATUS_RECEIVED")] Received = 1,
  [pbr::OriginalName("PRICING_STATUS_FAILED")] Failed = 2,
  [pbr::OriginalName("PRICING_STATUS_NOT_AVAILABLE")] NotAvailable = 3,
  [pbr::OriginalName("PRICING_STATUS_NOT_SUPPORTED")] NotSupported = 4,
  [pbr::OriginalName("PRICING_STATUS_NOT_PERMISSIONED")] NotPermissioned = 5,
}

public enum RFQSide {
  [pbr::OriginalName("RFQ_SIDE_NONE")] None = 0,
  [pbr::OriginalName("RFQ_SIDE_BUY")] Buy = 1,
  [pbr::OriginalName("RFQ_SIDE_SELL")] Sell = 2,
}

/// <summary>
/// SnapshotAndSubscription is 3, which equals SnapshotOnly | SubscriptionOnly in number. There is
/// no [Flags], so code should compare the three values for equality rather than test bits.
/// </summary>
public enum RequestMode {
  [pbr::OriginalName("REQUEST_MODE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("REQUEST_MODE_SNAPSHOT_ONLY")] SnapshotOnly = 1,
  [pbr::OriginalName("REQUEST_MODE_SUBSCRIPTION_ONLY")] SubscriptionOnly = 2,
  [pbr::OriginalName("REQUEST_MODE_SNAPSHOT_AND_SUBSCRIPTION")] SnapshotAndSubscription = 3,
}

/// <summary>
/// Error (1) is numbered below Queued (2) and Processed (3), so a comparison such as state &gt;=
/// Queued leaves Error out and state &gt; Unknown lets it in.
/// </summary>
public enum RequestState {
  [pbr::OriginalName("REQUEST_STATE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("REQUEST_STATE_ERROR")] Error = 1,
  [pbr::OriginalName("REQUEST_STATE_QUEUED")] Queued = 2,
  [pbr::OriginalName("REQUEST_STATE_PROCESSED")] Processed = 3,
}

public enum SecurityType {
  [pbr::OriginalName("SECURITY_TYPE_UNKNOWN")] Unknown = 0,
  [pbr::OriginalName("SECURITY_TYPE_FUTURE")] Future = 1,
  [pbr::OriginalName("SECURITY_TYPE_OPTION")] Option = 2,
}

public enum SettlementType {
  [pbr::OriginalName("SETTLEMENT_UNKNOWN")] SettlementUnknown = 0,
  [pbr::OriginalName("SETTLEMENT_FINANCIAL")] SettlementFinancial = 1,
  [pbr::OriginalName("SETTLEMENT_PHYSICAL")] SettlementPhysical = 2,
}

/// <summary>
/// RejectBothOrders is 3, the same number as RejectTakingOrder | RejectRestingOrder. JSON still
/// writes it as one name, and None at 0 is the unset value.
/// </summary>
public enum StpfInstruction {
  [pbr::OriginalName("STPF_INSTRUCTION_NONE")] None = 0,
  [pbr::OriginalName("STPF_INSTRUCTION_REJECT_TAKING_ORDER")] RejectTakingOrder = 1,
  [pbr::OriginalName("STPF_INSTRUCTION_REJECT_RESTING_ORDER")] RejectRestingOrder = 2,
  [pbr::OriginalName("STPF_INSTRUCTION_REJECT_BOTH_ORDERS")] RejectBothOrders = 3,
}

/// <summary>
/// StripUnknown (0) and StripAny (1) differ: an unset field reads as Unknown, so Any must be set
/// explicitly.
/// </summary>
public enum StripType {
  [pbr::OriginalName("STRIP_UNKNOWN")] StripUnknown = 0,
  [pbr::OriginalName("STRIP_ANY")] StripAny = 1,
  [pbr::OriginalName("STRIP_HOUR")] StripHour = 2,
  [pbr::OriginalName("STRIP_DAY")] StripDay = 3,
  [pbr::OriginalName("STRIP_WEEK")] StripWeek = 4,
  [pbr::OriginalName("STRIP_MONTH")] StripMonth = 5,
  [pbr::OriginalName("STRIP_QUARTER")] StripQuarter = 6,
  [pbr::OriginalName("STRIP_YEAR")] StripYear = 7,
  [pbr::OriginalName("STRIP_PERIOD")] StripPeriod = 8,
  [pbr::OriginalName("STRIP_CUSTOM")] StripCustom = 9,
  [pbr::OriginalName("STRIP_ROLLING")] StripRolling = 10,
  [pbr::OriginalName("STRIP_BAL_WEEK")] StripBalWeek = 11,
  [pbr::OriginalName("STRIP_BAL_MONTH")] StripBalMonth = 12,
  [pbr::OriginalName("STRIP_SPOT")] StripSpot = 13,
  [pbr::OriginalName("STRIP_OTHER")] StripOther = 14,
}

/// <summary>
/// None at 0 is the unset case. The other six members are separate values with no bit meaning.
/// </summary>
public enum SystemPricedType {
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_NONE")] None = 0,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_STRATEGY")] Strategy = 1,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_STRATEGY_CRACK")] StrategyCrack = 2,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_STRATEGY_HEDGE")] StrategyHedge = 3,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_STRATEGY_AT_OPEN")] StrategyAtOpen = 4,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_NON_AGGRESSOR_IPL")] NonAggressorIpl = 5,
  [pbr::OriginalName("SYSTEM_PRICED_TYPE_VERTICAL")] Vertical = 6,
}

/// <summary>
/// None is 0, so an unset indicator reads as neither ToOpen nor ToClose.
/// </summary>
public enum ToOpenToCloseIndicator {
  [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_NONE")] None = 0,
  [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_TO_OPEN")] ToOpen = 1,
  [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_TO_CLOSE")] ToClose = 2,
}

/// <summary>
/// Here the 0 member is TradeConfigLevelAny, so an unset level reads as Any rather than as an
/// unknown.
/// </summary>
public enum TradeConfigurationLevel {
  [pbr::OriginalName("TRADE_CONFIG_LEVEL_ANY")] TradeConfigLevelAny = 0,
  [pbr::OriginalName("TRADE_CONFIG_LEVEL_CONFIGURATION")] TradeConfigLevelConfiguration = 1,
  [pbr::OriginalName("TRADE_CONFIG_LEVEL_PERMISSIONS")] TradeConfigLevelPermissions = 2,
}
#endregion

}
