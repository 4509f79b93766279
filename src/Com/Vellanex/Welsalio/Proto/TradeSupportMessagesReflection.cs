using pbr = global::Google.Protobuf.Reflection;
using sys = global::System;
using scg = global::System.Collections.Generic;
using st = global::System.Threading;
namespace Com.Vellanex.Welsalio.Proto {

  #region Designer generated code

  #region Enums
  /// <summary>
  /// These numbers are wire values and must not be renumbered. Unknown (0) is what an absent field
  /// decodes to, and an unrecognized number arrives as a bare integer of this type.
  /// </summary>
  public enum DealStatus {
    /// <summary>
    /// status unknown
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_UNKNOWN")] Unknown = 0,
    /// <summary>
    /// a trade is successfully executed at matching engine ice exchange.
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_CONSUMMATED")] Consummated = 1,
    /// <summary>
    /// a trade was lifted by the Exchange for risk control or error trade clean-up 
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_ADJUSTED")] Adjusted = 2,
    /// <summary>
    /// currently no user of this status, as all matching engine trades are consummated (but this may change in the future)
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_PENDING")] Pending = 3,
    /// <summary>
    /// currently no user of this status, as all matching engine trades are consummated (but this may change in the future)
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_CONFIRMED")] Confirmed = 4,
    /// <summary>
    /// currently no user of this status, as all matching engine trades are consummated (but this may change in the future)
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_PENDING_CANCEL")] PendingCancel = 5,
    /// <summary>
    /// currently no user of this status, as all matching engine trades are consummated (but this may change in the future)
    /// </summary>
    [pbr::OriginalName("DEAL_STATUS_PENDING_ADJUST")] PendingAdjust = 6,
  }

  /// <summary>
  /// DealDirNone (0) is both the unset value and the no-direction case described below.
  /// </summary>
  public enum DealDirection {
    /// <summary>
    /// no specific direction for the trade, as in the outright block/spread block, the last trade price is the same direction as order side. 
    /// </summary>
    [pbr::OriginalName("DEAL_DIR_NONE")] DealDirNone = 0,
    /// <summary>
    /// if order side is buy, trade direction is up.
    /// </summary>
    [pbr::OriginalName("DEAL_DIR_UP")] DealDirUp = 1,
    /// <summary>
    /// if order side is sell, trade direction is down
    /// </summary>
    [pbr::OriginalName("DEAL_DIR_DOWN")] DealDirDown = 2,
  }

  /// <summary>
  /// MandateNone (0) is also the decoded value of an unset field, so an explicit none cannot be
  /// told apart from absence.
  /// </summary>
  public enum FieldMandate {
    [pbr::OriginalName("MANDATE_NONE")] MandateNone = 0,
    /// <summary>
    /// Not supported, Do not display or allow input
    /// </summary>
    [pbr::OriginalName("MANDATE_UNAVAILABLE")] MandateUnavailable = 1,
    [pbr::OriginalName("MANDATE_OPTIONAL")] MandateOptional = 2,
    [pbr::OriginalName("MANDATE_REQUIRED")] MandateRequired = 3,
  }

  /// <summary>
  /// None (0) is also what a missing delay type decodes to.
  /// </summary>
  public enum DelayType {
    /// <summary>
    /// No Delay
    /// </summary>
    [pbr::OriginalName("DELAY_TYPE_NONE")] None = 0,
    /// <summary>
    /// Automatic systematic Delay
    /// </summary>
    [pbr::OriginalName("DELAY_TYPE_AUTOMATIC")] Automatic = 1,
    /// <summary>
    /// User triggered Delay
    /// </summary>
    [pbr::OriginalName("DELAY_TYPE_USER")] User = 2,
  }

  /// <summary>
  /// ConnectionUnknown (0) is what an omitted state decodes to. Code switching on this enum needs a
  /// default branch for numbers added later.
  /// </summary>
  public enum ConnectionState {
    [pbr::OriginalName("CONNECTION_UNKNOWN")] ConnectionUnknown = 0,
    [pbr::OriginalName("CONNECTION_ACTIVE")] ConnectionActive = 1,
    [pbr::OriginalName("CONNECTION_INACTIVE")] ConnectionInactive = 2,
    [pbr::OriginalName("CONNECTION_ERROR")] ConnectionError = 3,
    [pbr::OriginalName("CONNECTION_NO_PERMISSIONS")] ConnectionNoPermissions = 4,
    [pbr::OriginalName("CONNECTION_UNSUPPORTED")] ConnectionUnsupported = 5,
  }

  /// <summary>
  /// ContractUnknown (0) doubles as the unset value.
  /// </summary>
  public enum ContractType {
    [pbr::OriginalName("CONTRACT_UNKNOWN")] ContractUnknown = 0,
    [pbr::OriginalName("CONTRACT_FUTURE")] ContractFuture = 1,
    [pbr::OriginalName("CONTRACT_OPTION")] ContractOption = 2,
    [pbr::OriginalName("CONTRACT_EQUITY")] ContractEquity = 3,
    [pbr::OriginalName("CONTRACT_INDEX")] ContractIndex = 4,
  }

  /// <summary>
  /// ICE BLOCK WIZARD - specific Enums:
  /// </summary>
  public enum IceBlockHalfTradeSide {
    /// <summary>
    /// unknown - i.e: we don't know if submitting|confirming, etc
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_SIDE_NONE")] HalfTradeSideNone = 0,
    /// <summary>
    /// user is submitting only
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_SIDE_SUBMITTING")] HalfTradeSideSubmitting = 1,
    /// <summary>
    /// user is confirming only
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_SIDE_CONFIRMING")] HalfTradeSideConfirming = 2,
    /// <summary>
    /// user is both a submitter and a confirmer (this is the case when a user executes ice block within their organization)
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_SIDE_BOTH")] HalfTradeSideBoth = 3,
  }

  /// <summary>
  /// HalfTradeStatusNone (0) is also what an omitted status decodes to.
  /// </summary>
  public enum IceBlockHalfTradeStatus {
    /// <summary>
    /// trade status is unknown
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_STATUS_NONE")] HalfTradeStatusNone = 0,
    /// <summary>
    /// trade is only submitted (pending confirmation, not a final state) - users only see trades in pending final state (in background a trade may turn from pending to confirmed or pending to cancelled)
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_STATUS_PENDING")] HalfTradeStatusPending = 1,
    /// <summary>
    /// trade has been confirmed (final state, users see these)
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_STATUS_CONFIRMED")] HalfTradeStatusConfirmed = 2,
    /// <summary>
    /// trade has been cancelled/rejected (final state, users see these)
    /// </summary>
    [pbr::OriginalName("HALF_TRADE_STATUS_CANCELLED")] HalfTradeStatusCancelled = 3,
  }

  /// <summary>
  /// Each number identifies one counterparty field. New members need fresh numbers, never reused
  /// ones.
  /// </summary>
  public enum IceBlockCounterpartyField {
    [pbr::OriginalName("IB_CP_NONE")] IbCpNone = 0,
    [pbr::OriginalName("IB_CP_TRADER_COMPANY")] IbCpTraderCompany = 1,
    [pbr::OriginalName("IB_CP_TRADER_USER")] IbCpTraderUser = 2,
    /// <summary>
    /// Account string
    /// </summary>
    [pbr::OriginalName("IB_CP_ACCOUNT")] IbCpAccount = 3,
    [pbr::OriginalName("IB_CP_COMPLIANCE_KEY")] IbCpComplianceKey = 4,
    [pbr::OriginalName("IB_CP_MEMO")] IbCpMemo = 5,
    [pbr::OriginalName("IB_CP_RATE_IDENTIFIER")] IbCpRateIdentifier = 6,
    [pbr::OriginalName("IB_CP_STPF_ID")] IbCpStpfId = 7,
    [pbr::OriginalName("IB_CP_STPF_RULE")] IbCpStpfRule = 8,
    [pbr::OriginalName("IB_CP_POSITION_INDICATOR")] IbCpPositionIndicator = 9,
  }

  /// <summary>
  /// Values are explicit wire numbers with a gap after 5. They cannot be derived from member
  /// position or used as dense array indexes.
  /// </summary>
  public enum IceBlockLegField {
    [pbr::OriginalName("IB_LEG_NONE")] IbLegNone = 0,
    [pbr::OriginalName("IB_LEG_BUY_SELL")] IbLegBuySell = 1,
    /// <summary>
    /// The traded product
    /// </summary>
    [pbr::OriginalName("IB_LEG_PRODUCT")] IbLegProduct = 2,
    [pbr::OriginalName("IB_LEG_STRIP")] IbLegStrip = 3,
    [pbr::OriginalName("IB_LEG_PRICE")] IbLegPrice = 4,
    [pbr::OriginalName("IB_LEG_QUANTITY")] IbLegQuantity = 5,
    /// <summary>
    /// This value is 7, not 6, and keeps that number when members are added.
    /// </summary>
    [pbr::OriginalName("IB_LEG_REF_PRICE")] IbLegRefPrice = 7,
    /// <summary>
    /// The reference market/derived curve
    /// </summary>
    [pbr::OriginalName("IB_LEG_REF_MARKET")] IbLegRefMarket = 8,
    [pbr::OriginalName("IB_LEG_OPTION_TYPE")] IbLegOptionType = 9,
    [pbr::OriginalName("IB_LEG_OPTION_STRIKE")] IbLegOptionStrike = 10,
  }

  /// <summary>
  /// LegTypeNone (0) is the default when the leg type is omitted.
  /// </summary>
  public enum IceBlockLegType {
    [pbr::OriginalName("LEG_TYPE_NONE")] LegTypeNone = 0,
    /// <summary>
    /// The actual bet leg of the product
    /// </summary>
    [pbr::OriginalName("LEG_TYPE_FUTURE")] LegTypeFuture = 1,
    /// <summary>
    /// call option leg
    /// </summary>
    [pbr::OriginalName("LEG_TYPE_CALL")] LegTypeCall = 2,
    /// <summary>
    /// put option lef
    /// </summary>
    [pbr::OriginalName("LEG_TYPE_PUT")] LegTypePut = 3,
    /// <summary>
    /// For example an option leg with future product - the future leg will they be of type IB_LEG_TYPE_HEDGE
    /// </summary>
    [pbr::OriginalName("LEG_TYPE_HEDGE")] LegTypeHedge = 4,
  }

  /// <summary>
  /// An omitted confirmation type decodes to IbTktConfirmNone (0), which means standard
  /// validations.
  /// </summary>
  public enum IceBlockTicketConfirmationType {
    /// <summary>
    /// Submitting/Confirming a trade with standard validations
    /// </summary>
    [pbr::OriginalName("IB_TKT_CONFIRM_NONE")] IbTktConfirmNone = 0,
    /// <summary>
    /// Instructing the Platform to confirm a trade
    /// </summary>
    [pbr::OriginalName("IB_TKT_CONFIRM_TRADE")] IbTktConfirmTrade = 1,
    /// <summary>
    /// Instructing the Platform to cancel (bust) a trade
    /// </summary>
    [pbr::OriginalName("IB_TKT_CONFIRM_BUST")] IbTktConfirmBust = 2,
    /// <summary>
    /// Instructing the Platform to reverse a trade - i.e: confirm the opposite of the initially provided ticket (straight confirmation will fail for this ticket as it's the reversed version)
    /// </summary>
    [pbr::OriginalName("IB_TKT_CONFIRM_REVERSE")] IbTktConfirmReverse = 3,
    /// <summary>
    /// Instructing the Platform to process the provided confirmation ticket "as is" for normal confirmation - normally used when submitting/confirming with overrides
    /// </summary>
    [pbr::OriginalName("IB_TKT_CONFIRM_ORIGINAL")] IbTktConfirmOriginal = 4,
  }

  /// <summary>
  /// IbTktNone (0) is the default when no ticket field is named.
  /// </summary>
  public enum IceBlockTicketField {
    [pbr::OriginalName("IB_TKT_NONE")] IbTktNone = 0,
    /// <summary>
    /// Time of execution on the Ice Block Desk (not trade's transaction time)
    /// </summary>
    [pbr::OriginalName("IB_TKT_EXECUTION_TIME")] IbTktExecutionTime = 1,
    /// <summary>
    /// Details of the products and prices that populate the ticket
    /// </summary>
    [pbr::OriginalName("IB_TKT_TRANSACTION_DETAILS")] IbTktTransactionDetails = 2,
    /// <summary>
    /// Explains the nature of the trade, ie. a PRISM block, or EFR to OTC.
    /// </summary>
    [pbr::OriginalName("IB_TKT_COMMENT")] IbTktComment = 3,
    /// <summary>
    /// Reason for cancel (bust), if needed
    /// </summary>
    [pbr::OriginalName("IB_TKT_REASON")] IbTktReason = 4,
  }

  /// <summary>
  /// IbStructureNone (0) is the default when no structure is named.
  /// </summary>
  public enum IceBlockStructureField {
    [pbr::OriginalName("IB_STRUCTURE_NONE")] IbStructureNone = 0,
    /// <summary>
    /// Entire Product fields
    /// </summary>
    [pbr::OriginalName("IB_STRUCTURE_PRODUCT")] IbStructureProduct = 1,
    /// <summary>
    /// Entire Strategy fields
    /// </summary>
    [pbr::OriginalName("IB_STRUCTURE_STRATEGY")] IbStructureStrategy = 2,
    /// <summary>
    /// Entire Price Structure fields
    /// </summary>
    [pbr::OriginalName("IB_STRUCTURE_PRICE")] IbStructurePrice = 3,
    /// <summary>
    /// Entire Quantity Structure fields
    /// </summary>
    [pbr::OriginalName("IB_STRUCTURE_QUANTITY")] IbStructureQuantity = 4,
  }

  /// <summary>
  /// IbBuNone (0) is also what an omitted status decodes to, so "not parsed yet" and "not sent"
  /// look the same to a reader.
  /// </summary>
  public enum IceBlockBulkUploadParseStatus {
    /// <summary>
    /// entry was not parsed yet (not enough information to parse supplied)
    /// </summary>
    [pbr::OriginalName("IB_BU_NONE")] IbBuNone = 0,
    /// <summary>
    /// attempted parsing was successful
    /// </summary>
    [pbr::OriginalName("IB_BU_SUCCESS")] IbBuSuccess = 1,
    /// <summary>
    /// attempted parsing has multiple outcomes (need resolution)
    /// </summary>
    [pbr::OriginalName("IB_BU_AMBIGUOUS")] IbBuAmbiguous = 2,
    /// <summary>
    /// attempted parsing has failed - input has errors
    /// </summary>
    [pbr::OriginalName("IB_BU_ERROR")] IbBuError = 3,
  }

  #endregion

  #endregion Designer generated code

}
