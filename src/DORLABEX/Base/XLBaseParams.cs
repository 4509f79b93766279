/*
 * Defines a settings record covering output cell, display options, precision, date and time
 * formats, snapshot flag and client id, together with a view over a FlatHandle and a builder that
 * holds the same settings as plain fields. Data moves from a record or view into the builder
 * through ReadFrom, and back through WriteTo or Construct. This lets callers edit settings as
 * ordinary values and then write them to a fresh record.
 */
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using CU;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLBaseParams : TFlatRecordT<XLBaseParamsView>, IXLBaseParams
	{
		public TString OutputCell;
		public TString ClearArray;
		public TScalar<bool> UseReference;
		public TScalar<bool> ShowNA;
		public TScalar<bool> ShowZero;
		public TString NullDisplay;
		public TScalar<bool> EmptySymbolAndField;
		public TEnum<EPlotDirection> Plot;
		public TScalar<bool> VerticalAsDefault;

		public TScalar<bool> UsePrecision;
		public TScalar<int> Precision;

		public TString DateFormat;
		public TString TimeFormat;
		public TScalar<bool> IsSnapshot;
		public TString ClientID;



		public XLBaseParams() : base(8)
		{
			AutoInit();
			// These defaults are set after AutoInit, which the fields need first.
			// XLBaseParamsBuilder.Clear uses different values: null formats, Precision 0 and
			// UseReference false.
			DateFormat.Value = "mm/dd/yyyy";
			TimeFormat.Value = "hh:mm:ss";
			Precision.Value = -1;
			UseReference.Value = true;
		}

		/// <summary>
		/// A plain settings record is its own base, so code written against IXLBaseParams reaches
		/// these fields directly.
		/// </summary>
		XLBaseParams IXLBaseParams.Base => this;

		public override XLBaseParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLBaseParamsView(flatHandle);
		}

		public override XLBaseParamsView GetView()
		{
			return new XLBaseParamsView(GetHandle(false));
		}

		/// <summary>
		/// Follows the GetRecordItemView pattern that the field types use, resolving the record
		/// link at handle first, so these settings can be read as an item of a parent record.
		/// </summary>
		public XLBaseParamsView GetRecordItemView(FlatHandle handle)
		{
			return new XLBaseParamsView(ResolveRecordLinkHandle(handle));
		}

		static XLBaseParams()
		{
			new XLBaseParamsView(FlatHandle.Null);
		}

		public override string ToString()
		{
			StrWriter sw = new StrWriter();
			Save(sw);
			return sw.ToString();
		}
	}

	public struct XLBaseParamsView : IXLBaseParamsView
	{
		/// <summary>
		/// Uses a field initializer instead of the static constructor the other view types use. The
		/// prototype supplies field objects that the properties bind to myHandle.
		/// </summary>
		static XLBaseParams ourRecord = new XLBaseParams();
		private FlatHandle myHandle;

		public XLBaseParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		XLBaseParamsView IXLBaseParamsView.Base => this;

		public TStringView OutputCell { get { return ourRecord.OutputCell.GetRecordItemView(myHandle); } }
		public TStringView ClearArray { get { return ourRecord.ClearArray.GetRecordItemView(myHandle); } }
		public TScalarView<bool> UseReference { get { return ourRecord.UseReference.GetRecordItemView(myHandle); } }
		public TScalarView<bool> ShowNA { get { return ourRecord.ShowNA.GetRecordItemView(myHandle); } }
		public TScalarView<bool> ShowZero { get { return ourRecord.ShowZero.GetRecordItemView(myHandle); } }
		public TStringView NullDisplay { get { return ourRecord.NullDisplay.GetRecordItemView(myHandle); } }
		public TEnumView<EPlotDirection> Plot { get { return ourRecord.Plot.GetRecordItemView(myHandle); } }
		public TScalarView<bool> VerticalAsDefault { get { return ourRecord.VerticalAsDefault.GetRecordItemView(myHandle); } }

		public TScalarView<bool> UsePrecision { get { return ourRecord.UsePrecision.GetRecordItemView(myHandle); } }
		public TScalarView<int> Precision { get { return ourRecord.Precision.GetRecordItemView(myHandle); } }

		public TStringView DateFormat { get { return ourRecord.DateFormat.GetRecordItemView(myHandle); } }
		public TStringView TimeFormat { get { return ourRecord.TimeFormat.GetRecordItemView(myHandle); } }

		public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
		public TStringView ClientID { get { return ourRecord.ClientID.GetRecordItemView(myHandle); } }

		/// <summary>
		/// Passes myHandle so the text describes the viewed data, not the shared prototype's own
		/// values.
		/// </summary>
		public override string ToString()
		{
			return ourRecord.ToString(myHandle);
		}
	}

	/// <summary>
	/// Holds the settings as ordinary .NET values. EmptySymbolAndField has no counterpart here, so
	/// ReadFrom ignores it and WriteTo leaves it unchanged. NullDisplayOptions maps to the record's
	/// NullDisplay field.
	/// </summary>
	public class XLBaseParamsBuilder
	{
		public string OutputCell;
		public string ClearArray;
		public bool UseReference;
		public bool ShowNA;
		public bool ShowZero;
		public string NullDisplayOptions;
		public EPlotDirection Plot;
		public bool VerticalAsDefault;
		public bool UsePrecision;

		public int Precision;

		public string DateFormat;
		public string TimeFormat;
		public bool IsSnapshot;
		public string ClientID;

		/// <summary>
		/// Resets to .NET defaults plus Horizontal, not to the record constructor's defaults.
		/// Construct after Clear therefore yields null DateFormat and TimeFormat, Precision 0 and
		/// UseReference false.
		/// </summary>
		public void Clear()
		{
			OutputCell = null;
			ClearArray = null;
			UseReference = false;
			ShowNA = false;
			ShowZero = false;
			NullDisplayOptions = null;
			Plot = EPlotDirection.Horizontal;
			VerticalAsDefault = false;
			UsePrecision = false;
			Precision = 0;
			DateFormat = null;
			TimeFormat = null;
			IsSnapshot = false;
			ClientID = null;
		}

		public void ReadFrom(XLBaseParamsView p) 
		{
			OutputCell = p.OutputCell.Value; 
			ClearArray = p.ClearArray.Value; 
			UseReference = p.UseReference.Value; 
			ShowNA = p.ShowNA.Value; 
			ShowZero = p.ShowZero.Value; 
			NullDisplayOptions = p.NullDisplay.Value; 
			Plot = p.Plot.Value; 
			VerticalAsDefault = p.VerticalAsDefault.Value; 
			UsePrecision = p.UsePrecision.Value; 
			Precision = p.Precision.Value; 
			DateFormat = p.DateFormat.Value; 
			TimeFormat = p.TimeFormat.Value; 
			IsSnapshot = p.IsSnapshot.Value; 
			ClientID = p.ClientID.Value; 
		}

		/// <summary>
		/// Goes through the record's own view so both overloads share one field mapping.
		/// </summary>
		public void ReadFrom(XLBaseParams p) 
		{
			ReadFrom(p.GetView()); 
		}

		/// <summary>
		/// Overwrites every mapped field, null strings included, so no earlier value of these
		/// fourteen fields survives.
		/// </summary>
		public void WriteTo(XLBaseParams p) 
		{
			p.OutputCell.Value = OutputCell;
			p.ClearArray.Value = ClearArray;
			p.UseReference.Value = UseReference;
			p.ShowNA.Value = ShowNA;
			p.ShowZero.Value = ShowZero;
			p.NullDisplay.Value = NullDisplayOptions;
			p.Plot.Value = Plot;
			p.VerticalAsDefault.Value = VerticalAsDefault;
			p.UsePrecision.Value = UsePrecision;
			p.Precision.Value = Precision;
			p.DateFormat.Value = DateFormat;
			p.TimeFormat.Value = TimeFormat;
			p.IsSnapshot.Value = IsSnapshot;
			p.ClientID.Value = ClientID;
 
		}

		/// <summary>
		/// WriteTo replaces the new record's constructor defaults. For example, a builder with
		/// Precision 2 and a null DateFormat yields Precision 2 and a null DateFormat, not -1 and
		/// mm/dd/yyyy.
		/// </summary>
		public XLBaseParams Construct()
		{
			XLBaseParams p = new XLBaseParams();
			WriteTo(p);
			return p;
		}
	}
}
