/*
 * Builds the parameter records for list-file, settings and market-data requests. List classes pass
 * a request code to their XLReadFile, XLUpdateFile, XLCreateFile or XLDeleteFile base and set Name
 * to choose the stored list. Their Add methods write items into Content, and their Remove methods
 * append items to Delete. Each TFlatRecordT record runs AutoInit in its constructor before it
 * writes any defaults. Each view struct reads a record's fields for a FlatHandle through one
 * static record instance, which its static constructor builds. The IPA settings writer and view
 * key values by property name through CallerMemberName, so both sides must keep matching names.
 */
using System;
using System.Text;
using CU.ShMem;
using System.Runtime.CompilerServices;

namespace DORLABEX.Base
{
	/// <summary>
	/// Removal request for the IPA default field list. Nothing is cleared directly: the names given
	/// to Remove go into the Delete array from XLDeleteFile.
	/// </summary>
	public class XLDeleteDefaultIPAFieldListParams : XLDeleteFile
	{
		/// <summary>
		/// Code 57 is the same one the default quote and Vallaria quote deletes use. Only Name tells
		/// these lists apart.
		/// </summary>
		public XLDeleteDefaultIPAFieldListParams() : base(57)
			{
				Name.Set("DefaultIPAFields");
			}
		/// <summary>
		/// Items are passed to Delete exactly as given, with no check here for duplicates or null
		/// entries; params lets callers pass one name or several.
		/// </summary>
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
	/// <summary>
	/// Read request for the IPA favorite list. The quote and Vallaria favorite reads also use code
	/// 48 and differ only in Name.
	/// </summary>
	public class XLReadFavoriteIPAFieldListParams : XLReadFile
	{
		public XLReadFavoriteIPAFieldListParams() : base(48)
			{
				Name.Set("FavoriteIPAFields");
			}
	}
	public class XLUpdateFavoriteIPAFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteIPAFieldListParams() : base(49)
			{
				Name.Set("FavoriteIPAFields");
			}
		/// <summary>
		/// Favorites store each item as a key with a FlatHandle.Null value, so only membership is
		/// recorded, unlike the frequent and recent lists, which store a counter. An empty call
		/// adds nothing; an explicit null array makes the foreach throw NullReferenceException.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
	/// <summary>
	/// Favorite removal uses code 50, which the quote favorite delete shares; Name alone selects
	/// the IPA list.
	/// </summary>
	public class XLDeleteFavoriteIPAFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteIPAFieldListParams() : base(50)
			{
				Name.Set("FavoriteIPAFields");
			}
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
	/// <summary>
	/// Frequent-list read, code 51, paired with the update below that uses code 52.
	/// </summary>
	public class XLReadFrequentIPAFieldListParams : XLReadFile
	{
		public XLReadFrequentIPAFieldListParams() : base(51)
			{
				Name.Set("FrequentIPAFields");
			}
	}
	public class XLUpdateFrequentIPAFieldListParams : XLUpdateFile
	{
		public XLUpdateFrequentIPAFieldListParams() : base(52)
			{
				Name.Set("FrequentIPAFields");
			}
		/// <summary>
		/// The values are doubles counting up from the entry count, which is read once before the
		/// loop and post-incremented. With 3 entries already in Content, Add("x","y") stores x as 3
		/// and y as 4.
		/// </summary>
		public void Add(params string[] items)
		{
			double index = Content.Count;
			foreach (var i in items)
				Content.Set(i, index++);
		}
	}
	/// <summary>
	/// Recent-list read, code 53, paired with the code 54 update below.
	/// </summary>
	public class XLReadRecentIPAFieldListParams : XLReadFile
	{
		public XLReadRecentIPAFieldListParams() : base(53)
			{
				Name.Set("RecentIPAFields");
			}
	}
	public class XLUpdateRecentIPAFieldListParams : XLUpdateFile
	{
		public XLUpdateRecentIPAFieldListParams() : base(54)
			{
				Name.Set("RecentIPAFields");
			}
		/// <summary>
		/// The values are longs and are pre-incremented, so they start one above the current count.
		/// With 3 entries, Add("x","y") stores x as 4 and y as 5, whereas the frequent list would
		/// give 3 and 4. The two lists differ in both value type and starting number.
		/// </summary>
		public void Add(params string[] items)
		{
			long index = Content.Count;
			foreach (var i in items)
				Content.Set(i, ++index);
		}
	}
	/// <summary>
	/// Snapshot request record with code 116. Its single field, IsSnapshot, defaults to true.
	/// </summary>
	public class XLIPAFieldListParams : TFlatRecordT<XLIPAFieldListParamsView>
	{
		public TScalar<bool> IsSnapshot;
		public XLIPAFieldListParams() : base(116)
		{
			AutoInit();
			// The default is written only after AutoInit has run; keep that order when adding
			// fields or defaults.
			IsSnapshot.Set(true);
		}
		/// <summary>
		/// ConstructView wraps whatever handle it is given, while GetView wraps this record's own
		/// handle from GetHandle.
		/// </summary>
		public override XLIPAFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLIPAFieldListParamsView(flatHandle);
		}
		public override XLIPAFieldListParamsView GetView()
		{
			return new XLIPAFieldListParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads an IPA field-list record located by myHandle. The struct holds only the handle. Each
	/// property asks the static ourRecord's matching field for a view at that handle.
	/// </summary>
	public struct XLIPAFieldListParamsView
	    {
	        private FlatHandle myHandle;
	        public XLIPAFieldListParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        /// <summary>
	        /// Built in the static constructor, so the first use of this view type also runs a full
	        /// XLIPAFieldListParams constructor, AutoInit and defaults included.
	        /// </summary>
	        static XLIPAFieldListParams ourRecord;
	        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	        static XLIPAFieldListParamsView()
	            {
	                ourRecord=new XLIPAFieldListParams();
	            }
	    }
	/// <summary>
	/// Read request for the configuration named "BNDA". The update class below sets the same Name,
	/// so both classes address the same settings.
	/// </summary>
	public class XLReadIPASettings : XLReadFileConfiguration
	{
		public XLReadIPASettings()
			{
				Name.Set("BNDA");
			}
	}
	/// <summary>
	/// Write-only settings update. Each property setter forwards its value to Set, which stores it
	/// in Content under the property's name.
	/// </summary>
	public class XLUpdateIPASettings : XLUpdateFileConfiguration
	{
		public XLUpdateIPASettings()
			{
				Name.Set("BNDA");
			}
		/// <summary>
		/// CallerMemberName fills name with the calling property, so setting Url stores the value
		/// under "Url". The string and bool values from the setters reach the FlatHandle parameter
		/// through conversions that must exist for this to compile.
		/// </summary>
		void Set(FlatHandle value, [CallerMemberName] string name=null)
			{
				Content.Set(name, value);
			}
		/// <summary>
		/// There are no getters. Reads go through TIPASettingsView, whose properties look up values
		/// by these same names.
		/// </summary>
		public string Url
			{
				set
					{
						Set(value);
					}
			}
		public string User
			{
				set
					{
						Set(value);
					}
			}
		public string Password
			{
				set
					{
						Set(value);
					}
			}
		/// <summary>
		/// OverrideSSO passes a bool, so its stored value goes through a bool-to-FlatHandle
		/// conversion, and the view reads it back with GetBool rather than GetString.
		/// </summary>
		public bool OverrideSSO
			{
				set
					{
						Set(value);
					}
			}
	}
	/// <summary>
	/// Typed reader over a TVarRecordView of IPA settings. Each property calls Get, which passes
	/// the property's own name to GetValue. Renaming a property here or in XLUpdateIPASettings
	/// without renaming the other breaks the lookup.
	/// </summary>
	public struct TIPASettingsView
	    {
	        private readonly TVarRecordView _params;
	        public string Url=>Get().GetString();
	        public string User=>Get().GetString();
	        public string Password=>Get().GetString();
	        public bool OverrideSSO=>Get().GetBool();
	        /// <summary>
	        /// The constructor is private, so instances come only from the implicit conversion from
	        /// TVarRecordView.
	        /// </summary>
	        private TIPASettingsView(TVarRecordView @params)
	            {
	                _params=@params;
	            }
	        TVarView Get([CallerMemberName] string property=null)
	            {
	                return _params.GetValue(property);
	            }
	        /// <summary>
	        /// The two implicit conversions let a TVarRecordView and this view stand in for each
	        /// other; the view just wraps the same TVarRecordView value.
	        /// </summary>
	        public static implicit operator TVarRecordView(TIPASettingsView @params)
	            {
	                return @params._params;
	            }
	        public static implicit operator TIPASettingsView(TVarRecordView @params)
	            {
	                return new TIPASettingsView(@params);
	            }
	    }
	/// <summary>
	/// Table request record with code 117. It implements IXLBaseParams by exposing the Base
	/// sub-record.
	/// </summary>
	public class XLIPATableParams : TFlatRecordT<XLIPATableParamsView>, IXLBaseParams
	{
		public TStringArray SymbolList;
		public TStringArray FieldList;
		public TStringArray IPAHeaderOrder;
		public TString Title;
		/// <summary>
		/// Exposed through Base. The constructor writes Precision and IsSnapshot through it, so it
		/// must be non-null once AutoInit returns.
		/// </summary>
		XLBaseParams myBase;
		public XLIPATableParams() : base(117)
		{
			AutoInit();
			// Defaults are Title "Bond Analytics", Precision 3 and IsSnapshot true. The snapshot
			// flag lives in Base, not in a field of this class.
			Title.Set("Bond Analytics");
			Base.Precision.Set(3);
			Base.IsSnapshot.Set(true);
		}
		public override XLIPATableParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLIPATableParamsView(flatHandle);
		}
		public override XLIPATableParamsView GetView()
		{
			return new XLIPATableParamsView(GetHandle());
		}
		public XLBaseParams Base=>myBase;
	}
	/// <summary>
	/// View over an IPA table record at myHandle. Base and every field are resolved through the
	/// static template record built in the static constructor.
	/// </summary>
	public struct XLIPATableParamsView : IXLBaseParamsView
	    {
	        private FlatHandle myHandle;
	        public XLIPATableParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLIPATableParams ourRecord;
	        public XLBaseParamsView Base=>ourRecord.Base.GetRecordItemView(myHandle);
	        public TStringArrayView SymbolList=>ourRecord.SymbolList.GetRecordItemView(myHandle);
	        public TStringArrayView FieldList=>ourRecord.FieldList.GetRecordItemView(myHandle);
	        public TStringArrayView IPAHeaderOrder=>ourRecord.IPAHeaderOrder.GetRecordItemView(myHandle);
	        /// <summary>
	        /// Reads through Base because the record has no IsSnapshot field of its own, so this
	        /// returns the same item as Base.IsSnapshot.
	        /// </summary>
	        public TScalarView<bool> IsSnapshot=>ourRecord.Base.IsSnapshot.GetRecordItemView(myHandle);
	        public TStringView Title=>ourRecord.Title.GetRecordItemView(myHandle);
	        static XLIPATableParamsView()
	            {
	                ourRecord=new XLIPATableParams();
	            }
	    }
	/// <summary>
	/// Single-cell market-depth request, code 140. Row is an int and no defaults are written after
	/// AutoInit.
	/// </summary>
	public class XLMarketDepthCellParams : TFlatRecordT<XLMarketDepthCellParamsView>
	{
		public TString Symbol;
		public TString Field;
		public TString MDType;
		public TString Side;
		public TScalar<int> Row;
		public XLMarketDepthCellParams() : base(140)
		{
			AutoInit();
		}
		public override XLMarketDepthCellParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLMarketDepthCellParamsView(flatHandle);
		}
		public override XLMarketDepthCellParamsView GetView()
		{
			return new XLMarketDepthCellParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Resolves each cell field for myHandle through the static template record.
	/// </summary>
	public struct XLMarketDepthCellParamsView
	    {
	        private FlatHandle myHandle;
	        public XLMarketDepthCellParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLMarketDepthCellParams ourRecord;
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TStringView Field=>ourRecord.Field.GetRecordItemView(myHandle);
	        public TStringView MDType=>ourRecord.MDType.GetRecordItemView(myHandle);
	        public TStringView Side=>ourRecord.Side.GetRecordItemView(myHandle);
	        public TScalarView<int> Row=>ourRecord.Row.GetRecordItemView(myHandle);
	        static XLMarketDepthCellParamsView()
	            {
	                ourRecord=new XLMarketDepthCellParams();
	            }
	    }
	/// <summary>
	/// Market-depth table request, code 144, carrying the shared Base settings.
	/// </summary>
	public class XLMarketDepthParams : TFlatRecordT<XLMarketDepthParamsView>, IXLBaseParams
	{
		XLBaseParams myBase;
		public TString Symbol;
		public TStringArray FieldList;
		public TString MDType;
		public TScalar<int> NumberOfRows;
		public XLMarketDepthParams() : base(144)
		{
			AutoInit();
			// Defaults are Precision 3 and 10 rows. Unlike the IPA table, this record leaves
			// Base.IsSnapshot unset.
			Base.Precision.Set(3);
			NumberOfRows.Set(10);
		}
		public override XLMarketDepthParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLMarketDepthParamsView(flatHandle);
		}
		public override XLMarketDepthParamsView GetView()
		{
			return new XLMarketDepthParamsView(GetHandle());
		}
		public XLBaseParams Base=>myBase;
	}
	/// <summary>
	/// View over a market-depth record. Base and the fields are read through ourRecord with
	/// myHandle.
	/// </summary>
	public struct XLMarketDepthParamsView : IXLBaseParamsView
	    {
	        private FlatHandle myHandle;
	        public XLMarketDepthParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLMarketDepthParams ourRecord;
	        public XLBaseParamsView Base=>ourRecord.Base.GetRecordItemView(myHandle);
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TStringView MDType=>ourRecord.MDType.GetRecordItemView(myHandle);
	        public TScalarView<int> NumberOfRows=>ourRecord.NumberOfRows.GetRecordItemView(myHandle);
	        public TStringArrayView FieldList=>ourRecord.FieldList.GetRecordItemView(myHandle);
	        static XLMarketDepthParamsView()
	            {
	                ourRecord=new XLMarketDepthParams();
	            }
	    }
	/// <summary>
	/// Market-depth types request, code 141. IsSnapshot defaults to true after AutoInit.
	/// </summary>
	public class XLMarketDepthTypesParams : TFlatRecordT<XLMarketDepthTypesParamsView>
	{
		public TString Symbol;
		public TScalar<bool> IsSnapshot;
		public XLMarketDepthTypesParams() : base(141)
		{
			AutoInit();
			IsSnapshot.Set(true);
		}
		public override XLMarketDepthTypesParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLMarketDepthTypesParamsView(flatHandle);
		}
		public override XLMarketDepthTypesParamsView GetView()
		{
			return new XLMarketDepthTypesParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads Symbol and IsSnapshot for myHandle through the static template record.
	/// </summary>
	public struct XLMarketDepthTypesParamsView
	    {
	        private FlatHandle myHandle;
	        public XLMarketDepthTypesParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLMarketDepthTypesParams ourRecord;
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TScalarView<bool> IsSnapshot=>ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	        static XLMarketDepthTypesParamsView()
	            {
	                ourRecord=new XLMarketDepthTypesParams();
	            }
	    }
	/// <summary>
	/// Option-chain search request, code 137, with two string fields and no defaults.
	/// </summary>
	public class XLOptionChainParams : TFlatRecordT<XLOptionChainParamsView>
	{
		public TString SearchString;
		public TString Type;
		public XLOptionChainParams() : base(137)
		{
			AutoInit();
		}
		public override XLOptionChainParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLOptionChainParamsView(flatHandle);
		}
		public override XLOptionChainParamsView GetView()
		{
			return new XLOptionChainParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads SearchString and Type for myHandle through ourRecord.
	/// </summary>
	public struct XLOptionChainParamsView
	    {
	        private FlatHandle myHandle;
	        public XLOptionChainParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLOptionChainParams ourRecord;
	        public TStringView SearchString=>ourRecord.SearchString.GetRecordItemView(myHandle);
	        public TStringView Type=>ourRecord.Type.GetRecordItemView(myHandle);
	        static XLOptionChainParamsView()
	            {
	                ourRecord=new XLOptionChainParams();
	            }
	    }
	/// <summary>
	/// Option board request, code 147, carrying the shared Base settings.
	/// </summary>
	public class XLOptionsParams : TFlatRecordT<XLOptionsParamsView>, IXLBaseParams
	{
		XLBaseParams myBase;
		public TString Title;
		public TString Symbol;
		public TString SymbolRoot;
		public TScalar<bool> IsStockOption;
		public TStringArray UnderlyingFields;
		public TStringArray Fields;
		public TScalar<int> NumberOfDisplayedOptions;
		public TScalar<bool> UseDefaultBSParameters;
		public TScalar<double> InterestRate;
		public TScalar<double> DividendRate;
		public TString OptionPriceField;
		public TString UnderlyingPriceField;
		public XLOptionsParams() : base(147)
		{
			AutoInit();
			// Defaults are 10 displayed options, default BS parameters on, both price fields
			// "Market", interest and dividend rates of 0.02 each, and Precision 3. IsStockOption,
			// Symbol, SymbolRoot and the field lists get no value here.
			Title.Set("Option Board");
			NumberOfDisplayedOptions.Set(10);
			UseDefaultBSParameters.Set(true);
			OptionPriceField.Set("Market");
			UnderlyingPriceField.Set("Market");
			InterestRate.Set(0.02);
			DividendRate.Set(0.02);
			Base.Precision.Set(3);
		}
		public override XLOptionsParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLOptionsParamsView(flatHandle);
		}
		public override XLOptionsParamsView GetView()
		{
			return new XLOptionsParamsView(GetHandle());
		}
		/// <summary>
		/// Has the same effect as calling IsStockOption.Set directly.
		/// </summary>
		public void SetIsStockOption(bool isStock)
		{
			IsStockOption.Set(isStock);
		}
		public XLBaseParams Base=>myBase;
	}
	/// <summary>
	/// View over an option board record. Every property, Base included, resolves its field for
	/// myHandle through ourRecord.
	/// </summary>
	public struct XLOptionsParamsView : IXLBaseParamsView
	    {
	        private FlatHandle myHandle;
	        public XLOptionsParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLOptionsParams ourRecord;
	        public XLBaseParamsView Base=>ourRecord.Base.GetRecordItemView(myHandle);
	        public TStringView Title=>ourRecord.Title.GetRecordItemView(myHandle);
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TStringView SymbolRoot=>ourRecord.SymbolRoot.GetRecordItemView(myHandle);
	        public TScalarView<bool> IsStockOption=>ourRecord.IsStockOption.GetRecordItemView(myHandle);
	        public TStringArrayView UnderlyingFields=>ourRecord.UnderlyingFields.GetRecordItemView(myHandle);
	        public TStringArrayView Fields=>ourRecord.Fields.GetRecordItemView(myHandle);
	        public TScalarView<int> NumberOfDisplayedOptions=>ourRecord.NumberOfDisplayedOptions.GetRecordItemView(myHandle);
	        public TScalarView<bool> UseDefaultBSParameters=>ourRecord.UseDefaultBSParameters.GetRecordItemView(myHandle);
	        public TScalarView<double> InterestRate=>ourRecord.InterestRate.GetRecordItemView(myHandle);
	        public TScalarView<double> DividendRate=>ourRecord.DividendRate.GetRecordItemView(myHandle);
	        public TStringView OptionPriceField=>ourRecord.OptionPriceField.GetRecordItemView(myHandle);
	        public TStringView UnderlyingPriceField=>ourRecord.UnderlyingPriceField.GetRecordItemView(myHandle);
	        static XLOptionsParamsView()
	            {
	                ourRecord=new XLOptionsParams();
	            }
	    }
	/// <summary>
	/// Option strike request, code 138, addressed by Symbol and an int Index.
	/// </summary>
	public class XLOptionStrikeParams : TFlatRecordT<XLOptionStrikeParamsView>
	{
		public TString Symbol;
		public TScalar<int> Index;
		public XLOptionStrikeParams() : base(138)
		{
			AutoInit();
		}
		public override XLOptionStrikeParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLOptionStrikeParamsView(flatHandle);
		}
		public override XLOptionStrikeParamsView GetView()
		{
			return new XLOptionStrikeParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads Symbol and Index for myHandle through the static template record.
	/// </summary>
	public struct XLOptionStrikeParamsView
	    {
	        private FlatHandle myHandle;
	        public XLOptionStrikeParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLOptionStrikeParams ourRecord;
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TScalarView<int> Index=>ourRecord.Index.GetRecordItemView(myHandle);
	        static XLOptionStrikeParamsView()
	            {
	                ourRecord=new XLOptionStrikeParams();
	            }
	    }
	/// <summary>
	/// Option symbol request, code 139. Price is held as a TString, not a number.
	/// </summary>
	public class XLOptionSymbolParams : TFlatRecordT<XLOptionSymbolParamsView>
	{
		public TString Symbol;
		public TString Type;
		public TString Price;
		public XLOptionSymbolParams() : base(139)
		{
			AutoInit();
		}
		public override XLOptionSymbolParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLOptionSymbolParamsView(flatHandle);
		}
		public override XLOptionSymbolParamsView GetView()
		{
			return new XLOptionSymbolParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads the three string fields for myHandle through ourRecord.
	/// </summary>
	public struct XLOptionSymbolParamsView
	    {
	        private FlatHandle myHandle;
	        public XLOptionSymbolParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLOptionSymbolParams ourRecord;
	        public TStringView Symbol=>ourRecord.Symbol.GetRecordItemView(myHandle);
	        public TStringView Type=>ourRecord.Type.GetRecordItemView(myHandle);
	        public TStringView Price=>ourRecord.Price.GetRecordItemView(myHandle);
	        static XLOptionSymbolParamsView()
	            {
	                ourRecord=new XLOptionSymbolParams();
	            }
	    }
	/// <summary>
	/// Quote field autocomplete request, code 68. MaxNumberOfSuggestions defaults to 10.
	/// </summary>
	public class XLQuoteFieldAutoCompleteParams : TFlatRecordT<XLQuoteFieldAutoCompleteParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
		public XLQuoteFieldAutoCompleteParams() : base(68)
		{
			AutoInit();
			MaxNumberOfSuggestions.Set(10);
		}
		public override XLQuoteFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLQuoteFieldAutoCompleteParamsView(flatHandle);
		}
		public override XLQuoteFieldAutoCompleteParamsView GetView()
		{
			return new XLQuoteFieldAutoCompleteParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads Keyword and MaxNumberOfSuggestions for myHandle through ourRecord.
	/// </summary>
	public struct XLQuoteFieldAutoCompleteParamsView
	    {
	        private FlatHandle myHandle;
	        public XLQuoteFieldAutoCompleteParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLQuoteFieldAutoCompleteParams ourRecord;
	        public TStringView Keyword=>ourRecord.Keyword.GetRecordItemView(myHandle);
	        public TScalarView<int> MaxNumberOfSuggestions=>ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
	        static XLQuoteFieldAutoCompleteParamsView()
	            {
	                ourRecord=new XLQuoteFieldAutoCompleteParams();
	            }
	    }
	/// <summary>
	/// These values match the Name literals in the quote list classes below. Those classes repeat
	/// the strings as literals instead of referring to the constants, so both must change together.
	/// </summary>
	public class XLQuoteFieldDFFRListParams
	{
		public const string DEFAULT_QUOTE_FIELD_LIST_FILE="DefaultQuoteFields";
		public const string FAVORITE_QUOTE_FIELD_LIST_FILE="FavoriteQuoteFields";
		public const string FREQUENT_QUOTE_FIELD_LIST_FILE="FrequentQuoteFields";
		public const string RECENT_QUOTE_FIELD_LIST_FILE="RecentQuoteFields";
	}
	/// <summary>
	/// Codes 48 to 57 are shared across the IPA, quote and Vallaria quote list families. Only Name picks
	/// the list, so a wrong name silently targets another family's list.
	/// </summary>
	public class XLReadDefaultQuoteFieldListParams : XLReadFile
	{
		public XLReadDefaultQuoteFieldListParams() : base(55)
			{
				Name.Set("DefaultQuoteFields");
			}
	}
	/// <summary>
	/// The default quote list is built with XLCreateFile, code 56, rather than an update request.
	/// </summary>
	public class XLCreateDefaultQuoteFieldListParams : XLCreateFile
	{
		public XLCreateDefaultQuoteFieldListParams() : base(56)
			{
				Name.Set("DefaultQuoteFields");
			}
		/// <summary>
		/// As with favorites, each item becomes a key with a FlatHandle.Null value, so only the
		/// names matter.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
	/// <summary>
	/// Default quote removal, code 57, shared with the IPA and Vallaria default deletes.
	/// </summary>
	public class XLDeleteDefaultQuoteFieldListParams : XLDeleteFile
	{
		public XLDeleteDefaultQuoteFieldListParams() : base(57)
			{
				Name.Set("DefaultQuoteFields");
			}
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
	/// <summary>
	/// Favorite quote read, code 48. Only "FavoriteQuoteFields" separates it from the IPA and
	/// Vallaria reads.
	/// </summary>
	public class XLReadFavoriteQuoteFieldListParams : XLReadFile
	{
		public XLReadFavoriteQuoteFieldListParams() : base(48)
			{
				Name.Set("FavoriteQuoteFields");
			}
	}
	public class XLUpdateFavoriteQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteQuoteFieldListParams() : base(49)
			{
				Name.Set("FavoriteQuoteFields");
			}
		/// <summary>
		/// Each item is stored with a FlatHandle.Null value; an explicit null array makes the
		/// foreach throw.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
	/// <summary>
	/// Favorite quote removal; items accumulate in Delete as passed.
	/// </summary>
	public class XLDeleteFavoriteQuoteFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteQuoteFieldListParams() : base(50)
			{
				Name.Set("FavoriteQuoteFields");
			}
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
	/// <summary>
	/// Frequent quote read, code 51.
	/// </summary>
	public class XLReadFrequentQuoteFieldListParams : XLReadFile
	{
		public XLReadFrequentQuoteFieldListParams() : base(51)
			{
				Name.Set("FrequentQuoteFields");
			}
	}
	public class XLUpdateFrequentQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateFrequentQuoteFieldListParams() : base(52)
			{
				Name.Set("FrequentQuoteFields");
			}
		/// <summary>
		/// Works like the IPA frequent list: double values starting at the current count. For
		/// example, 0 entries and Add("a","b") give a as 0 and b as 1.
		/// </summary>
		public void Add(params string[] items)
		{
			double index = Content.Count;
			foreach (var i in items)
				Content.Set(i, index++);
		}
	}
	/// <summary>
	/// Recent quote read, code 53.
	/// </summary>
	public class XLReadRecentQuoteFieldListParams : XLReadFile
	{
		public XLReadRecentQuoteFieldListParams() : base(53)
			{
				Name.Set("RecentQuoteFields");
			}
	}
	public class XLUpdateRecentQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateRecentQuoteFieldListParams() : base(54)
			{
				Name.Set("RecentQuoteFields");
			}
		/// <summary>
		/// Works like the IPA recent list: long values starting one above the current count. For
		/// example, 0 entries and Add("a","b") give a as 1 and b as 2.
		/// </summary>
		public void Add(params string[] items)
		{
			long index = Content.Count;
			foreach (var i in items)
				Content.Set(i, ++index);
		}
	}
	/// <summary>
	/// Vallaria quote field autocomplete request, code 103. MaxNumberOfSuggestions defaults to 10,
	/// as in the quote version.
	/// </summary>
	public class XLVallariaQuoteFieldAutoCompleteParams : TFlatRecordT<XLVallariaQuoteFieldAutoCompleteParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
		public XLVallariaQuoteFieldAutoCompleteParams() : base(103)
		{
			AutoInit();
			MaxNumberOfSuggestions.Set(10);
		}
		public override XLVallariaQuoteFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaQuoteFieldAutoCompleteParamsView(flatHandle);
		}
		public override XLVallariaQuoteFieldAutoCompleteParamsView GetView()
		{
			return new XLVallariaQuoteFieldAutoCompleteParamsView(GetHandle());
		}
	}
	/// <summary>
	/// Reads Keyword and MaxNumberOfSuggestions for myHandle through ourRecord.
	/// </summary>
	public struct XLVallariaQuoteFieldAutoCompleteParamsView
	    {
	        private FlatHandle myHandle;
	        public XLVallariaQuoteFieldAutoCompleteParamsView(FlatHandle flatHandle)
	            {
	                this.myHandle=flatHandle;
	            }
	        static XLVallariaQuoteFieldAutoCompleteParams ourRecord;
	        public TStringView Keyword=>ourRecord.Keyword.GetRecordItemView(myHandle);
	        public TScalarView<int> MaxNumberOfSuggestions=>ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
	        static XLVallariaQuoteFieldAutoCompleteParamsView()
	            {
	                ourRecord=new XLVallariaQuoteFieldAutoCompleteParams();
	            }
	    }
	/// <summary>
	/// These constants must equal the literal Vallaria Name strings used below.
	/// </summary>
	public class XLVallariaQuoteFieldDFFRListParams
	{
		public const string DEFAULT_VALLARIA_QUOTE_FIELD_LIST_FILE="DefaultVallariaQuoteFields";
		public const string FAVORITE_VALLARIA_QUOTE_FIELD_LIST_FILE="FavoriteVallariaQuoteFields";
		public const string FREQUENT_VALLARIA_QUOTE_FIELD_LIST_FILE="FrequentVallariaQuoteFields";
		public const string RECENT_VALLARIA_QUOTE_FIELD_LIST_FILE="RecentVallariaQuoteFields";
	}
	/// <summary>
	/// Default Vallaria read, code 55, shared with the default quote read.
	/// </summary>
	public class XLReadDefaultVallariaQuoteFieldListParams : XLReadFile
	{
		public XLReadDefaultVallariaQuoteFieldListParams() : base(55)
			{
				Name.Set("DefaultVallariaQuoteFields");
			}
	}
	/// <summary>
	/// Code 56 is shared with the quote default create. The Name "DefaultVallariaQuoteFields" keeps the
	/// two apart.
	/// </summary>
	public class XLCreateDefaultVallariaQuoteFieldListParams : XLCreateFile
	{
		public XLCreateDefaultVallariaQuoteFieldListParams() : base(56)
			{
				Name.Set("DefaultVallariaQuoteFields");
			}
		/// <summary>
		/// Adds each item as a key with a FlatHandle.Null value, so the created list holds names
		/// only.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
	/// <summary>
	/// Default Vallaria removal, code 57. Names go into Delete as given.
	/// </summary>
	public class XLDeleteDefaultVallariaQuoteFieldListParams : XLDeleteFile
	{
		public XLDeleteDefaultVallariaQuoteFieldListParams() : base(57)
			{
				Name.Set("DefaultVallariaQuoteFields");
			}
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
	/// <summary>
	/// Favorite Vallaria read, code 48.
	/// </summary>
	public class XLReadFavoriteVallariaQuoteFieldListParams : XLReadFile
	{
		public XLReadFavoriteVallariaQuoteFieldListParams() : base(48)
			{
				Name.Set("FavoriteVallariaQuoteFields");
			}
	}
	public class XLUpdateFavoriteVallariaQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteVallariaQuoteFieldListParams() : base(49)
			{
				Name.Set("FavoriteVallariaQuoteFields");
			}
		/// <summary>
		/// Each item is stored with a FlatHandle.Null value under the "FavoriteVallariaQuoteFields"
		/// list, the same way as the IPA and quote favorites.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
}
