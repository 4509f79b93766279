/*
 * Lays out a bid/ask depth table for one symbol. The header area has the symbol cell and then a
 * row of field labels repeated twice, bid half then ask half. Below it come NumberOfRows data rows
 * of per-cell formulas. A field named price is labelled Bid on the left half and Ask on the right,
 * and during parsing any field named bid becomes Price. GetColumnHeaders and GetRowHeaders only
 * report sizes and return no cells, because the overridden FillColumnHeaders builds the header
 * blocks itself and FillRowHeaders adds none. Write stores field definitions that
 * TryGetFieldDefinition reads during the base write.
 */
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using static XL.Common.XLUdfInfo;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
	public class MarketDepthXL : BaseXlUsingDlParams<XLMarketDepthParams, XLMarketDepthParamsView>
	{
		public const int DEFAULT_MARKETDEPTH_PRECESION = 3;

		/// <summary>
		/// Each Write call replaces this and TryGetFieldDefinition reads it. It stays null until a
		/// Write supplies definitions.
		/// </summary>
		private volatile IDictionary<string, IFieldInfo> _fieldDefinitions;
		protected override bool IsSnapshotDefault => false;

		protected override bool IsSnapshotFixed => true;

		protected override EPluginType EPluginType => EPluginType.eMarketDepth;

		protected override ELegacyPluginType ELegacyPluginType => ELegacyPluginType.eMarketDepth;

		protected override EFsxlPluginType EFsxlPluginType => EFsxlPluginType.eMarketDepth;

		public MarketDepthXL(IXLContextFactory xlContextFactory) : base(xlContextFactory)
		{
		}

		public override bool Validate( ref string errorMessage, XLMarketDepthParams @params )
		{
			return Validate( ref errorMessage, @params.GetView() );
		}

		/// <summary>
		/// Requires a non-empty field list and a non-blank symbol, checked in that order, before
		/// the base checks.
		/// </summary>
		public override bool Validate( ref string errorMessage, XLMarketDepthParamsView @params)
		{
			var currentFieldList = @params.FieldList.GetStringList();
			if (currentFieldList == null || currentFieldList.Count == 0)
			{
				errorMessage = "Field list is empty.";
				return false;
			}

			if (string.IsNullOrWhiteSpace(@params.Symbol.Value))
			{
				errorMessage = "No Data: Symbol is empty.";
				return false;
			}

			return base.Validate(ref errorMessage, @params);
		}

		protected override IFieldInfo TryGetFieldDefinition(string name, XLMarketDepthParamsView @params)
		{
			IFieldInfo info = null;
			_fieldDefinitions?.TryGetValue(name, out info);
			return info;
		}

		protected override string GetColumnName(int index, XLMarketDepthParamsView @params)
		{
			// Column indexes cover both halves. With N fields, index i below N maps to field i,
			// and indexes N to 2N-1 map back to field i-N. With three fields, index 4 is field 1
			// and index 6 gives null.
			if (index < @params.FieldList.Count)
			{
				return @params.FieldList.GetStringAt((uint)index);
			}
			else if ( index <= 2 * (int)@params.FieldList.Count - 1 )
			{
				return @params.FieldList.GetStringAt( (uint)index - @params.FieldList.Count );
			}

			return null;
		}

		protected override IXLCell GetRootFormula(int rowOffset, int colOffset, XLMarketDepthParamsView @params)
		{
			// Arguments locate the header cells relative to the root: the symbol one column to the
			// right, then the bid label range and the ask label range on the next row. With the
			// root at (0,0) and two fields, these are (0,1), (1,0)-(1,1) and (1,2)-(1,3).
			List< IXLArgument > arguments = new List< IXLArgument >
			{
				new XLAddress( rowOffset, colOffset + 1 ),
				new XLRange( new XLAddress( rowOffset + 1, colOffset ), new XLAddress( rowOffset + 1, colOffset + (int)@params.FieldList.Count - 1 ) ),
				new XLRange( new XLAddress( rowOffset + 1, colOffset + (int)@params.FieldList.Count ), new XLAddress( rowOffset + 1, colOffset + 2 * (int)@params.FieldList.Count - 1 ) ),
				new XLValue<int>( @params.NumberOfRows.Value )
			};
			arguments.AddRange( base.GetBaseXlRootFormulaStrings( @params ).Select( x => new XLStringArgument( x ) ) );
			var mdType = @params.MDType.Value;
			// The MDType option is added only when it is non-blank.
			if ( !string.IsNullOrWhiteSpace( mdType ) )
			{
				arguments.Add( new XLStringArgument( @"""MDType=" + mdType + @"""" ) );
			}

			// NumberOfRows is written as an extra option only when it differs from 10.
			var rows = @params.NumberOfRows.Value;
			if ( rows != 10 )
			{
				arguments.Add( new XLStringArgument( $@"""NumberOfRows={rows}""" ) );
			}

			return MarketDepth.FNDef.GetXLFunction( arguments );
		}

		protected override IEnumerable<IXLCell> GetColumnHeaders(out int count, out int headerSpan, XLMarketDepthParamsView @params)
		{
			// Two header rows, the symbol row and the label row, spanning both halves of 2N
			// columns.
			headerSpan = 2;
			count = 2 * (int)@params.FieldList.Count;

			// Column headers would be added by overriden FillColumnHeaders function
			return null;
		}

		protected override IEnumerable<IXLCell> GetRowHeaders(out int count, out int headerSpan, XLMarketDepthParamsView @params)
		{
			// Zero span and no cells, because the data rows have no header column.
			headerSpan = 0;
			count = @params.NumberOfRows.Value;

			return null;
		}

		protected override IXLBlock FillRowHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int rowOffset,
			IEnumerable<IXLCell> headers, XLMarketDepthParamsView @params)
		{
			return null;
		}

		// Override this method for special case: complex header
		protected override IXLBlock FillColumnHeaders(XLContext xlContext, CellAddress blockAddress, XLPosition xlPosition, IXLCell[,] values, int headerSpan, int colOffset,
			IEnumerable<IXLCell> headers, XLMarketDepthParamsView @params)
		{
			// Positions are relative to blockAddress: the symbol goes at row 0, column 1, and the
			// labels fill row 1. A null blockAddress passes a null address to each block.
			XLBlockCollection blocks = new XLBlockCollection();

			// Add symbol line
			var symbolHeader = new IXLCell [ 1, 1 ];
			symbolHeader[ 0, 0 ] = new XLValue<string>( @params.Symbol.Value );
			blocks.Add( new XLValuesBlock( symbolHeader, xlContext, blockAddress?.Add( 0, 1 ), xlPosition.Worksheet, xlPosition.Workbook ) );

			var columnHeaders = new IXLCell[ 1, 2 * @params.FieldList.Count ];

			// Add Bid/Ask label line
			for ( uint index = 0; index < @params.FieldList.Count; ++index )
			{
				var fieldName = @params.FieldList.GetStringAt( index );
				// Matching is case-insensitive, so Price or PRICE shows as Bid on the bid half and
				// Ask on the ask half. Other names appear unchanged on both halves.
				if ( fieldName.ToLower() != "price" )
				{
					columnHeaders[ 0, index ] = new XLValue<string>( fieldName );
					columnHeaders[ 0, @params.FieldList.Count + index ] = new XLValue<string>( fieldName );
				}
				else
				{
					columnHeaders[ 0, index ] = new XLValue<string>( "Bid" );
					columnHeaders[ 0, @params.FieldList.Count + index ] = new XLValue<string>( "Ask" );
				}
			}
			blocks.Add( new XLValuesBlock( columnHeaders, xlContext, blockAddress?.Add( 1, 0 ), xlPosition.Worksheet, xlPosition.Workbook ) );

			// Decorate column header with bold text
			blocks.Add( new XLPropertiesBlock( Bold, xlContext, new BlockSize( 1, 2 * (int)@params.FieldList.Count ), blockAddress?.Add( 1, 0 ), xlPosition.Worksheet, xlPosition.Workbook ) );

			return blocks;
		}

		protected override IEnumerable<string> FillParams(XLMarketDepthParams pluginParams, IList<string> arguments, Worksheet worksheet)
		{
			// Argument 0 is a single cell reference, and the first value of that one-cell range
			// becomes the symbol.
			pluginParams.Symbol.Set( worksheet[ arguments[ 0 ], arguments[ 0 ] ].First().ToXLString() );
			var columnsString = arguments[1];

			var lstFields = columnsString.IsValidExcelRange()
				? worksheet[columnsString].ToXLStringSupportsEmptyEnumerable().ToList()
				: columnsString?.Split(',').ToList();

			pluginParams.FieldList.Clear();
			// A field whose trimmed, lowercased name is bid is stored as Price, which the header
			// code then labels Bid and Ask. Other entries keep their original, untrimmed text.
			pluginParams.FieldList.AppendRange( lstFields.Select( x => ( x.Trim().ToLower() != "bid" ) ? x : "Price" ) );
			// Arguments from the fifth onward are returned to the caller.
			return arguments.Skip( 4 );
		}

		protected override void FillReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLMarketDepthParamsView @params, CellAddress rootAddress)
		{
			const XLFormattedAddress.Format sheetDefAddrStyle = XLFormattedAddress.Format.AbsoluteRow;
			const XLFormattedAddress.Format dataDefAddrStyle = XLFormattedAddress.Format.RowRelative;

			var mdType = new XLStringArgument( @params.MDType.Value );
			// Points two rows above the first data row and one column to the right. That is where
			// FillColumnHeaders puts the symbol, relative to the label row at firstRow - 1.
			var field = new XLFormattedAddress( dataDefAddrStyle | sheetDefAddrStyle, firstRow - 2, firstColumn + 1 );
			// Each data row is a depth level starting at 0. With NumberOfRows 10, the levels run
			// from 0 to 9.
			for ( var row = firstRow; row <= firstRow + @params.NumberOfRows.Value - 1; ++row )
			{
				var level = new XLValue<int>( row - firstRow );
				// Bid column
				for ( var col = firstColumn; col <= firstColumn + @params.FieldList.Count - 1; ++col )
				{
					var ftitle = new XLFormattedAddress( sheetDefAddrStyle, firstRow - 1, col );
					// Bid cells take key B and read their label from their own column.
					var bidKey = new XLStringArgument( "B" );
					table[ row, col ] = MarketDepth.FNCell.GetXLFunction( field, ftitle, mdType, bidKey, level );
				}

				// Ask column
				for ( var col = firstColumn; col <= firstColumn + @params.FieldList.Count - 1; ++col )
				{
					// Ask cells read their label N columns to the right of the matching bid column
					// and are written to that shifted column.
					var ftitle = new XLFormattedAddress( sheetDefAddrStyle, firstRow - 1, col + (int)@params.FieldList.Count );
					var askKey = new XLStringArgument( "A" );
					table[ row, col + (int)@params.FieldList.Count ] = MarketDepth.FNCell.GetXLFunction( field, ftitle, mdType, askKey, level );
				}
			}
		}

		protected override void FillNonReferenceValues(IXLCell[,] table, int firstRow, int firstColumn, XLMarketDepthParamsView @params)
		{
		}

		protected override void FillSnapshotValues(IXLCell[,] table, int firstRow, int firstColumn, XLMarketDepthParamsView @params)
		{
		}

		protected override IXLBaseParams CreateParams()
		{
			return new XLMarketDepthParams();
		}

		protected override XLPosition CreateXLPosition(string workbook, string worksheet, string cell)
		{
			return new XLPosition
			{
				Workbook = workbook,
				Worksheet = worksheet,
				Cell = cell
			};
		}

		protected override IParamsAndPosition<XLMarketDepthParams> CreateParamsAndPosition(XLMarketDepthParams parameters, XLPosition position)
		{
			return new MarketDepthParamsAndPosition
			{
				Params = parameters,
				Position = position
			};
		}

		public override bool Write(XLPosition wrPosition, XLMarketDepthParamsView wrParams,
			IDictionary<string, IFieldInfo> fieldDefinitions = null, IList<IList<object>> snapshotValues = null)
		{
			_fieldDefinitions = fieldDefinitions;
			return base.Write(wrPosition, wrParams);
		}
	}
}
