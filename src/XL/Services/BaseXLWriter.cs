/*
 * Writes values, formulas and bold formatting either to live spreadsheet cells or, when a result
 * matrix is supplied, into that matrix, with clearing and formatting skipped in that mode. The
 * constructor copies every base setting from the request view into read-only fields once:
 * snapshot, plot direction, precision, NA/zero display, output cell and clear range. Each write
 * method tries the result matrix first, otherwise assigns to the cell or block and turns any
 * exception into a report plus a false return. Nested rule classes turn the base parameters back
 * into named arguments of a generated function call, skipping values treated as defaults. Static
 * helpers decide when a string needs a leading apostrophe and split formula text of the form
 * =name(args) into a name and argument views.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CU;
using CU.Core;
using CU.ShMem;
using XL.Common;
using XL.Common.Interfaces;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;

namespace XL.Services
{
  /// <summary>
  /// Provides writing data to excel cells
  /// </summary>
  public partial class BaseXLWriter<TRqView> : IDisposable where TRqView : IXLBaseParamsView
  {
    #region Data

    /// <summary>
    /// Anchor cell of the writer; its sheet is the one the output cell and the clear range are
    /// resolved on.
    /// </summary>
    protected readonly XLEasyCell FromCell;
    protected readonly TRqView RqView;
    protected readonly XLBaseParamsView RqBaseView;
    /// <summary>
    /// When non-null, every write goes into this matrix instead of the sheet, and clearing and bold
    /// formatting become no-ops.
    /// </summary>
    protected readonly CU.Core.Test.TestResultRecord ResultMatrix;

    protected readonly bool IsSnapshot;
    protected readonly EPlotDirection PlotDirection;
    protected readonly bool UseReference;
    protected readonly bool UsePrecision;
    protected readonly int Precision;
    /// <summary>
    /// Null when precision is off, otherwise "0." followed by Precision zeros, as built by
    /// calcDoubleFormat.
    /// </summary>
    protected readonly string DoubleFormat;
    protected readonly bool ShowNA;
    protected readonly bool ShowZero;
    protected readonly string OutputCellStr;
    /// <summary>
    /// Bound to FromCell's sheet, or FromCell itself when no output cell text was given.
    /// </summary>
    protected readonly XLEasyCell OutputCell;
    protected readonly string ClearArrayStr;
    /// <summary>
    /// Null when the ClearArray parameter is empty, which makes ClearArray do nothing.
    /// </summary>
    protected readonly XLEasyBlock ClearArrayBlk;

    #endregion Data

    #region Init & Close

    /// <summary>
    /// All settings are read from RqView.Base here and kept in readonly fields, so later changes to
    /// those parameters do not reach this writer's fields.
    /// </summary>
    public BaseXLWriter(XLEasyCell fromCell, TRqView rqView,
      CU.Core.Test.TestResultRecord resultMatrix)
    {
      FromCell = fromCell;
      RqView = rqView;
      RqBaseView = RqView.Base;
      ResultMatrix = resultMatrix;

      IsSnapshot = RqBaseView.IsSnapshot.Value;
      PlotDirection = RqBaseView.Plot.Value;
      UseReference = RqBaseView.UseReference.Value;
      UsePrecision = RqBaseView.UsePrecision.Value;
      Precision = RqBaseView.Precision.Value;
      // For example UsePrecision true and Precision 3 give "0.000"; UsePrecision false gives null.
      DoubleFormat = calcDoubleFormat(UsePrecision, Precision);

      ShowNA = RqBaseView.ShowNA.Value;
      ShowZero = RqBaseView.ShowZero.Value;
      OutputCellStr = RqBaseView.OutputCell.Value;
      if (!String.IsNullOrEmpty(OutputCellStr))
      {
        // The text is parsed as a sheet-local address and then bound to FromCell's sheet, so the
        // output cell is always on the anchor cell's sheet.
        XLEasyLocalCell outputCellId = new XLEasyLocalCell(OutputCellStr);
        OutputCell = new XLEasyCell(outputCellId, FromCell.Sheet);
      }
      else
        OutputCell = FromCell;

      ClearArrayStr = RqBaseView.ClearArray.Value;
      if (!String.IsNullOrEmpty(ClearArrayStr))
      {
        // Only the block's start cell is rebound to FromCell's sheet; the end cell is kept exactly
        // as parsed from the text.
        XLEasyBlock clearArrayBlock = new XLEasyBlock((StrReader)ClearArrayStr);
        XLEasyCell fromCell2 = new XLEasyCell(clearArrayBlock.FromCell.LocalCell, FromCell.Sheet);
        XLEasyCell toCell2 = clearArrayBlock.ToCell;
        ClearArrayBlk = new XLEasyBlock(fromCell2, toCell2);
      }
      else
        ClearArrayBlk = null;
    }

    /// <summary>
    /// Does nothing here; being virtual, derived writers can override it to release their own
    /// resources.
    /// </summary>
    public virtual void Dispose()
    {
    }
        #endregion Init & Close

        #region AutoArray

        protected bool IsResultMatrix { get { return (null != ResultMatrix); } }

        /// <summary>
        /// A null or invalid block, or result-matrix mode, makes this a no-op; the range link is
        /// disposed right after clearing.
        /// </summary>
        public void ClearData(XLEasyBlock blk)
        {
            if (null == blk || !blk.IsValid || IsResultMatrix)
                return;
            using (XLLinkRange lr = new XLLinkRange(blk))
                lr.Clear();
        }

        public void ClearFormatting(XLEasyBlock blk)
        {
            if (null == blk || !blk.IsValid || IsResultMatrix)
                return;
            using (XLLinkRange lr = new XLLinkRange(blk))
            {
                // Cells are unmerged before their formats are cleared, and bold is then reset
                // explicitly.
                lr.UnMerge();
                lr.ClearFormats();
                lr.SetBold(false);
            }
        }

        /// <summary>
        /// Clears the block given by the ClearArray parameter.
        /// </summary>
        public void ClearArray() 
        {
            // Formats are cleared before data; both calls return at once when ClearArrayBlk is
            // null.
            ClearFormatting(ClearArrayBlk);
            ClearData(ClearArrayBlk);
        }

        #endregion AutoArray

        #region WriteFormula

        /// <summary>
        /// In result-matrix mode the formula text is stored at the cell's row and column, and
        /// SetCell's result is returned. Otherwise it is assigned to the cell, and a failure is
        /// reported and yields false.
        /// </summary>
        public bool WriteFormula(XLEasyCell cell, string formula)
        {
            if (IsResultMatrix)
                return ResultMatrix.SetCell(cell.RowIndex, cell.ColIndex, formula);
            try
            {
                cell.Formula = formula;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteFormulas(XLEasyBlock blk, string[,] formulas)
        {
            if (IsResultMatrix)
            {
                // The array is wrapped as a matrix view whose top-left corner is placed at the
                // block's row and column.
                ICoreMatrixViewT<string> formulasMatrix = CoreMatrixView.Construct(formulas);
                return ResultMatrix.SetMatrix(blk.RowIndex, blk.ColIndex, formulasMatrix);
            }
            try
            {
                new XLLinkRange(blk).Formula = formulas;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteFormulas(XLEasyBlock blk, object[,] formulas)
        {
            if (IsResultMatrix)
            {
                ICoreMatrixViewT<object> formulasMatrix = CoreMatrixView.Construct(formulas);
                return ResultMatrix.SetMatrix(blk.RowIndex, blk.ColIndex, formulasMatrix);
            }
            try
            {
                new XLLinkRange(blk).Formula = formulas;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteFormulas(XLEasyBlock blk, ICoreMatrixView formulas)
        {
            // Converts the view to object[,] and delegates, so both the result-matrix and the
            // sheet path are those of the object[,] overload.
            object[,] mx = CoreMatrixView.GetObjMatrix(formulas);
            return WriteFormulas(blk, mx);
        }

        #endregion WriteFormula

        #region WriteValue

        public bool WriteValue(XLEasyCell cell, object value)
        {
            if (IsResultMatrix)
                return ResultMatrix.SetCell(cell.RowIndex, cell.ColIndex, value);
            try
            {
                cell.Value = value;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteValues(XLEasyBlock blk, XLEasyMatrix values)
        {
            // The XLEasyMatrix goes straight to SetMatrix, anchored at the block's top-left row
            // and column.
            if (IsResultMatrix)
                return ResultMatrix.SetMatrix(blk.RowIndex, blk.ColIndex, values);
            try
            {
                blk.Values2 = values;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteValues(XLEasyBlock blk, object[,] values)
        {
            // The array is wrapped before the branch so both the matrix path and the sheet path
            // receive the same view.
            ICoreMatrixViewT<object> valuesMatrix = CoreMatrixView.Construct(values);
            if (IsResultMatrix)
                return ResultMatrix.SetMatrix(blk.RowIndex, blk.ColIndex, valuesMatrix);
            try
            {
                blk.Values2 = valuesMatrix;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        public bool WriteValues(XLEasyBlock blk, ICoreMatrixView values)
        {
            if (IsResultMatrix)
                return ResultMatrix.SetMatrix(blk.RowIndex, blk.ColIndex, values);
            try
            {
                blk.Values2 = values;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
                return false;
            }
        }

        #endregion WriteValue

        #region Formatting

        /// <summary>
        /// In result-matrix mode there is no sheet to format, so true is returned and callers see
        /// success.
        /// </summary>
        public bool SetBold(XLEasyBlock blk, bool isBold)
        {
            if (IsResultMatrix)
                return true;
            return blk.SetBold(isBold);
        }

        #endregion Formatting

        #region internal

        /// <summary>
        /// ShowNA wins over ShowZero: with both true only the NA wrapper is built, and with neither
        /// the inner call text is returned unchanged.
        /// </summary>
        internal string AddZeroOrNAWrapperIfNeeded(XLFunctionBuilder innerBuilder)
        {
          if (ShowNA)
            return BuildNAWrapper(innerBuilder);
          if (ShowZero)
            return BuildZeroWrapper(innerBuilder);
          return innerBuilder.ToString();
        }

        /// <summary>
        /// Runs every base rule, in the fixed order from GetBaseRuleSet, against RqBaseView, so the
        /// named parameters appear in that order in the builder.
        /// </summary>
        internal XLFunctionBuilder AppendBaseParams(XLFunctionBuilder builder,
          bool isSnapshotDefault, bool isSnapshotFixed = false)
        {
          IBaseParamsRule[] baseRules = GetBaseRuleSet(isSnapshotDefault, isSnapshotFixed);
          return builder.AppendParams(baseRules, RqBaseView);
        }

        // internal for debug purpose
        internal static IBaseParamsRule[] GetBaseRuleSet(
          bool isSnapshotDefault, bool isSnapshotFixed = false)
        {
          // The array order is the order in which the named parameters are appended to the
          // generated call.
          return new IBaseParamsRule[]
            {
              new IsSnapshotRule(isSnapshotDefault, isSnapshotFixed),
              new UseReferenceRule(),
              new PrecisionRule(),
              new PlotDirectionRule(),
              new ShowNARule(),
              new ShowZeroRule(),
              new NullDisplayRule(),
              new OutputCellRule(),
              new ClearArrayRule(),
            };
        }

        /// <summary>
        /// Appends Title only when the value is non-empty and differs from the default given at
        /// construction.
        /// </summary>
        private class TitleRule : XLFunctionParam.IRule<string>
        {
          private const string Name = "Title";
          private string myDefaultValue;

          public TitleRule(string defaultValue)
          {
            myDefaultValue = defaultValue;
          }

          #region IRule<string> Members

          public void AppendTo(XLFunctionBuilder builder, string value)
          {
            if (String.IsNullOrEmpty(value)
              || value == myDefaultValue)
              return;
            builder.AppendNamedParam(Name, value);
          }

          #endregion
        }

        internal static XLFunctionParam.IRule<string> GetTitleRule(string defaultTitle)
        {
          return new TitleRule(defaultTitle);
        }

        // internal for debug purpose
        internal class IsSnapshotRule
          : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          /// <summary>
          /// For example, with default false and not fixed, a view value of true appends
          /// IsSnapshot, while false appends nothing; when fixed, nothing is ever appended.
          /// </summary>
          private const string Name = "IsSnapshot";
          private readonly bool myDefaultValue = false;
          private readonly bool myIsFixed = false;

          public IsSnapshotRule(bool defaultValue, bool isFixed = false)
          {
            myDefaultValue = defaultValue;
            myIsFixed = isFixed;
          }
          #region IBaseParamsRule members

          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            if (myIsFixed)
              return;
            bool value = rqView.IsSnapshot.Value;
            if (value == myDefaultValue)
              return;
            builder.AppendNamedParam(Name, value);
          }

          public bool Get(XLBaseParamsView rq)
          {
            return rq.IsSnapshot.Value;
          }

          public void Set(XLBaseParams rq, bool value)
          {
            rq.IsSnapshot.Set(value);
          }
          #endregion IBaseParamsRule members

          #region IRule<bool> members

          /// <summary>
          /// Text that cannot be read as a boolean yields the rule's default instead of failing.
          /// </summary>
          public bool FromStr(StrView strValue)
          {
            bool value;
            if (!StrUtil.VBool.ReadValue(ref strValue, out value))
              value = myDefaultValue;
            return value;
          }

          public string ToStr(bool value)
          {
            StringBuilder str = new StringBuilder();
            StrUtil.VBool.WriteValue(str, value);
            return str.ToString();
          }

          public bool TryParse(StrView strValue, out bool value)
          {
            return StrUtil.VBool.ReadValue(ref strValue, out value);
          }

          /// <summary>
          /// The default is stored into dstParams on a failed read, yet the parser's false result
          /// is still returned so the caller can tell the text was invalid.
          /// </summary>
          public bool Read(XLBaseParams dstParams, StrView strValue)
          {
            bool value;
            bool result = ((StrReader)strValue).Bool.ReadValue(out value);
            if (!result)
              value = myDefaultValue;
            dstParams.IsSnapshot.Value = value;
            return result;
          }
          #endregion IRule<bool> members
        }

        // internal for debug purpose
        internal class UseReferenceRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "UseReference";

          #region IBaseParamsRule members
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            bool value = rqView.UseReference.Value;
            if (!value)        // only false is written as a named parameter
              builder.AppendNamedParam(Name, value);
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class PrecisionRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "Precision";

          #region IBaseParamsRule members
          /// <summary>
          /// Precision is appended only when UsePrecision is true, and then even if its value is
          /// zero.
          /// </summary>
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            bool useValue = rqView.UsePrecision.Value;
            if (useValue)
            {
              int value = rqView.Precision.Value;
              builder.AppendNamedParam(Name, value);
            }
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class PlotDirectionRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "Plot";

          #region IBaseParamsRule members
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            // For example, VerticalAsDefault true with Plot Horizontal appends Plot "Horizontal",
            // and VerticalAsDefault false with Plot Vertical appends Plot "Vertical".
            bool isVertical = rqView.VerticalAsDefault.Value;
            EPlotDirection value = rqView.Plot.Value;
            // should not write the "Plot" parameter if it is default one
            if (!(isVertical && value == EPlotDirection.Vertical
              || !isVertical && value == EPlotDirection.Horizontal))
              builder.AppendNamedParam(Name, strValue(value));
          }

          /// <summary>
          /// Any value other than Horizontal is written as "Vertical".
          /// </summary>
          private static string strValue(EPlotDirection plot)
          {
            if (plot == EPlotDirection.Horizontal)
              return "Horizontal";
            return "Vertical";
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class ShowNARule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "ShowNA";

          #region IBaseParamsRule members
          /// <summary>
          /// ShowNA is appended only when it is true and NullDisplay.NotNull is false; ShowZeroRule
          /// applies the same test to ShowZero.
          /// </summary>
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            bool showNA = rqView.ShowNA.Value;
            bool notNull = rqView.NullDisplay.NotNull;
            if (showNA && !notNull)
              builder.AppendNamedParam(Name, showNA);
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class ShowZeroRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "ShowZero";

          #region IBaseParamsRule members
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            bool showZero = rqView.ShowZero.Value;
            bool notNull = rqView.NullDisplay.NotNull;
            if (showZero && !notNull)
              builder.AppendNamedParam(Name, showZero);
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class NullDisplayRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "NullDisplay";

          #region IBaseParamsRule members
          /// <summary>
          /// Appended whenever the value is non-null, including an empty string, unlike the output
          /// cell and clear range rules that skip empty text.
          /// </summary>
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            string showNull = rqView.NullDisplay.Value;
            if (null != showNull)
              builder.AppendNamedParam(Name, showNull);
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class OutputCellRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "OutputCell";

          #region IBaseParamsRule members
          /// <summary>
          /// Written only for non-empty text, matching the constructor, which ignores an empty
          /// output cell.
          /// </summary>
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            string showValue = rqView.OutputCell.Value;
            if (!String.IsNullOrEmpty(showValue))
              builder.AppendNamedParam(Name, showValue);
          }
          #endregion IBaseParamsRule members
        }

        // internal for debug purpose
        internal class ClearArrayRule : IBaseParamsRule, XLFunctionParam.IRule<XLBaseParamsView>
        {
          private const string Name = "ClearArray";

          #region IBaseParamsRule members
          public void AppendTo(XLFunctionBuilder builder, XLBaseParamsView rqView)
          {
            string showValue = rqView.ClearArray.Value;
            if (!String.IsNullOrEmpty(showValue))
              builder.AppendNamedParam(Name, showValue);
          }
          #endregion IBaseParamsRule members
        }
        #endregion internals

        #region private and protected members

        /// <summary>
        /// Doubles get the precision format, which may itself be null, and date-time is tested
        /// before date. Any other type returns null, meaning no number format.
        /// </summary>
        protected string GetNumberFormatFor(FlatType flatType)
        {
          if (flatType.IsDouble)
            return DoubleFormat;
          if (flatType.IsDateTime)
            return QuotesDateTimeFormat;
          if (flatType.IsDate)
            return QuotesDateFormat;
          return null;
        }

        /// <summary>
        /// The type codes "DT" and "D" are checked before the value type, so a date field whose
        /// value type is double still gets a date format.
        /// </summary>
        protected string GetNumberFormatFor(IFieldInfo fldInfo)
        {
          if (fldInfo.Type == "DT")
            return QuotesDateTimeFormat;
          if (fldInfo.Type == "D")
            return QuotesDateFormat;
          if (fldInfo.ValueType == typeof(double))
            return DoubleFormat;
          return null;
        }

        protected string QuotesDateFormat
        {
          get { return CommonPluginSettings.CurrentSettings.GetSafeQuotesDateFormat(); }
        }

        protected string QuotesTimeFormat
        {
          get { return CommonPluginSettings.CurrentSettings.GetSafeQuotesTimeFormat(); }
        }

        /// <summary>
        /// Date format, one space, then time format.
        /// </summary>
        protected string QuotesDateTimeFormat
        {
          get { return QuotesDateFormat + " " + QuotesTimeFormat; }
        }

        protected string GetTimelineFormat(bool isIntraday)
        {
          return CommonPluginSettings.CurrentSettings.GetSafeTimelineFormat(isIntraday);
        }

        protected string getDoubleFormat()
        {
          return DoubleFormat;
        }

        /// <summary>
        /// The loop appends one '0' per unit of precision: 2 gives "0.00", while 0 or a negative
        /// value leaves "0." since the loop never runs.
        /// </summary>
        private static string calcDoubleFormat(bool usePrecision, int precision)
        {
          if (!usePrecision)
            return null;

          StringBuilder bld = new StringBuilder("0.");
          while (precision-- > 0)
            bld.Append('0');
          return bld.ToString();
        }

        /// <summary>
        /// True when the text starts and ends with a digit and contains a colon, as in "12:30" or
        /// "1:2".
        /// </summary>
        private static bool isStrNumberColumnNumber(StrView sv)
        {
          return sv.LeftCount(new DIncludeChar(char.IsDigit), int.MaxValue) > 0 &&
            sv.RightCount(new DIncludeChar(char.IsDigit), int.MaxValue) > 0
            && sv.Contains(':', false);
        }

        private static bool strStartsWithZero(StrView sv)
        {
          return '0' == sv.Front;
        }

        /// <summary>
        /// True only for non-empty text that consists entirely of digits, e.g. "42" but not "4a" or
        /// "".
        /// </summary>
        private static bool strIsDigitsOnly(StrView sv)
        {
          int numCount = sv.LeftCount(new DIncludeChar(char.IsDigit), int.MaxValue);
          return numCount > 0 && numCount == sv.Length;
        }

        /// <summary>
        /// For example "42", "00123", "0abc" and "12:30" each need decoration, while "abc" and "-5"
        /// do not.
        /// </summary>
        private static bool needsXLStringDecoration(string strValue)
        {
          StrView s = new StrView(strValue);
          if (strIsDigitsOnly(s))
            return true;
          if (strStartsWithZero(s))
            return true;
          if (isStrNumberColumnNumber(s))
            return true;
          return false;
        }

        /// <summary>
        /// A leading apostrophe makes the spreadsheet keep the text as typed instead of converting
        /// it to a number or time, which would drop leading zeros.
        /// </summary>
        protected static string decorateXLStringValueIfNeeded(string strValue)
        {
          if (needsXLStringDecoration(strValue))
            return "'" + strValue;
          return strValue;
        }

        protected static object decorateXLValueIfNeeded(object value)
        {
          if (value is string)
            return decorateXLStringValueIfNeeded((string) value);
          return value;
        }

        /// <summary>
        /// Produces a 1 by n row; an empty list yields a 1 by 0 array. GetVerticalData below builds
        /// the n by 1 column instead.
        /// </summary>
        protected static string[,] GetHorizontalData(IList<string> data)
        {
          string[,] res = new string[1, data.Count];
          for (int i = 0; i < data.Count; ++i)
            res[0, i] = data[i];
          return res;
        }

        protected static string[,] GetVerticalData(IList<string> data)
        {
          string[,] res = new string[data.Count, 1];
          for (int i = 0; i < data.Count; ++i)
            res[i, 0] = data[i];
          return res;
        }

        #region Zero and #NA wrappers

        private string BuildNAWrapper(XLFunctionBuilder innerBuilder)
        {
          return XLFunctionBuilder.Begin("ICENA")
            .AppendParam(innerBuilder).ToString();
        }

        private string BuildZeroWrapper(XLFunctionBuilder innerBuilder)
        {
          return XLFunctionBuilder.Begin("ICEZERO")
            .AppendParam(innerBuilder).ToString();
        }

        /// <summary>
        /// Shared static recognizer used by readFnParam to measure one argument at the reader's
        /// position.
        /// </summary>
        private static StrRecognizerProxy ParamRecognizer =
          new StrRecognizerProxy(new DRecognize(recognizeParam));

        /// <summary>
        /// Length of a double-quoted argument including both quotes: for "ab",x the inner search
        /// finds the closing quote at 2 and returns 4. An unclosed quote returns 0.
        /// </summary>
        private static int recognizeStringParam(StrView s)
        {
          if (!s.IsFront('"', false))
            return 0;
          int idx = s.TrimLeft(1).IndexOf('"', false);
          if (idx < 0)
            return 0;
          return 2 + idx;
        }

        /// <summary>
        /// Length up to the next comma or closing parenthesis; 0 when neither is found or when the
        /// delimiter comes first.
        /// </summary>
        private static int recognizeOtherParam(StrView s)
        {
          int idx = s.IndexOfAny(",)", false);
          if (idx < 0)
            return 0;
          return idx;
        }

        /// <summary>
        /// A quoted argument is tried first so commas or parentheses inside quotes don't end it;
        /// otherwise the text up to the next delimiter is used.
        /// </summary>
        private static int recognizeParam(StrView s)
        {
          int len = recognizeStringParam(s);
          if (len == 0)
            len = recognizeOtherParam(s);
          return len;
        }


        /// <summary>
        /// Fails when the recognizer matches nothing; a matched argument has its surrounding blanks
        /// trimmed.
        /// </summary>
        private static bool readFnParam(StrReader rd, out StrView result)
        {
          if (!rd.TryRead(ParamRecognizer, out result))
            return false;
          result = result.Trim();
          return true;
        }

        /// <summary>
        /// Parses a parenthesised argument list. For example "(a,,b)" gives a, Null, b; "(a,)"
        /// gives a, Null; "()" gives an empty array.
        /// </summary>
        private static bool readFnParams(StrReader rd, out StrView[] result)
        {
          result = null;
          rd.Blanks.Skip();
          // The list must open with '(' after optional blanks, otherwise the parse fails with a
          // null result.
          if (!rd.Skip('(', false))
            return false;

          rd.Blanks.Skip();
          List<StrView> parms = new List<StrView>();

          if (!rd.Skip(')', false))
          {
            bool afterParam = false;
            while (true)
            {
              rd.Blanks.Skip();
              char c = rd.PeekChar();
              switch (c)
              {
                // Reaching the end of the text before a closing ')' fails the whole list.
                case '\0':
                  result = null;
                  return false;
                // A ')' met here closes the list. It appends a Null entry only when the last slot
                // is empty, that is when no argument follows the final comma.
                case ')':
                  rd.SkipChar();
                  if (!afterParam)
                    parms.Add(StrView.Null);
                  result = parms.ToArray();
                  return true;
                // A comma seen before any argument text marks an empty slot, so it adds a Null
                // placeholder. A comma that follows an argument only separates it from the next.
                case ',':
                  rd.SkipChar();
                  if (!afterParam)
                    parms.Add(StrView.Null);
                  afterParam = false;
                  continue;
              }

              StrView fnParm;
              // Stops when no argument is recognised, such as text with no later comma or ')', and
              // the list then fails.
              if (!readFnParam(rd, out fnParm))
                break;
              parms.Add(fnParm.Trim());
              afterParam = true;
            }
            result = null;
            return false;
          }
          result = parms.ToArray();
          return true;
        }

        internal static bool TryParseFormula(StrReader rd,
          out StrView fnName, out StrView[] fnParams)
        {
          fnName = StrView.Null;
          fnParams = null;
          using (StrReaderTransaction tr = rd.Begin())
          {
            if (!rd.Skip('=', false))
              return false;
            rd.Skip('@', false);
            fnName = rd.Identifier.Read();
            if (fnName.IsNull)
              return false;
            if (!readFnParams(rd, out fnParams))
              return false;
            tr.Commit();
            return true;
          }
        }

    #endregion Zero and #NA wrappers

    #endregion private and protected members
  }
}
