/*
 * Attaches custom behaviour to fields of the IDAPIFields catalogue. createCustomMappings looks up
 * each field by its display name with tryGetField. For each field it finds, it registers a
 * calculator delegate, a custom subkey, extra tags, or a mix of these. Every block follows one
 * pattern: load the field into the shared local currentField, skip the block when the lookup
 * yields null, then call setters on that field. No data is read or computed here; the calculate*
 * methods are only handed over as delegates. Any field that tryGetField cannot supply when this
 * runs keeps none of the behaviour listed below.
 */
using System;

using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data {
    public partial class IDAPIFields     {
        /// <summary>
        /// Runs a long, flat sequence of independent lookup-and-configure blocks. No block reads
        /// anything another block produced, so blocks can be reordered or added freely, as long as
        /// each one reassigns currentField before its null check. If one display name appeared in
        /// two blocks, the field would get both blocks' calls in order, so search for a name before
        /// adding a block for it.
        /// </summary>
        private static void createCustomMappings() {
            // Shared scratch variable for every block. The first lookup always overwrites its null
            // initializer. Each block must reassign it before testing it, or the previous block's
            // field would be configured a second time by mistake.
            IDAPIField currentField = null;

            // Lookups are keyed by display name, so copy each string exactly, including spacing,
            // case and parentheses. A misspelled name yields null, and the block is skipped
            // without any error from this method.
            currentField = tryGetField("FIGI");
            // This null guard is what lets the method finish when a named field is absent. Every
            // block below repeats the same guard; removing one turns a missing field into a
            // NullReferenceException that stops all later blocks from running.
            if (currentField != null) {
                // The method name is converted to a delegate and stored on the field.
                // calculateFigi is not called here, so any failure inside it appears only when the
                // field is later evaluated.
                currentField.SetCustomRawDataCalculator(calculateFigi);
            }

            // The plain and ISO currency fields are configured separately, each with its own
            // calculator, so changing one does not change the other.
            currentField = tryGetField("Issue Amount Currency");
            if (currentField != null) {
                // AddNONUSCMOTags is a class-level helper that takes only the field, so every
                // field passed to it gets the same tag setup. In each block that also sets a
                // calculator, this method calls the helper first.
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateIssueAmountCurrency);
            }

            currentField = tryGetField("Issue Amount Currency ISO");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateIssueAmountCurrencyISO);
            }

            // The PIK indicator uses a different setter from its neighbours.
            currentField = tryGetField("Payment in kind (PIK) Indicator");
            if (currentField != null) {
                // This is the only block in the method that calls SetCustomCalculator rather than
                // SetCustomRawDataCalculator. calculatePikFlag must therefore match the delegate
                // type that setter takes, not the raw-data one the other calculators share.
                currentField.SetCustomCalculator(calculatePikFlag);
            }

            currentField = tryGetField("Make Whole Call Flag");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateWholeCallFlag);
            }

            // Payment Category receives only the helper's tags. It gets no calculator or subkey,
            // unlike every other block that calls AddNONUSCMOTags.
            currentField = tryGetField("Payment Category");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
            }

            currentField = tryGetField("Primary SEDOL");
            if (currentField != null) {
                // This is the only SetCustomSubkey call that passes a calculator. Every other
                // subkey registration in the method passes null as the second argument.
                currentField.SetCustomSubkey("primaryMarketInd", calculatePrimarySedol);
            }

            // The subkey strings are camelCase identifiers that need not match the display name.
            // For example, "Linked" below maps to "maturityDetailsLinked", so look up the subkey,
            // not the display name, when tracing where a value comes from.
            currentField = tryGetField("Balance");
            if (currentField != null) {
                currentField.SetCustomSubkey("balance", null);
            }

            currentField = tryGetField("Linked");
            if (currentField != null) {
                currentField.SetCustomSubkey("maturityDetailsLinked", null);
            }

            // Begin Accrual Date and End Accrual Date receive an identical pair of AddTag calls,
            // under the labels "CMOs" and "MBSs" with the same dot-separated second argument. Keep
            // the two blocks in step when editing either one.
            currentField = tryGetField("Begin Accrual Date");
            if (currentField != null) {
                currentField.AddTag("CMOs", "debt.cmoStatistics.monthly");
                currentField.AddTag("MBSs", "debt.mbsStatistics.monthly");
                currentField.SetCustomRawDataCalculator(calculateBeginAccrualDate);
            }

            currentField = tryGetField("End Accrual Date");
            if (currentField != null) {
                currentField.AddTag("CMOs", "debt.cmoStatistics.monthly");
                currentField.AddTag("MBSs", "debt.mbsStatistics.monthly");
                currentField.SetCustomRawDataCalculator(calculateEndAccrualDate);
            }

            // Next call date, call price and put date each get their own calculator. This method
            // sets no tags for them.
            currentField = tryGetField("Next Regular Call Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateNextCallDate);
            }

            currentField = tryGetField("Next Regular Call Price");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateNextCallPrice);
            }

            currentField = tryGetField("Next Regular Put Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateNextPutDate);
            }

            // This block and the seven after it only register a subkey with a null calculator.
            // None of them adds tags.
            currentField = tryGetField("Current Deal Amount Outstanding");
            if (currentField != null) {
                currentField.SetCustomSubkey("currentDealAmountOutstanding", null);
            }

            currentField = tryGetField("Effective Coupon Rate");
            if (currentField != null) {
                currentField.SetCustomSubkey("effectiveCouponRate", null);
            }

            currentField = tryGetField("Floater Coupon Rate");
            if (currentField != null) {
                currentField.SetCustomSubkey("floaterCouponRate", null);
            }

            currentField = tryGetField("Interest Paid (Amount of Face)");
            if (currentField != null) {
                currentField.SetCustomSubkey("interestPaidMof", null);
            }

            currentField = tryGetField("Interest Shortfall (Amount of Face)");
            if (currentField != null) {
                currentField.SetCustomSubkey("interestShortfallMof", null);
            }

            currentField = tryGetField("Principal Accreted (Amount of Face)");
            if (currentField != null) {
                currentField.SetCustomSubkey("principalAccretedMof", null);
            }

            currentField = tryGetField("Principal Loss (Amount of Face)");
            if (currentField != null) {
                currentField.SetCustomSubkey("principalLossMof", null);
            }

            currentField = tryGetField("Principal Paid (Amount of Face)");
            if (currentField != null) {
                currentField.SetCustomSubkey("principalPaidMof", null);
            }

            // Payment Amount and Pool Factor get calculators only. Pool Factor is a separate field
            // from Factor, which is configured further down.
            currentField = tryGetField("Payment Amount");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePaymentAmount);
            }

            currentField = tryGetField("Pool Factor");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePoolFactor);
            }

            // Issue Amount gets two tags under different labels, "Mortgage-Backed Security" and
            // "Municipal Bond", each pointing to a different dot-separated path, before its
            // calculator is set.
            currentField = tryGetField("Issue Amount");
            if (currentField != null) {
                currentField.AddTag("Mortgage-Backed Security", "debt.mbsStatistics.original");
                currentField.AddTag("Municipal Bond", "debt.fixedIncome.origPrincipalAmount");
                currentField.SetCustomRawDataCalculator(calculateIssueAmount);
            }

            // Issue Price and Issue Price (Percent) share the same calculateIssuePrice delegate,
            // so editing that method changes both fields. Only this first field gets the
            // "Corp/Gov/MMkt" tag.
            currentField = tryGetField("Issue Price");
            if (currentField != null) {
                currentField.AddTag("Corp/Gov/MMkt", "masterInformation.instrumentMaster.issuePricePct");
                currentField.SetCustomRawDataCalculator(calculateIssuePrice);
            }

            currentField = tryGetField("Issue Price (Percent)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuePrice);
            }

            // First Payment Date is tagged under the label "Others" before its calculator is
            // attached.
            currentField = tryGetField("First Payment Date");
            if (currentField != null) {
                currentField.AddTag("Others", "debt.fixedIncome.firstCouponDate");
                currentField.SetCustomRawDataCalculator(calculateFirstPaymentDate);
            }

            // Accrual Date combines the shared helper's tags with an extra "MBS" tag. The helper
            // call comes first, then AddTag, then the calculator.
            currentField = tryGetField("Accrual Date");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.AddTag("MBS", "masterInformation.instrumentMaster.issueDate");
                currentField.SetCustomRawDataCalculator(calculateAccrualDate);
            }

            // This block follows the same three-step order as Accrual Date: helper tags, an
            // explicit tag under "All", then the calculator.
            currentField = tryGetField("Conditional/Special Redemption Flag");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.AddTag("All", "debt.callDetails");
                currentField.SetCustomRawDataCalculator(calculateCondSpecRedemptionFlag);
            }

            // Tag labels are passed exactly as written and are not normalized here. This block
            // uses "Munis", while the call, put and sink blocks use "MUNIs", so copy the spelling
            // from the block that matches the case being added.
            currentField = tryGetField("Original Deal Amount");
            if (currentField != null) {
                currentField.AddTag("Munis", "debt.fixedIncome.issueAmount");
                currentField.SetCustomRawDataCalculator(calculateOriginalDealAmount);
            }

            currentField = tryGetField("Payment Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePaymentDate);
            }

            // Of the four factor fields (current and previous value, current and previous date),
            // only Factor is tagged, under "USCMOs". The other three get calculators alone.
            currentField = tryGetField("Factor");
            if (currentField != null) {
                currentField.AddTag("USCMOs", "debt.cmoStatistics.monthly");
                currentField.SetCustomRawDataCalculator(calculateFactor);
            }

            currentField = tryGetField("Previous Factor");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePreviousFactor);
            }

            currentField = tryGetField("Factor Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFactorDate);
            }

            currentField = tryGetField("Previous Factor Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePreviousFactorDate);
            }

            // Call Indicator and Put Indicator each tag the label "MUNIs" with a different path.
            // Sink Indicator below uses the same path as Sink Fund Redemption Method and the three
            // Sink Schedule fields.
            currentField = tryGetField("Call Indicator");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.callDetails");
                currentField.SetCustomRawDataCalculator(calculateCallIndicator);
            }

            currentField = tryGetField("Put Indicator");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.putDetails");
                currentField.SetCustomRawDataCalculator(calculatePutIndicator);
            }

            currentField = tryGetField("Sink Indicator");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.sinkDetails.mandatorySinkAmountType");
                currentField.SetCustomRawDataCalculator(calculateSinkIndicator);
            }

            // This block starts a run of listing-level fields. Most of them use calculators with
            // Sedol in their names; a few, such as Market Id, Country of Quotation and Quotation
            // Currency ISO, use differently named ones. None gets tags except ICE Connect Symbol.
            currentField = tryGetField("MIC");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolMic);
            }

            currentField = tryGetField("Market Id");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateMarketId);
            }

            currentField = tryGetField("SEDOL");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolSedol);
            }

            // The plain and ISO forms of Country of Quotation use unrelated calculators, as do the
            // two Quotation Currency fields, so each pair must be changed in both places.
            currentField = tryGetField("Country of Quotation");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateCountryOfQuotation);
            }

            currentField = tryGetField("Country of Quotation ISO");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolCOQISO);
            }

            currentField = tryGetField("Listing Trading Status");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolLTS);
            }

            currentField = tryGetField("Quotation Currency");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolQC);
            }

            currentField = tryGetField("Quotation Currency ISO");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateQuotationCurrencyISO);
            }

            currentField = tryGetField("Listing Effective Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolLED);
            }

            currentField = tryGetField("Delisting Effective Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolDED);
            }

            currentField = tryGetField("Submarket");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolSubmarket);
            }

            currentField = tryGetField("Exchange Ticker");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTicker);
            }

            // This is the only block in this run that adds a tag, under the label "All", before
            // its calculator is set.
            currentField = tryGetField("ICE Connect Symbol");
            if (currentField != null) {
                currentField.AddTag("All", "masterInformation.instrumentXref");
                currentField.SetCustomRawDataCalculator(calculateeSignalTicker);
            }

            currentField = tryGetField("Primary Market Indicator");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolPMI);
            }

            currentField = tryGetField("Market Tier");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSedolMarketTier);
            }

            // This block registers a subkey only, with a null calculator, like the subkey-only
            // blocks above.
            currentField = tryGetField("Cumulative Dividend Indicator");
            if (currentField != null) {
                currentField.SetCustomSubkey("cumulativeDividendIndTypeDescr", null);
            }

            currentField = tryGetField("Instrument Status Reason");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateInstrumentStatusReason);
            }

            // Suspended, Delisted and Halted are configured in separate blocks, with Halted
            // further down. Each has its own calculator and no tags.
            currentField = tryGetField("Suspended");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSuspended);
            }

            currentField = tryGetField("Delisted");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDelistedIndicator);
            }

            // Next and previous coupon dates, sale date and primary currency fields each map
            // one-to-one to a calculator. None of these blocks adds tags.
            currentField = tryGetField("Next Coupon Payment Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateNextCouponPaymentDate);
            }

            currentField = tryGetField("Previous Coupon Payment Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePreviousCouponDate);
            }

            currentField = tryGetField("Sale/Prospectus Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSaleDate);
            }

            currentField = tryGetField("Primary Currency");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePrimaryCurrency);
            }

            currentField = tryGetField("Primary Currency ISO");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculatePrimaryCurrencyISO);
            }

            currentField = tryGetField("Benchmark");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateBenchmark);
            }

            currentField = tryGetField("Segment MIC");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateSegmentMIC);
            }

            currentField = tryGetField("ICE Consolidated Feed Symbol");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFeedSymbol);
            }

            currentField = tryGetField("Depository Trust Clearing (DTC) Eligibility Indicator");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateEligibilityIndicator);
            }

            currentField = tryGetField("Inflation Factor T0");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateInflationFactor);
            }

            currentField = tryGetField("Unit Traded Indicator");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateUnitTradedIndicator);
            }

            currentField = tryGetField("Halted");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateHalted);
            }

            // These four blocks configure the depository receipt fields, each with a dedicated
            // calculator and no tags.
            currentField = tryGetField("Depository Receipt Sedol (ADR)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDepositorySedol);
            }

            currentField = tryGetField("Currency Of Quotation ISO (ADR)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDepositoryCurrencyOfQuotation);
            }

            currentField = tryGetField("ADR Type (ADR)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDepositoryReceiptType);
            }

            currentField = tryGetField("ADR Basket Weight (ADR)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDepositoryReceiptBasketWeight);
            }

            // Trading Flat Indicator, Float Formula, Float Formula Effective Date and Reset
            // Frequency all receive the helper's tags before their calculator. Sink Fund
            // Redemption Method, between them, instead gets the explicit "MUNIs" sink tag.
            currentField = tryGetField("Trading Flat Indicator");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateTradingFlatIndicator);
            }

            currentField = tryGetField("Float Formula");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateFloatFormula);
            }

            currentField = tryGetField("Float Formula Effective Date");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateEffectiveDate);
            }

            // This uses the same label and path as the Sink Indicator block. Several sink fields
            // share this one tag.
            currentField = tryGetField("Sink Fund Redemption Method");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.sinkDetails.mandatorySinkAmountType");
                currentField.SetCustomRawDataCalculator(calculateSinkFundRedemptionMethod);
            }

            currentField = tryGetField("Reset Frequency");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateResetFrequency);
            }

            // Seven guarantor blocks follow, each mapping one display name with the
            // "(Guarantor(s))" suffix to its own calculator. The nested parentheses are part of
            // the lookup key.
            currentField = tryGetField("Guarantor Organization ID (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuarantorOrganizationID);
            }

            currentField = tryGetField("Guarantor Name (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuarantorName);
            }

            currentField = tryGetField("Guarantor Type (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuarantorType);
            }

            currentField = tryGetField("Guarantor Country ISO (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuarantorCountryISO);
            }

            currentField = tryGetField("Guarantee Expiration Date (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuaranteeExpirationDate);
            }

            currentField = tryGetField("Guarantor Guarantee Type (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuarantorGuaranteeType);
            }

            currentField = tryGetField("Guarantee Percentage (Guarantor(s))");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateGuaranteePercentage);
            }

            // Cap, floor, margin and periodic cap all receive the helper's tags, then a
            // calculator, in that order.
            currentField = tryGetField("Interest Rate Cap");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateInterestRateCap);
            }

            currentField = tryGetField("Interest Rate Floor");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateInterestRateFloor);
            }

            currentField = tryGetField("Margin/Spread");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculateMargin);
            }

            currentField = tryGetField("Periodic Cap");
            if (currentField != null) {
                AddNONUSCMOTags(currentField);
                currentField.SetCustomRawDataCalculator(calculatePeriodicCap);
            }

            // These five blocks only register subkeys with a null calculator and add no tags.
            currentField = tryGetField("Set-in-Arrears (Backward Looking) Rate");
            if (currentField != null) {
                currentField.SetCustomSubkey("setInArrears", null);
            }

            currentField = tryGetField("Reset Compounding Method");
            if (currentField != null) {
                currentField.SetCustomSubkey("resetCompoundingMethodDescr", null);
            }

            currentField = tryGetField("Rate Lookback/Observation Period");
            if (currentField != null) {
                currentField.SetCustomSubkey("observationPeriodDays", null);
            }

            currentField = tryGetField("Payment Lag (Delay) in Days");
            if (currentField != null) {
                currentField.SetCustomSubkey("paymentLag", null);
            }

            currentField = tryGetField("Maturity Rate Cut-Off Period");
            if (currentField != null) {
                currentField.SetCustomSubkey("maturityRateCutoffPeriod", null);
            }
            
            // Fixed PIK has seven blocks: start, end, interest type, method type, cash rate, rate
            // and variable cash rate. Toggle PIK below has six, without a variable cash rate
            // block.
            currentField = tryGetField("Start Date (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKStartDate);
            }

            currentField = tryGetField("End Date (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKEndDate);
            }

            currentField = tryGetField("Interest Type (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKInterestType);
            }

            currentField = tryGetField("Method Type (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKMethodType);
            }

            currentField = tryGetField("Cash Rate (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKCashRate);
            }

            currentField = tryGetField("Rate (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKRate);
            }

            currentField = tryGetField("Variable Cash Rate (Fixed PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateFixedPIKVariableCashRate);
            }

            // These are the Toggle PIK blocks. They mirror the Fixed PIK names, so each display
            // name here must keep its "(Toggle PIK)" suffix to reach the right field.
            currentField = tryGetField("Start Date (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKStartDate);
            }

            currentField = tryGetField("End Date (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKEndDate);
            }

            currentField = tryGetField("Interest Type (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKInterestType);
            }

            currentField = tryGetField("Method Type (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKMethodType);
            }

            currentField = tryGetField("Cash Rate (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKCashRate);
            }

            currentField = tryGetField("Rate (Toggle PIK)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateTogglePIKRate);
            }

            // The two default fields get separate calculators for date and type, with no tags.
            currentField = tryGetField("Most Recent Default Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateMostRecentDefaultDate);
            }

            currentField = tryGetField("Most Recent Default Type");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateMostRecentDefaultType);
            }

            // Twelve "(Listing Data)" blocks follow. These fields are distinct from the unsuffixed
            // listing fields above, such as "Market Id", and each uses its own calculator rather
            // than reusing the Sedol ones.
            currentField = tryGetField("Market Id (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataMarketId);
            }

            currentField = tryGetField("Primary Market Indicator (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataMarketIndicator);
            }

            currentField = tryGetField("Country of Quotation (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataCountryOfQuotation);
            }

            currentField = tryGetField("Listing Effective Date (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDate);
            }

            currentField = tryGetField("Delisting Effective Date (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateDelistingDate);
            }

            currentField = tryGetField("MIC (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataMIC);
            }

            currentField = tryGetField("Submarket (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataSubmarket);
            }

            currentField = tryGetField("SEDOL (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataSEDOL);
            }

            currentField = tryGetField("IDII (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataIDII);
            }

            currentField = tryGetField("Exchange Ticker (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataTicker);
            }

            currentField = tryGetField("Listing Status (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataStatus);
            }

            currentField = tryGetField("Market Tier (Listing Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateListingDataMarketTier);
            }

            // Four child-linkage blocks map the "(Child Linkage Data)" fields to their own
            // calculators. The last block's long display name must match exactly.
            currentField = tryGetField("Linkage Child Instrument ID (Child Linkage Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateLinkageChildInstrumentID);
            }

            currentField = tryGetField("Linkage Child CUSIP (Child Linkage Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateLinkageChildCUSIP);
            }

            currentField = tryGetField("Linkage Child ISIN (Child Linkage Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateLinkageChildISIN);
            }

            currentField = tryGetField("Linkage Original Instrument Enhancement Type Description (Child Linkage Data)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateLinkageDescription);
            }

            // Nine "(Structured Note Underlying)" blocks follow. Note that "Market ID" here is
            // capitalized differently from "Market Id" above, and each spelling is a separate
            // lookup key.
            currentField = tryGetField("Instrument ID (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteInstrumentID);
            }

            currentField = tryGetField("Market ID (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteMarketID);
            }

            currentField = tryGetField("MIC (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteMIC);
            }

            currentField = tryGetField("Currency (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteCurrency);
            }

            currentField = tryGetField("Security Type (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteSecurityType);
            }

            currentField = tryGetField("Description (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteDescription);
            }

            currentField = tryGetField("ISIN (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteISIN);
            }

            currentField = tryGetField("CUSIP/CINS (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteCUSIP);
            }

            currentField = tryGetField("SEDOL/IDII (Structured Note Underlying)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateStructuredNoteSEDOL);
            }

            // The three Sink Schedule fields each add the same "MUNIs" sink tag used for Sink
            // Indicator, then attach their own calculator.
            currentField = tryGetField("Sink Date (Sink Schedule)");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.sinkDetails.mandatorySinkAmountType");
                currentField.SetCustomRawDataCalculator(calculateSinkDateSinkSchedule);
            }

            currentField = tryGetField("Sink Price (Sink Schedule)");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.sinkDetails.mandatorySinkAmountType");
                currentField.SetCustomRawDataCalculator(calculateSinkPriceSinkSchedule);
            }

            currentField = tryGetField("Sink Amount (Sink Schedule)");
            if (currentField != null) {
                currentField.AddTag("MUNIs", "debt.sinkDetails.mandatorySinkAmountType");
                currentField.SetCustomRawDataCalculator(calculateSinkAmountSinkSchedule);
            }

            // The two Call Schedule fields get calculators only. Unlike Call Indicator, they get
            // no tags.
            currentField = tryGetField("Call Date (Call Schedule)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateCallDateCallSchedule);
            }

            currentField = tryGetField("Call Price (Call Schedule)");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateCallPriceCallSchedule);
            }

            // Eighteen country-classification blocks follow in three groups of six: Issuer, Parent
            // and Ultimate Parent. Each group covers OCSE, MU, G10, EU, Emerging Market and EEA in
            // that order, and each field has its own calculator.
            currentField = tryGetField("Issuer OCSE Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerOCSECountry);
            }

            currentField = tryGetField("Issuer MU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerMUCountry);
            }

            currentField = tryGetField("Issuer G10");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerG10);
            }

            currentField = tryGetField("Issuer EU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerEUCountry);
            }

            currentField = tryGetField("Issuer Emerging Market");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerEmergingMarket);
            }

            currentField = tryGetField("Issuer EEA Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateIssuerEEACountry);
            }

            // This starts the Parent group, which follows the same six-field order as the Issuer
            // group.
            currentField = tryGetField("Parent OCSE Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentOCSECountry);
            }

            currentField = tryGetField("Parent MU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentMUCountry);
            }

            currentField = tryGetField("Parent G10");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentG10);
            }

            currentField = tryGetField("Parent EU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentEUCountry);
            }

            currentField = tryGetField("Parent Emerging Market");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentEmergingMarket);
            }

            currentField = tryGetField("Parent EEA Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateParentEEACountry);
            }

            // This starts the Ultimate Parent group, the last of the three six-field groups.
            currentField = tryGetField("Ultimate Parent OCSE Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentOCSECountry);
            }

            currentField = tryGetField("Ultimate Parent MU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentMUCountry);
            }

            currentField = tryGetField("Ultimate Parent G10");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentG10);
            }

            currentField = tryGetField("Ultimate Parent EU Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentEUCountry);
            }

            currentField = tryGetField("Ultimate Parent Emerging Market");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentEmergingMarket);
            }

            currentField = tryGetField("Ultimate Parent EEA Country");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateUltimateParentEEACountry);
            }

            // The conversion date, price and ratio fields come first. Then Convertible Underlying
            // Instrument ID uses a calculator that is distinct from the one for Underlying
            // Instrument ID below.
            currentField = tryGetField("Conversion Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateConversionDate);
            }

            currentField = tryGetField("Conversion Price");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateConversionPrice);
            }

            currentField = tryGetField("Conversion Ratio");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateConversionRatio);
            }

            currentField = tryGetField("Convertible Underlying Instrument ID");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateConvertibleUnderlyingInstrumentID);
            }

            // Thirteen blocks from here to Strike Price use calculators with Warrant in their
            // names, although the display names do not mention warrants. Because lookup is by
            // display name, whatever field carries a name such as "Strike Price" gets the warrant
            // calculator.
            currentField = tryGetField("Underlying Instrument ID");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantUnderlyingInstrumentID);
            }

            currentField = tryGetField("Underlying ISIN");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantUnderlyingISIN);
            }

            currentField = tryGetField("Underlying CUSIP");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantUnderlyingCUSIP);
            }

            currentField = tryGetField("Underlying Primary SEDOL");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantUnderlyingPrimarySEDOL);
            }

            currentField = tryGetField("Exercise Date");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantExerciseDate);
            }

            currentField = tryGetField("Exercise Terms");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantExerciseTerms);
            }

            currentField = tryGetField("Unit of Conversion");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantUnitOfConversion);
            }

            currentField = tryGetField("Opportunities Remaining");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantOpportunitiesRemaining);
            }

            currentField = tryGetField("Exercise Terms Secondary");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantExerciseTermsSecondary);
            }

            currentField = tryGetField("Resultant Amount");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantResultantAmount);
            }

            currentField = tryGetField("Capital Marker");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantCapitalMarker);
            }

            currentField = tryGetField("Conversion Cost");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantConversionCost);
            }

            currentField = tryGetField("Strike Price");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateWarrantStrikePrice);
            }

            // This is the last block. It attaches the holiday calendar country calculator and no
            // tags.
            currentField = tryGetField("Holiday Calendar Country ISO");
            if (currentField != null) {
                currentField.SetCustomRawDataCalculator(calculateHolidayCalendarCountryISO);
            }
        }
    }
}
