/*
 * Exposes one IPA server connection through the IIPADataSource interface by combining two
 * requester objects and one shared field catalogue. Requests built by SendRequest are handed to a
 * data requester, and AbortRequest removes them from that same requester. A second requester
 * supplies the earliest available date, and its change event is raised again as this class's own
 * MinDateChanged. The field definitions live in one static array that is built once by the static
 * constructor and shared by every instance; GetFields, Fields and the name lookups all read it.
 * The Token setter keeps both requesters on the same token, and Dispose detaches the relay handler
 * before disposing both requesters.
 */
using System;
using System.Diagnostics;
using DORLABEX.IPA.Interfaces;
using DalleZo.Utility;
using CommonUtility;

namespace DORLABEX.IPA.Data
{
	/// <summary>
	/// Implementation of <see cref="IIPADataSource"/> for IPAdatalink service.
	/// </summary>
	public class IPADataSource: IIPADataSource
	{
		/// <summary>
		/// Holds every request created by SendRequest and is the one AbortRequest removes from; the
		/// Token getter reads its token, so this requester's token is what callers see.
		/// </summary>
		IPADataRequester myRequester;
		/// <summary>
		/// Source of MinDate and of the change notifications relayed by MinDateChanged; the Token
		/// setter writes to it right after myRequester, so the two tokens stay equal.
		/// </summary>
		IPAMinimumDateRequester myMinDateRequester;

		/// <summary>
		/// Shared by all instances and filled only by the static constructor, which the runtime
		/// runs before any instance is created or static member is used. Because the array is typed
		/// IPAField[] but handed out as IIPAField[], storing an element of another IIPAField type
		/// through the returned array throws ArrayTypeMismatchException.
		/// </summary>
		static IPAField[] ourFields;
		
		/// <summary>
		/// Creates the block data source from server and authorization token. 
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="token">The token.</param>
		/// <param name="connStatus">The connection status.</param>
		/// <param name="proxySettings"> Provides the setting to resolve the system's proxy</param>
		public IPADataSource(String address, String token, IIPAConnectionStatus connStatus, ProxySettings proxySettings)
		{
			// Address is a plain auto-property: the requesters take the constructor argument
			// directly, and a later assignment to Address is not passed on to them.
			Address = address;
			// Both requesters get the same address, token, status handler and proxy settings.
			// Changing the Token property later updates both requesters.
			myRequester = new IPADataRequester(address, token, connStatus, proxySettings);
			// Built from the same four arguments as myRequester, so both requesters start with the
			// same token and connection status handler.
			myMinDateRequester = new IPAMinimumDateRequester(address, token, connStatus, proxySettings);
			// Subscription happens only after the requester is fully constructed, so any change it
			// raised inside its own constructor would reach no handler here.
			myMinDateRequester.MinDateChanged += MyMinDateRequester_MinDateChanged;
		}

		/// <summary>
		/// A named method rather than a lambda, so Dispose can remove exactly the same delegate
		/// that the constructor added.
		/// </summary>
		private void MyMinDateRequester_MinDateChanged()
		{
			// The null-conditional call does nothing when no one has subscribed, and it reads the
			// delegate once, so a handler removed on another thread between the check and the call
			// causes no NullReferenceException.
			MinDateChanged?.Invoke();
		}

		/// <summary>
		/// Releases required resources.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing comes first, so a MinDateChanged raised by the requester while it is
			// being disposed is no longer forwarded to this class's subscribers.
			myMinDateRequester.MinDateChanged -= MyMinDateRequester_MinDateChanged;
			// Disposes the requester that holds the pending data requests; requests sent earlier
			// are left to that requester's own disposal logic.
			myRequester?.Dispose();
			myMinDateRequester?.Dispose();
		}
		
		/// <summary>
		/// URL of the server. 
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// Authorization token. 
		/// </summary>
		public string Token { get { return myRequester.Token; } set { myRequester.Token = value; myMinDateRequester.Token = value; } }

		/// <summary>
		/// Retrieves the fields defined by the server. 
		/// </summary>
		/// <returns>The fields.</returns>
		public IIPAField[] GetFields()
		{
			// Returns the shared static array itself, not a copy, so every instance hands out the
			// same reference and a change to an element is visible to all callers.
			return ourFields;
		}

		/// <summary>
		/// Fields in this data source. 
		/// </summary>
		public static IIPAField[] Fields
		{
			// Static counterpart of GetFields that gives code access to the catalogue without
			// creating a data source or a connection.
			get
			{
				// The same array reference that GetFields returns.
				return ourFields;
			}
		}

		/// Earliest date the data source can provide. 
		public DateTime MinDate
		{
			// Not cached: every read asks the minimum-date requester, so the value follows its
			// updates without waiting for MinDateChanged.
			get 
			{
				// The current earliest date held by the minimum-date requester.
				return myMinDateRequester.MinDate;
			}
		}

		/// Called when <see cref="MinDate"/> is changed. 
		public event Action MinDateChanged;
		
		/// <summary>
		/// Sends the request for specific fields on specific symbols. 
		/// </summary>
		/// <param name="symbols">The symbols to use.</param>
		/// <param name="fields">The fields to retrieve.</param>
		/// <param name="callback">This callback is invoked with some request results. </param>
		/// <returns>New request instance.</returns>
		public IIPARequest SendRequest(IIPASymbol[] symbols, IIPAField[] fields, Action<int, string, string[,]> callback)
		{
			// The request object is created here, before it is queued, so the caller gets a handle
			// that can later be passed to AbortRequest.
			IIPARequest request = new IPARequest(symbols, fields, callback);
			// This class keeps no list of its own; pending requests live only in myRequester,
			// which is also where AbortRequest looks for them.
			myRequester.AddRequest(request);
			// The caller must pass this same instance to AbortRequest to cancel it.
			return request;
		}

		/// <summary>
		/// Aborts the request.
		/// </summary>
		/// <param name="request">The request to abort.</param>
		public void AbortRequest(IIPARequest request)
		{
			// Cancels by removing the request from the requester that SendRequest queued it on; a
			// request from another data source has no counterpart here.
			myRequester.RemoveRequest(request);
		}

		/// <summary>
		/// Retrieves the known IPA field or creates a new one.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>IPA field.</returns>
		public static IIPAField GetFieldByName(string fieldName)
		{
			// Known names resolve to the shared catalogue entry, so repeated lookups of a known
			// name return the same instance.
			var result = TryGetFieldByName(fieldName);
			// For an unknown name, the field gets a null server name, the name as its description,
			// the double type and presentable set to true. This new field is not added to
			// ourFields, so each call returns a new instance and TryGetFieldByName still returns
			// null for it. The name is used untrimmed: " Foo " becomes a field named " Foo ".
			if (result == null)
				result = new IPAField(fieldName, null, fieldName, typeof(double), true);
			// Never null for a non-null name, since both branches yield a field.
			return result;
		}

		/// <summary>
		/// Tries to retrieves the known IPA field.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>IPA field or null if not fouund.</returns>
		public static IIPAField TryGetFieldByName(string fieldName)
		{
			// Trimming lets padded input such as " YTM " match; a null fieldName throws
			// NullReferenceException here, before the loop runs.
			var name = fieldName.Trim();
			// A linear scan that compares against Name, not ServerName, ignoring case, and returns
			// the first match. Example: "ytm" matches "YTM" and not "YTMLocal", because the whole
			// string must be equal; "dv01ToMaturity" finds nothing, because that text is the
			// server name of the field whose Name is "DV01".
			foreach (var field in ourFields)
				if (string.Compare(name, field.Name, true) == 0)
					return field;
			// Reached when no Name matches; GetFieldByName relies on this null to build its
			// fallback field.
			return null;
		}

		/// <summary>
		/// Runs once per application domain, before the first instance is created or any static
		/// member is used, so ourFields is filled before GetFields, Fields or the lookups read it.
		/// </summary>
		static IPADataSource()
		{
			// Writes this value to the registered Trace listeners each time the type is
			// initialized.
			Trace.WriteLine(ZephyrLoginHandler.AppPropsVersion);

			// Each entry gives the Name used by the lookups, the name sent to the server, the
			// display description and the value type; with four arguments, each entry keeps the
			// default presentable value of true. ErrorCode, ErrorDescription and Updated have a
			// null server name. Because lookups ignore case and return the first match, an added
			// name that differs from an earlier one only in case could never be found.
			ourFields = new IPAField[]
			{
				//The first are ipa fields
				new IPAField("AccrInterest", "accrInterest", "Accr Int", typeof(double)),
				new IPAField("AnnualizedYTM", "annualizedYtm", "YTM-Ann", typeof(double)),
				new IPAField("ASW", "asw", "Asset Swap", typeof(double)),
				new IPAField("AvgLife", "avgLife", "Avg Life", typeof(double)),
				new IPAField("ConvexityX2Par", "convexityX2Par", "OAC-G/P", typeof(double)),
				new IPAField("CS01", "cs01", "CS01", typeof(double)),
				new IPAField("CurrYield", "currYield", "Curr Yield", typeof(double)),
				new IPAField("DiscountMargin", "discountMargin", "Disc Margin", typeof(double)),
				new IPAField("DTW", "dtw", "DTW-Semi", typeof(double)),
				new IPAField("DTWAnn", "dtwAnn", "DTW-Ann", typeof(double)),
				new IPAField("DV01", "dv01ToMaturity", "DV01M-Semi", typeof(double)),
				new IPAField("EffDurPar", "effDurPar", "OAD-G/P", typeof(double)),
				new IPAField("ErrorCode", null, "Error Code", typeof(string)),
				new IPAField("ErrorDescription", null, "Error Description", typeof(string)),
				new IPAField("LibOAS", "libOas", "OAS-S", typeof(int)),
				new IPAField("Identifier", "identifier", "Identifier", typeof(string)),
				new IPAField("InputPrice", "inputPrice", "Input Price", typeof(double)),
				new IPAField("InputYTM", "inputYtm", "Input YTM-Semi", typeof(double)),
				new IPAField("InputYTW", "inputYtw", "Input YTW-Semi", typeof(double)),
				new IPAField("KRDur6M", "krDurationPar0", "KRD-6M-G/P", typeof(double)),
				new IPAField("KRDur2Y", "krDurationPar2", "KRD-2Y-G/P", typeof(double)),
				new IPAField("KRDur5Y", "krDurationPar4", "KRD-5Y-G/P", typeof(double)),
				new IPAField("KRDur7Y", "krDurationPar5", "KRD-7Y-G/P", typeof(double)),
				new IPAField("KRDur10Y", "krDurationPar6", "KRD-10Y-G/P", typeof(double)),
				new IPAField("KRDur30Y", "krDurationPar8", "KRD-30Y-G/P", typeof(double)),
				new IPAField("MacDur", "macaulayDur", "MacDTM-Semi", typeof(double)),
				new IPAField("MacDurTW", "macDurationToWorst", "MacDTW-Semi", typeof(double)),
				new IPAField("MatYrs", "maturityYrs", "Maturity (Yrs)", typeof(double)),
				new IPAField("ModDur", "modDur", "DTM-Semi", typeof(double)),
				new IPAField("ModDurAnn", "modDurAnn", "DTM-Ann", typeof(double)),
				new IPAField("ModDurLocal", "modDurLocal", "DTM-Loc", typeof(double)),
				new IPAField("NomSpread", "nominalSpread", "Nom Sprd", typeof(double)),
				new IPAField("OAS", "oas", "OAS-G", typeof(double)),
				new IPAField("Price", "price", "Price", typeof(double)),
				new IPAField("PricingDate", "pricingDate", "Pricing Date", typeof(Date)),
				new IPAField("RetStatus", "returnStatus", "Return Status", typeof(int)),
				new IPAField("SettleDate", "settlementDate", "Settlement Date", typeof(Date)),
				new IPAField("SpreadDur", "spreadDur", "Sprd Dur", typeof(double)),
				new IPAField("StatedMatYrs", "statedMatYrs", "Stated Mat (Yrs)", typeof(double)),
				new IPAField("YTC", "ytc", "Yield to Next Call", typeof(double)),
				new IPAField("YTP", "ytp", "YTP-Semi", typeof(double)),
				new IPAField("YTM", "ytm", "YTM-Semi", typeof(double)),
				new IPAField("YTMLocal", "ytmLocal", "YTM-Loc", typeof(double)),
				new IPAField("YTWAnn", "ytwAnn", "YTW-Ann", typeof(double)),
				new IPAField("YTW", "ytw", "YTW-Semi", typeof(double)),
				new IPAField("Yield32nd", "yield32Nd", "Yield 32nd", typeof(double)),
				new IPAField("ZVO", "zvo", "ZVO", typeof(double)),

				//The second is bloomberg fields
				new IPAField("Updated", null, "Time Updated", typeof(DateTime)),
				new IPAField("IssuerName", "issuerName","Issuer Name", typeof(string)), 
				new IPAField("Ticker", "tickerHome","Ticker (Home)", typeof(string)), 
				new IPAField("Coupon", "coupon","Coupon", typeof(double)), 
				new IPAField("StatedMaturity", "statedMaturity","Maturity", typeof(Date)), 
				new IPAField("Cntry", "cntry","Cntry Code", typeof(string)), 
				new IPAField("Curr", "curr","Currcy Code", typeof(string)), 
				new IPAField("AccretOidPrc", "accretOidPrc","Accret OID Prc", typeof(string)), 
				new IPAField("AccruedBasis", "accruedBasis","Accr Basis", typeof(double)), 
				new IPAField("AccruedDays", "accruedDays","Accr Days", typeof(double)), 
				new IPAField("AccruedFactor", "accruedFactor","Accr Factor", typeof(double)), 
				new IPAField("AmtOutMil", "amtOutMil","Amt Out (Mil)", typeof(string)), 
				new IPAField("AvgLifeDays", "avgLifeDays","Avg Life Days", typeof(string)), 
				new IPAField("BreakevenInflation", "breakevenInflation","Break-even Infl", typeof(string)), 
				new IPAField("CallAnnouncementDate", "callAnnouncementDate","Call Anc Date", typeof(string)), 
				new IPAField("CallDate", "callDate","Call Date", typeof(string)), 
				new IPAField("CallPrice", "callPrice","Call Price", typeof(string)), 
				new IPAField("CallType", "callType","Call Type", typeof(string)), 
				new IPAField("FicoAverage", "ficoAverage","FICO-Avg", typeof(string)), 
				new IPAField("Ficounk", "ficounk","FICO-Unk%", typeof(string)), 
				new IPAField("LtvAverage", "ltvAverage","LTV-Avg", typeof(string)), 
				new IPAField("Ltvunk", "ltvunk","LTV-Unk %", typeof(string)), 
				new IPAField("Occup2ndHome", "occup2ndHome","Occup-2nd Home%", typeof(string)), 
				new IPAField("OccupinvestProp", "occupinvestProp","Occup-Invest Prop%", typeof(string)), 
				new IPAField("Occupowner", "occupowner","Occup-Owner%", typeof(string)), 
				new IPAField("Occupunk", "occupunk","Occup-Unk%", typeof(string)), 
				new IPAField("OrigLoanSize", "origLoanSize","Orig Loan Size", typeof(string)), 
				new IPAField("Purppurch", "purppurch","Purp-Purch%", typeof(string)), 
				new IPAField("Purprefi", "purprefi","Purp-Refi%", typeof(string)), 
				new IPAField("Purpunk", "purpunk","Purp-Unk%", typeof(string)), 
				new IPAField("Type1Unit", "type1Unit","Type-1 Unit%", typeof(string)), 
				new IPAField("Type24Unit", "type24Unit","Type-2-4 Unit%", typeof(string)), 
				new IPAField("Typeunk", "typeunk","Type-Unk%", typeof(string)), 
				new IPAField("CollIssuer", "collIssuer","Coll Issuer", typeof(string)), 
				new IPAField("CollSubType", "collSubType","Coll Sub Type", typeof(string)), 
				new IPAField("CollType", "collType","Coll Type", typeof(string)), 
				new IPAField("CntryBloc", "cntryBloc","Cntry Bloc", typeof(string)), 
				new IPAField("CountryCode2", "countryCode2","Cntry Code 2", typeof(string)), 
				new IPAField("CountryMarketType", "countryMarketType","Cntry Mkt Type", typeof(string)), 
				new IPAField("CoupFreq", "coupFreq","Coup Freq", typeof(double)), 
				new IPAField("CouponType", "couponType","Coupon Type", typeof(string)), 
				new IPAField("CoupDate", "coupDate","Coup Date", typeof(string)), 
				new IPAField("Cpr", "cpr","CPR%", typeof(string)), 
				new IPAField("1mCpr", "1mCpr","1M CPR%", typeof(string)), 
				new IPAField("3mCpr", "3mCpr","3M CPR%", typeof(string)), 
				new IPAField("6mCpr", "6mCpr","6M CPR%", typeof(string)), 
				new IPAField("1yCpr", "1yCpr","1Y CPR%", typeof(string)), 
				new IPAField("2yCpr", "2yCpr","2Y CPR%", typeof(string)), 
				new IPAField("CtdBasis", "ctdBasis","CTD Basis", typeof(string)), 
				new IPAField("CtdConversionFactor", "ctdConversionFactor","CTD Cnv Factor", typeof(string)), 
				new IPAField("CtdConversionPrice", "ctdConversionPrice","CTD Cnv Price", typeof(string)), 
				new IPAField("CtdEffectiveConvexityPar", "ctdEffectiveConvexityPar","CTD OAC-G/P", typeof(string)), 
				new IPAField("CtdEffectiveDurationPar", "ctdEffectiveDurationPar","CTD OAD-G/P", typeof(string)), 
				new IPAField("CtdIdentifier", "ctdIdentifier","CTD Identifier", typeof(string)), 
				new IPAField("CtdImpliedRepo", "ctdImpliedRepo","CTD Implied Repo", typeof(string)), 
				new IPAField("CtdLocalDuration", "ctdLocalDuration","CTD DTM-Loc", typeof(string)), 
				new IPAField("CtdModifiedDuration", "ctdModifiedDuration","CTD DTM-Semi", typeof(string)), 
				new IPAField("CtdPrice", "ctdPrice","CTD Price", typeof(string)), 
				new IPAField("CtdYieldToMaturity", "ctdYieldToMaturity","CTD YTM-Semi", typeof(string)), 
				new IPAField("Currency", "currency","Currency", typeof(string)), 
				new IPAField("CurrentBalance", "currentBalance","Curr Bal", typeof(string)), 
				new IPAField("Cusip9", "cusip9","CUSIP9", typeof(string)), 
				new IPAField("DatedDate", "datedDate","Dated Date", typeof(string)), 
				new IPAField("DayCount", "dayCount","Day Count", typeof(string)), 
				new IPAField("DaysDelay", "daysDelay","Days Delay", typeof(string)), 
				new IPAField("DaysToMat", "daysToMat","Days to Mat", typeof(string)), 
				new IPAField("DaysToStatedMat", "daysToStatedMat","Days to Stated Mat", typeof(string)), 
				new IPAField("DaysToReset", "daysToReset","Days to Reset", typeof(double)), 
				new IPAField("DebtType", "debtType","Debt Type", typeof(string)), 
				new IPAField("Dv01ToMaturityLocal", "dv01ToMaturityLocal","DV01M-Loc", typeof(double)), 
				new IPAField("Dv01ToWorstLocal", "dv01ToWorstLocal","DV01W-Loc", typeof(double)), 
				new IPAField("Dv01ToWorst", "dv01ToWorst","DV01W-Semi", typeof(double)), 
				new IPAField("EffectiveDurationReal", "effectiveDurationReal","OAD-Real", typeof(string)), 
				new IPAField("LiborParDuration", "liborParDuration","OAD-S/P", typeof(string)), 
				new IPAField("LiborSpotDuration", "liborSpotDuration","OAD-S/S", typeof(string)), 
				new IPAField("EffMaturity", "effMaturity","Eff Maturity", typeof(string)), 
				new IPAField("Maturity", "maturity","Eff Maturity Date", typeof(string)), 
				new IPAField("EffYield", "effYield","Eff Yield", typeof(double)), 
				new IPAField("ExchRatePerUsd", "exchRatePerUsd","Exch Rate", typeof(string)), 
				new IPAField("ExcoupDate", "excoupDate","Ex-Coup Date", typeof(string)), 
				new IPAField("Gspread", "gspread","G sprd", typeof(string)), 
				new IPAField("Gwac", "gwac","GWAC", typeof(double)), 
				new IPAField("Ispread", "ispread","I sprd", typeof(string)), 
				new IPAField("IndexRatioCurrent", "indexRatioCurrent","Index Ratio", typeof(double)), 
				new IPAField("IndexSpread", "indexSpread","Index Sprd", typeof(string)), 
				new IPAField("IndexValue", "indexValue","Index Value", typeof(string)), 
				new IPAField("InflAssump", "inflAssump","Infl Assump", typeof(string)), 
				new IPAField("KrLiborPar0", "krLiborPar0","KRD-6M-S/P", typeof(double)), 
				new IPAField("KrDurationPar1", "krDurationPar1","KRD-1Y-G/P", typeof(double)), 
				new IPAField("KrLiborPar1", "krLiborPar1","KRD-1Y-S/P", typeof(double)), 
				new IPAField("KrLiborPar2", "krLiborPar2","KRD-2Y-S/P", typeof(double)), 
				new IPAField("KrDurationPar3", "krDurationPar3","KRD-3Y-G/P", typeof(double)), 
				new IPAField("KrLiborPar3", "krLiborPar3","KRD-3Y-S/P", typeof(double)), 
				new IPAField("KrLiborPar4", "krLiborPar4","KRD-5Y-S/P", typeof(double)), 
				new IPAField("KrLiborPar5", "krLiborPar5","KRD-7Y-S/P", typeof(double)), 
				new IPAField("KrLiborPar6", "krLiborPar6","KRD-10Y-S/P", typeof(double)), 
				new IPAField("KrDurationPar7", "krDurationPar7","KRD-20Y-G/P", typeof(double)), 
				new IPAField("KrLiborPar7", "krLiborPar7","KRD-20Y-S/P", typeof(double)), 
				new IPAField("KrLiborPar8", "krLiborPar8","KRD-30Y-S/P", typeof(double)), 
				new IPAField("KrDurationPar9", "krDurationPar9","KRD-50Y-G/P", typeof(string)), 
				new IPAField("KrLiborPar9", "krLiborPar9","KRD-50Y-S/P", typeof(string)), 
				new IPAField("KeyRateParDuration", "keyRateParDuration","KRD Overall-G/P", typeof(string)), 
				new IPAField("MacaulayDurLocal", "macaulayDurLocal","MacDTM-Loc", typeof(double)), 
				new IPAField("MacDurationToWorstLocal", "macDurationToWorstLocal","MacDTW-Loc", typeof(double)), 
				new IPAField("MatchedTsyYld", "matchedTsyYld","Matched Tsy Yld", typeof(string)), 
				new IPAField("ModifiedDurationReal", "modifiedDurationReal","DTM-Real", typeof(string)), 
				new IPAField("DtwLocal", "dtwLocal","DTW-Loc", typeof(double)), 
				new IPAField("MnyMktYld", "mnyMktYld","Mny Mkt Yld", typeof(string)), 
				new IPAField("MtgeSprdDur", "mtgeSprdDur","Mtge Sprd Dur", typeof(string)), 
				new IPAField("Nwac", "nwac","NWAC", typeof(string)), 
				new IPAField("NextCouponDate", "nextCouponDate","Next Coup Date", typeof(string)), 
				new IPAField("Non144a", "non144a","Non-144A", typeof(string)), 
				new IPAField("Nonaccr", "nonaccr","Non-Accr", typeof(string)), 
				new IPAField("Npdur", "npdur","Non-Para Dur", typeof(string)), 
				new IPAField("ObligorName", "obligorName","Obligor", typeof(string)), 
				new IPAField("OidTaxStatus", "oidTaxStatus","OID Tax Status", typeof(string)), 
				new IPAField("OidYield", "oidYield","OID Yield", typeof(string)), 
				new IPAField("Oay", "oay","OAY", typeof(string)), 
				new IPAField("OptVal", "optVal","Opt Val ($)", typeof(string)), 
				new IPAField("OrigAmort", "origAmort","Orig Amort", typeof(string)), 
				new IPAField("OrigPsaBands", "origPsaBands","Orig PSA Bands", typeof(string)), 
				new IPAField("PoolType", "poolType","Pool Type", typeof(string)), 
				new IPAField("PrepaymentSpeed", "prepaymentSpeed","Prepay Speed", typeof(string)), 
				new IPAField("PrefundedEtmFlag", "prefundedEtmFlag","Pref/ETM", typeof(string)), 
				new IPAField("PrefDate", "prefDate","Pref Date", typeof(string)), 
				new IPAField("PrefPrice", "prefPrice","Pref Price", typeof(string)), 
				new IPAField("PriceConvention", "priceConvention","Price Conv", typeof(string)), 
				new IPAField("PricedtoDate", "pricedtoDate","Prc-to Date", typeof(string)), 
				new IPAField("PricedtoDateYrs", "pricedtoDateYrs","Prc-to Date (Yrs)", typeof(string)), 
				new IPAField("PriceFlag", "priceFlag","Prc Flag", typeof(string)), 
				new IPAField("PrcMeth", "prcMeth","Prc Meth", typeof(string)), 
				new IPAField("PrincipalFactor", "principalFactor","Princ Factor", typeof(double)), 
				new IPAField("PrincType", "princType","Princ Type", typeof(string)), 
				new IPAField("Psa", "psa","PSA%", typeof(string)), 
				new IPAField("IssuePsa", "issuePsa","Issue PSA%", typeof(string)), 
				new IPAField("1mPsa", "1mPsa","1M PSA%", typeof(string)), 
				new IPAField("3mPsa", "3mPsa","3M PSA%", typeof(string)), 
				new IPAField("6mPsa", "6mPsa","6M PSA%", typeof(string)), 
				new IPAField("1yPsa", "1yPsa","1Y PSA%", typeof(string)), 
				new IPAField("2yPsa", "2yPsa","2Y PSA%", typeof(string)), 
				new IPAField("PutPrice", "putPrice","Put Price", typeof(string)), 
				new IPAField("QualitySpreadDuration", "qualitySpreadDuration","Qual Sprd Dur", typeof(string)), 
				new IPAField("ResetFreq", "resetFreq","Reset Freq", typeof(string)), 
				new IPAField("Sector1", "sector1","Sector 1", typeof(string)), 
				new IPAField("Sector2", "sector2","Sector 2", typeof(string)), 
				new IPAField("Sector3", "sector3","Sector 3", typeof(string)), 
				new IPAField("Sector4", "sector4","Sector 4", typeof(string)), 
				new IPAField("SecCode", "secCode","Sec Code", typeof(string)), 
				new IPAField("SecurityType", "securityType","Security Type", typeof(string)), 
				new IPAField("SpreadConvexity", "spreadConvexity","Sprd Cnvx", typeof(double)), 
				new IPAField("SpreadConvexitySwap", "spreadConvexitySwap","Sprd Cnvx Swap", typeof(string)), 
				new IPAField("SpreadDurSwap", "spreadDurSwap","Sprd Dur Swap", typeof(string)), 
				new IPAField("SpreadPrice", "spreadPrice","Sprd Price", typeof(string)), 
				new IPAField("SprdToWst", "sprdToWst","Sprd to Wst", typeof(string)), 
				new IPAField("StartingBal", "startingBal","Starting Bal", typeof(string)), 
				new IPAField("State", "state","State", typeof(string)), 
				new IPAField("ConvexityLocal", "convexityLocal","CTM-Loc", typeof(double)), 
				new IPAField("Convexity", "convexity","CTM-Semi", typeof(double)), 
				new IPAField("ConvexityToWorstLocal", "convexityToWorstLocal","CTW-Loc", typeof(double)), 
				new IPAField("ConvexityToWorst", "convexityToWorst","CTW-Semi", typeof(double)), 
				new IPAField("TaxYield", "taxYield","Tax Yield", typeof(string)), 
				new IPAField("TaxYtw", "taxYtw","Tax YTW", typeof(string)), 
				new IPAField("FedExempt", "fedExempt","Fed Exempt", typeof(string)), 
				new IPAField("StateExempt", "stateExempt","State Exempt", typeof(string)), 
				new IPAField("TrCurrBal000", "trCurrBal000","Tr Curr Bal (000)", typeof(string)), 
				new IPAField("TrOrigBal000", "trOrigBal000","Tr Orig Bal (000)", typeof(string)), 
				new IPAField("TrType", "trType","Tr Type", typeof(string)), 
				new IPAField("Vega", "vega","Vega", typeof(string)), 
				new IPAField("Wala", "wala","WALA", typeof(double)), 
				new IPAField("WamMos", "wamMos","WAM (Mos)", typeof(string)), 
				new IPAField("WamYrs", "wamYrs","WAM (Yrs)", typeof(string)), 
				new IPAField("YieldReal", "yieldReal","Yield-Real", typeof(double)), 
				new IPAField("YieldRealLocal", "yieldRealLocal","Yield-Real Loc", typeof(string)), 
				new IPAField("YieldBeta", "yieldBeta","Yield Beta", typeof(double)), 
				new IPAField("YtwCallSink", "ytwCallSink","YTW Call/Sink", typeof(string)), 
				new IPAField("YtwDate", "ytwDate","YTW Date", typeof(string)), 
				new IPAField("YtwLocal", "ytwLocal","YTW-Loc", typeof(double)), 
				new IPAField("YieldWInflAssump", "yieldWInflAssump","Yield w/Infl Assump", typeof(string)), 
				new IPAField("ZspreadTsy", "zspreadTsy","Z sprd-G", typeof(double)), 
				new IPAField("ZspreadLib", "zspreadLib","Z sprd-S", typeof(double)), 
			};
		}
	}
}
