/*
 * Maps each field set id to a full list of available columns and a shorter default list, both
 * filled once in the static constructor. GetFields and GetDefaultFields look an id up and return
 * an empty list for ids with no entry, such as SET_UNDEFINED. The stored lists themselves are
 * returned, not copies, so a caller that changes one changes it for every later caller. All of
 * these lists hold PRICE as a single column; MarketDepthFields.ConvertToDisplayFields later splits
 * it into bid and ask columns.
 */
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{
	/// <summary>
	/// <p>Title: MarketDepthFieldSets</p>
	/// <p>Description: Contains the field sets shown in MarketDepthControllers</p>
	/// </summary>
	public class MarketDepthFieldSets
	{

	  /// <summary>
	  /// No dictionary entry exists for this id, so both lookups return an empty list for it.
	  /// </summary>
	  public const int SET_UNDEFINED = -1;

	  public const int SET_TOTALVIEW = 0;
	  public const int SET_LEVEL2 = 1;
	  public const int SET_TSXBOOK = 2;
	  public const int SET_NYOB = 3;
	  public const int SET_ARCA = 4;
	  public const int SET_TSXBOOK_MBB = 5;
	  public const int SET_PINK_SHEET = 6;
	  public const int SET_REGIONALS = 7;

	  /// <summary>
	  /// Equals the number of set ids, 0 through 7, that the static constructor fills.
	  /// </summary>
	  public static int SET_COUNT = 8;

	  /// <summary>
	  /// Holds the columns shown by default for each set, keyed by the same ids as fields.
	  /// </summary>
	  private static Dictionary<int, List<MarketDepthField>> defaults = new Dictionary<int, List<MarketDepthField>>();

	  private static Dictionary<int, List<MarketDepthField>> fields = new Dictionary<int, List<MarketDepthField>>();

	  static MarketDepthFieldSets()
	  {
			// The full column list for each set; only TOTALVIEW and TSXBOOK include ORDER_ID and
			// EXCHANGE_ID.
			fields[SET_TOTALVIEW] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE, MarketDepthFields.ORDER_ID, MarketDepthFields.EXCHANGE_ID, MarketDepthFields.ORDERS};
			fields[SET_TSXBOOK] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.ORDER_ID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE, MarketDepthFields.EXCHANGE_ID};
			fields[SET_LEVEL2] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE};
			fields[SET_NYOB] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE};
			fields[SET_ARCA] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE};
			fields[SET_TSXBOOK_MBB] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.ORDERS, MarketDepthFields.PRICE, MarketDepthFields.SIZE};
			fields[SET_PINK_SHEET] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE};
			fields[SET_REGIONALS] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME, MarketDepthFields.DATE};

			defaults[SET_TOTALVIEW] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			defaults[SET_TSXBOOK] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			defaults[SET_LEVEL2] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			defaults[SET_NYOB] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			defaults[SET_ARCA] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			// The TSXBOOK_MBB default matches its full list, with ORDERS and no TIME; every other
			// default is MMID, PRICE, SIZE, TIME.
			defaults[SET_TSXBOOK_MBB] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.ORDERS, MarketDepthFields.PRICE, MarketDepthFields.SIZE};
			defaults[SET_PINK_SHEET] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
			defaults[SET_REGIONALS] = new List<MarketDepthField>() {MarketDepthFields.MMID, MarketDepthFields.PRICE, MarketDepthFields.SIZE, MarketDepthFields.TIME};
	  }

	  public static List<MarketDepthField> GetFields(int fieldSetId)
	  {
		List<MarketDepthField> fList;
		// TryGetValue leaves fList null for a missing id, so the ?? turns that case into a new
		// empty list instead of null.
		fields.TryGetValue(fieldSetId, out fList);
		return fList ?? new List<MarketDepthField>(0);
	  }

	  public static List<MarketDepthField> GetDefaultFields(int fieldSetId)
	  {
		List<MarketDepthField> fList;
		defaults.TryGetValue(fieldSetId, out fList);
		return fList ?? new List<MarketDepthField>(0);
	  }
	}
}
