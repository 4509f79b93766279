/*
 * Computes where each part of a time-series result goes on a worksheet, measured from an anchor
 * output cell. Each position is first worked out in a vertical layout. Column 0 holds the
 * timeline, and header columns start at column 1 using the symbol and field header positions from
 * TimeSeriesSymbolsAndFields. Header rows come first, with timeline and data rows below them at
 * the row offsets kept in TShift. Each public getter then passes that result to GetTransposedIf
 * with the anchor, flagged by IsTransposed. Callers must set TimelineCount before asking for
 * timeline or data blocks, because their height comes from it.
 */
using DORLABEX.Base;
using XL.Common;

namespace XL.Services
{
	internal class TimeSeriesXLAligner
	{
		public readonly bool IsSeasonality;

		/// <summary>
		/// Takes the request's SeasonalityCount when seasonality is on and 1 otherwise, so
		/// per-field data blocks fall back to a single column.
		/// </summary>
		public readonly int SeasonsCount;

		/// <summary>
		/// True for every plot direction other than Vertical, so any non-vertical direction makes
		/// the getters pass true to GetTransposedIf.
		/// </summary>
		internal readonly bool IsTransposed;

		private readonly XLEasyCell FromCell;
		/// <summary>
		/// Anchor cell for every offset below; each position is its top-left-relative distance from
		/// this cell.
		/// </summary>
		private readonly XLEasyCell OutputCell;
		private readonly TimeSeriesSymbolsAndFields SymbolsAndFields;
		private readonly TShowOptions ShowOptions;
		private readonly TShift Shift;

		/// <summary>
		/// A caller may pass an existing symbolsAndFields to share its header positions; when it is
		/// null, one is built from the request.
		/// </summary>
		public TimeSeriesXLAligner(XLEasyCell fromCell, XLTimeSeriesParamsView rqView, TimeSeriesSymbolsAndFields symbolsAndFields = null)
		{
			FromCell = fromCell;
			var outCell = rqView.Base.OutputCell.Value;
			// A non-empty output setting is parsed as a local cell reference on the calling cell's
			// sheet; a null or empty one makes the calling cell itself the anchor.
			if (!string.IsNullOrEmpty(outCell))
			{
				var rangeName = new XLEasyLocalCell(outCell);
				OutputCell = new XLEasyCell(rangeName, FromCell.Sheet);
			}
			else
				OutputCell = FromCell;
			SymbolsAndFields = symbolsAndFields ?? new TimeSeriesSymbolsAndFields(rqView, 1);
			ShowOptions = new TShowOptions(rqView);
			// Built after ShowOptions because each optional header row only takes space when its
			// show flag is on.
			Shift = new TShift(ShowOptions);
			IsSeasonality = rqView.Seasonality.Value;
			SeasonsCount = IsSeasonality ? rqView.SeasonalityCount.Value : 1;
			IsTransposed = rqView.Base.Plot.Value != DORLABEX.Base.Enums.EPlotDirection.Vertical;
		}

		/// <summary>
		/// Defaults to 0, so timeline and data blocks have zero height until a caller sets this.
		/// </summary>
		public int TimelineCount { get; set; }

		private bool NotTransposed => !IsTransposed;

		private int SymbolCount => SymbolsAndFields.SymbolCount;

		private int FieldCount => SymbolsAndFields.FieldCount;

		private int HeaderWidth => SymbolsAndFields.HeaderSize;

		/// <summary>
		/// The header takes every row above the timeline, so its height equals the timeline's
		/// starting row offset.
		/// </summary>
		private int HeaderHeight => Shift.Timeline;

		private XLEasyCell transposeIfNeeded(XLEasyCell cell) => cell.GetTransposedIf(IsTransposed, OutputCell);

		private XLEasyBlock transposeIfNeeded(XLEasyBlock blk) => blk.GetTransposedIf(IsTransposed, OutputCell);

		/// <summary>
		/// Adds 1 because column 0 of the layout belongs to the timeline; the public
		/// GetSymbolsHeaderIndex returns the position without this shift.
		/// </summary>
		private int symbolHeaderOffset(int symbolIndex) => 1 + SymbolsAndFields.GetSymbolHeaderPosition(symbolIndex);

		private int symbolHeaderWidth(int symbolIndex) => SymbolsAndFields.GetSymbolHeaderLength(symbolIndex);

		private int fieldHeaderOffset(int fieldIndex) => 1 + SymbolsAndFields.GetFieldHeaderPosition(fieldIndex);

		private int fieldHeaderWidth(int fieldIndex) => SymbolsAndFields.GetFieldHeaderLength(fieldIndex);

		/// <summary>
		/// A field's seasons sit in consecutive columns starting at the field's own column, so
		/// season 0 shares that column.
		/// </summary>
		private int seasonHeaderOffset(int fieldIndex, int season) => fieldHeaderOffset(fieldIndex) + season;

		private XLEasyCell calcSymbolNameCell(int symbolIndex)
		{
			var downOffset = Shift.SymbolName;
			var rightOffset = symbolHeaderOffset(symbolIndex);
			var cell = OutputCell.GetMovedRight(rightOffset).GetMovedDown(downOffset);
			return cell;
		}

		private XLEasyBlock calcSymbolNameBlock(int symbolIndex)
		{
			var cell = calcSymbolNameCell(symbolIndex);
			var width = symbolHeaderWidth(symbolIndex);
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		/// <summary>
		/// Starts at the first symbol's column and spans the full header width, covering every
		/// symbol's name in one row.
		/// </summary>
		private XLEasyBlock calcSymbolNamesBlock()
		{
			var cell = calcSymbolNameCell(0);
			var width = HeaderWidth;
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		private XLEasyCell calcFieldNameCell(int fieldIndex)
		{
			var rightOffset = fieldHeaderOffset(fieldIndex);
			var downOffset = Shift.FieldName;
			var cell = OutputCell.GetMovedRight(rightOffset).GetMovedDown(downOffset);
			return cell;
		}

		private XLEasyBlock calcFieldNameBlock(int fieldIndex)
		{
			var cell = calcFieldNameCell(fieldIndex);
			var width = fieldHeaderWidth(fieldIndex);
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		private XLEasyBlock calcFieldNamesBlock()
		{
			var cell = calcFieldNameCell(0);
			var width = HeaderWidth;
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		/// <summary>
		/// Because the symbol-name row offset is 0, the resulting row equals shiftDownOffset, which
		/// is how the description, delivery and resolved-symbol rows are placed under each symbol.
		/// </summary>
		private XLEasyCell calcShiftedSymbolNameCell(int symbolIndex, int shiftDownOffset)
		{
			var cell = calcSymbolNameCell(symbolIndex);
			cell.MoveDown(shiftDownOffset);
			return cell;
		}

		/// <summary>
		/// colIndex counts across all header columns from the first field's column, not within one
		/// field's seasons.
		/// </summary>
		private XLEasyCell calcSeasonCell(int colIndex)
		{
			var rightOffset = seasonHeaderOffset(0, colIndex);
			var downOffset = Shift.Seasonality;
			var cell = OutputCell.GetMovedRight(rightOffset).GetMovedDown(downOffset);
			return cell;
		}

		private XLEasyCell calcSeasonCell(int fieldIndex, int season)
		{
			var rightOffset = seasonHeaderOffset(fieldIndex, season);
			var downOffset = Shift.Seasonality;
			var cell = OutputCell.GetMovedRight(rightOffset).GetMovedDown(downOffset);
			return cell;
		}

		private XLEasyBlock calcFieldSeasonsBlock(int fieldIndex)
		{
			var cell = calcSeasonCell(fieldIndex, 0);
			var width = fieldHeaderWidth(fieldIndex);
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		private XLEasyBlock calcSeasonsBlock()
		{
			var cell = calcSeasonCell(0, 0);
			var width = HeaderWidth;
			var blk = new XLEasyBlock(cell, 1, width);
			return blk;
		}

		/// <summary>
		/// With all optional rows shown, the block starts at row 0 in the first symbol's column and
		/// is 6 rows high (TShift.Timeline) by HeaderWidth columns wide.
		/// </summary>
		private XLEasyBlock calcCompleteHeaderBlock()
		{
			var cell = calcSymbolNameCell(0);
			var width = HeaderWidth;
			var height = HeaderHeight;
			var blk = new XLEasyBlock(cell, height, width);
			return blk;
		}

		private XLEasyCell calcTimelineCell(int timelineIndex)
		{
			// Timeline rows start right below the header; for example, with Timeline 6, index 3
			// lands 9 rows below the anchor in column 0.
			var downOffset = Shift.Timeline + timelineIndex;
			var cell = OutputCell.GetMovedDown(downOffset);
			return cell;
		}

		private XLEasyBlock calcTimelineBlock()
		{
			var cell = calcTimelineCell(0);
			var height = TimelineCount;
			var blk = new XLEasyBlock(cell, height, 1);
			return blk;
		}

		private XLEasyCell calcShiftedTimelineCell(int timelineIndex, int shiftRightOffset)
		{
			var cell = calcTimelineCell(timelineIndex);
			cell.MoveRight(shiftRightOffset);
			return cell;
		}

		private XLEasyBlock calcShiftedTimelineBlock(int shiftRightOffset)
		{
			var blk = calcTimelineBlock();
			blk.MoveRight(shiftRightOffset);
			return blk;
		}

		private XLEasyCell calcTopLeftDataCell()
		{
			var cell = calcTimelineCell(0);
			cell.MoveRight(1);
			return cell;
		}

		/// <summary>
		/// Example: field header position 4, season 2, timeline index 3 and Timeline 6 give 1 + 4 +
		/// 2 = 7 columns right and 6 + 3 = 9 rows down.
		/// </summary>
		private XLEasyCell calcDataCell(int timelineIndex, int fieldIndex, int season)
		{
			var rightOffset = fieldHeaderOffset(fieldIndex) + season;
			var downOffset = timelineIndex;
			var cell = calcTimelineCell(0);
			cell.MoveRight(rightOffset);
			cell.MoveDown(downOffset);
			return cell;
		}

		private XLEasyBlock calcDataColumnBlock(int fieldIndex, int season)
		{
			var cell = calcDataCell(0, fieldIndex, season);
			var width = 1;
			var height = TimelineCount;
			var blk = new XLEasyBlock(cell, height, width);
			return blk;
		}

		/// <summary>
		/// One column wide by default; with seasonality it widens to SeasonsCount columns starting
		/// at the field's season-0 column.
		/// </summary>
		private XLEasyBlock calcFieldDataBlock(int fieldIndex)
		{
			var blk = calcDataColumnBlock(fieldIndex, 0);
			if (IsSeasonality)
				blk.NCols = SeasonsCount;
			return blk;
		}

		/// <summary>
		/// Spans every header column belonging to the symbol, so all of its fields and seasons fall
		/// in one block.
		/// </summary>
		private XLEasyBlock calcSymbolDataBlock(int symbolIndex)
		{
			var rightOffset = symbolHeaderOffset(symbolIndex);
			var cell = calcTimelineCell(0);
			cell.MoveRight(rightOffset);
			var height = TimelineCount;
			var width = symbolHeaderWidth(symbolIndex);
			var blk = new XLEasyBlock(cell, height, width);
			return blk;
		}

		/// <summary>
		/// Covers all header columns below the header, starting one column right of the first
		/// timeline row.
		/// </summary>
		private XLEasyBlock calcDataBlock()
		{
			var cell = calcTopLeftDataCell();
			var width = HeaderWidth;
			var height = TimelineCount;
			var blk = new XLEasyBlock(cell, height, width);
			return blk;
		}

		public int GetSymbolIndex(int headerIndex) => SymbolsAndFields.GetSymbolIndex(headerIndex);

		public int GetSymbolsHeaderIndex(int symbolIndex) => SymbolsAndFields.GetSymbolHeaderPosition(symbolIndex);

		public int GetFieldIndex(int headerIndex) => SymbolsAndFields.GetFieldIndex(headerIndex);

		public int GetFieldsHeaderIndex(int fieldIndex) => SymbolsAndFields.GetFieldHeaderPosition(fieldIndex);

		/// <summary>
		/// Looks up the field's header position as a header index, which gives the symbol whose
		/// columns contain that field.
		/// </summary>
		public int GetFieldsSymbolIndex(int fieldIndex)
		{
			var headerIndex = GetFieldsHeaderIndex(fieldIndex);
			return GetSymbolIndex(headerIndex);
		}

		public XLEasyBlock GetCompleteHeaderBlock() => transposeIfNeeded(calcCompleteHeaderBlock());

		public XLEasyCell GetSymbolNameCell(int symbolIndex) => transposeIfNeeded(calcSymbolNameCell(symbolIndex));

		public XLEasyBlock GetSymbolNameBlock(int symbolIndex) => transposeIfNeeded(calcSymbolNameBlock(symbolIndex));

		public XLEasyBlock GetSymbolNamesBlock() => transposeIfNeeded(calcSymbolNamesBlock());

		public XLEasyCell GetFieldNameCell(int fieldIndex) => transposeIfNeeded(calcFieldNameCell(fieldIndex));

		public XLEasyBlock GetFieldNameBlock(int fieldIndex) => transposeIfNeeded(calcFieldNameBlock(fieldIndex));

		public XLEasyBlock GetFieldNamesBlock() => transposeIfNeeded(calcFieldNamesBlock());

		public int GetFieldsSymbolNameIndex(int fieldIndex)
		{
			var headerIndex = SymbolsAndFields.GetFieldHeaderPosition(fieldIndex);
			return SymbolsAndFields.GetSymbolIndex(headerIndex);
		}

		/// <summary>
		/// Resolves the owning symbol the same way, then reads its name from SymbolsAndFields.
		/// </summary>
		public string GetFieldsSymbolName(int fieldIndex)
		{
			var symbolIndex = GetFieldsSymbolNameIndex(fieldIndex);
			return SymbolsAndFields.GetSymbolName(symbolIndex);
		}

		public XLEasyCell GetFieldsSymbolNameCell(int fieldIndex)
		{
			var symbolIndex = GetFieldsSymbolNameIndex(fieldIndex);
			return GetSymbolNameCell(symbolIndex);
		}

		public XLEasyCell GetSeasonCell(int colIndex) => transposeIfNeeded(calcSeasonCell(colIndex));

		public XLEasyCell GetSeasonCell(int fieldIndex, int season) => transposeIfNeeded(calcSeasonCell(fieldIndex, season));

		public XLEasyBlock GetFieldSeasonsBlock(int fieldIndex) => transposeIfNeeded(calcFieldSeasonsBlock(fieldIndex));

		public XLEasyBlock GetSeasonsBlock() => transposeIfNeeded(calcSeasonsBlock());

		/// <summary>
		/// The shift is applied in the vertical layout before transposing, so optional symbol rows
		/// follow the symbol name in either orientation.
		/// </summary>
		private XLEasyCell getShiftedSymbolCell(int symbolIndex, int shift) => transposeIfNeeded(calcShiftedSymbolNameCell(symbolIndex, shift));

		public XLEasyCell GetSymbolDescriptionCell(int symbolIndex) => getShiftedSymbolCell(symbolIndex, Shift.SymbolDescription);

		public XLEasyCell GetDeliveryCell(int symbolIndex) => getShiftedSymbolCell(symbolIndex, Shift.Delivery);

		public XLEasyCell GetResolvedSymbolCell(int symbolIndex) => getShiftedSymbolCell(symbolIndex, Shift.ResolvedSymbol);

		public XLEasyCell GetTimelineCell(int timelineIndex) => transposeIfNeeded(calcTimelineCell(timelineIndex));

		public XLEasyBlock GetTimelineBlock() => transposeIfNeeded(calcTimelineBlock());

		public XLEasyCell GetDataCell(int timelineIndex, int fieldIndex, int season = 0) => transposeIfNeeded(calcDataCell(timelineIndex, fieldIndex, season));

		public XLEasyBlock GetDataColumnBlock(int fieldIndex, int season) => transposeIfNeeded(calcDataColumnBlock(fieldIndex, season));

		public XLEasyBlock GetFieldDataBlock(int fieldIndex) => transposeIfNeeded(calcFieldDataBlock(fieldIndex));

		public XLEasyBlock GetSymbolDataBlock(int symbolIndex) => transposeIfNeeded(calcSymbolDataBlock(symbolIndex));

		public XLEasyBlock GetDataBlock() => transposeIfNeeded(calcDataBlock());

		/// <summary>
		/// Returns the same area as GetCompleteHeaderBlock: all header rows above the timeline.
		/// </summary>
		public XLEasyBlock GetFullHeadersBlock() => transposeIfNeeded(calcCompleteHeaderBlock());

		private struct TShowOptions
		{
			public readonly bool SymbolDescriptions;
			public readonly bool Deliveries;
			public readonly bool ResolvedSymbols;
			/// <summary>
			/// Mirrors the Seasonality flag, so a season header row exists exactly when seasonality
			/// is on.
			/// </summary>
			public readonly bool SeasonalityHeader;
			public TShowOptions(XLTimeSeriesParamsView rqView)
			{
				SymbolDescriptions = rqView.ShowSymbolDescriptions.Value;
				Deliveries = rqView.ShowDeliveries.Value;
				ResolvedSymbols = rqView.ShowSymbols.Value;
				SeasonalityHeader = rqView.Seasonality.Value;
			}
		}

		private struct TShift
		{
			public int SymbolName;
			public int FieldName;
			public int SymbolDescription;
			public int Delivery;
			public int ResolvedSymbol;
			public int Seasonality;
			public int Timeline;
			/// <summary>
			/// Each optional row adds 1 only when shown. With all shown the offsets are 0, 1, 2, 3,
			/// 4, 5 and Timeline 6; with none shown description through seasonality all equal 2 and
			/// Timeline is 2.
			/// </summary>
			public TShift(TShowOptions showInfo)
			{
				SymbolName = 0;
				FieldName = SymbolName + 1;
				SymbolDescription = FieldName + 1;
				Delivery = SymbolDescription + (showInfo.SymbolDescriptions ? 1 : 0);
				ResolvedSymbol = Delivery + (showInfo.Deliveries ? 1 : 0);
				Seasonality = ResolvedSymbol + (showInfo.ResolvedSymbols ? 1 : 0);
				Timeline = Seasonality + (showInfo.SeasonalityHeader ? 1 : 0);
			}
		}
	}
}
