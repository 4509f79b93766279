using System;
using System.Collections.Generic;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace ValraTix
{

    /// <summary>
    /// ZEAttributeBasedAlias for Curve related data
    /// </summary>
    public class ZECurveAlias : ZEAttributeBasedAlias
    {
	/// <summary>
	/// DataSource Value for Curve
	/// </summary>
	public static readonly LabelValue CURVE_DATA_SOURCE = new LabelValue("Curve", "Curve");

	/// <summary>
	/// Report Code Value for curve
	/// </summary>
	public static readonly LabelValue CURVE_DATA_REPORT = new LabelValue("Curve Data", "CURVE_DATA_V");
	/// <summary>
	/// Observation value for curve data.
	/// </summary>
	public static readonly LabelValue CURVE_VALUE_OBSERVATION = new LabelValue("Curve Value", "CURVE_VALUE");

	/// <summary>
	/// Supported Data Sources
	/// </summary>
	public static readonly List<LabelValue> CURVE_DATA_SOURCES = new List<LabelValue> { ZECurveAlias.CURVE_DATA_SOURCE };

	/// <summary>
	/// Supported Report names
	/// </summary>
	public static readonly List<LabelValue> CURVE_DATA_REPORTS = new List<LabelValue> { ZECurveAlias.CURVE_DATA_REPORT };

	/// <summary>
	/// Symbol for the curve (like ZECONT1. As they are the same as symbol).
	/// </summary>
	public static readonly string CURVE_SYMBOL_PROPERTY = "fs_symbol";

	/// <summary>
	/// Description for curve
	/// </summary>
	public static readonly string CURVE_DESC_PROPERTY = "fs_desc";

	/// <summary>
	/// Property code for curve name (not symbol)
	/// </summary>
	public static readonly LabelValue CURVE_NAME = new LabelValue("Curve Name", "CURVE_NAME");

	/// <summary>
	/// Contract Month for curve specific curve
	/// </summary>
	public static readonly LabelValue CONTRACT_MONTH = new LabelValue("Contract Month", "CONTRACT_MONTH");

	/// <summary>
	/// Contract Year for curve specific curve
	/// </summary>
	public static readonly LabelValue CONTRACT_YEAR = new LabelValue("Contract Year", "CONTRACT_YEAR");

	/// <summary>
	/// Curve Type (Contract Specific/Continuation)
	/// </summary>
	public static readonly LabelValue CURVE_TYPE = new LabelValue("Curve Type", "CURVE_TYPE_NAME");

	/// <summary>
	/// Curve group (Energy group etc)
	/// </summary>
	public static readonly LabelValue CURVE_GROUP = new LabelValue("Curve Group", "groups");

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="kit">kit</param>
	public ZECurveAlias(JalriVia kit) : base(kit)
	{
	}

	/// <summary>
	/// Copy constructor
	/// </summary>
	/// <param name="alias">alias to copy</param>
	public ZECurveAlias(ZECurveAlias alias) : base(alias)
	{
	}

	/// <summary>
	/// Constructs a new ZECurveAliasDownloader
	/// </summary>
	/// <returns>new ZECurveAliasDownloader</returns>
	protected internal override PrileZaDownloader CreateAliasDownloader()
	{
	    // The downloader built here is the one RequestCurveData casts back to
	    // ZECurveAliasDownloader.
	    return new ZECurveAliasDownloader(myKit, this);
	}


	/// <summary>
	/// Request timeseries for a range of dates
	/// </summary>
	/// <param name="from">from</param>
	/// <param name="to">to</param>
	/// <returns>request id</returns>
	public virtual int RequestCurveData(DateTime from, DateTime to)
	{
	    // The cast throws if a subclass replaced the downloader with another type.
	    return ((ZECurveAliasDownloader)myDownloader).RequestData(from, to);
	}

	public override string ToString()
	{
	    // Null and empty descriptions both fall back to the bare symbol name.
	    if (Description != null && !(Description.Equals("")))
	    {
		return SymbolName + " - " + Description;
	    }
	    else
	    {
		return SymbolName;
	    }
	}
    }
}
