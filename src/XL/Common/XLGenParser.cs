using CU;
using CU.Core;
using static CU.StrUtil;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using XL.Common.Enums;
using XL.Core;
using XL.Core.Block;

namespace XL.Common
{
  public static class XLGenParser
  {
    #region Public Function
    /// <summary>
    /// Return root parameters such as "GEN", "RTD"
    /// Second param is formula ex: =RTD(G34343)
    /// </summary>
    public static List<string> GetRootParams(EPluginType plugin, string formula, ELegacyPluginType legacyPlugin = ELegacyPluginType.eNone, EFsxlPluginType oldPlugin = EFsxlPluginType.eNone)
    {
      // The pattern allows an optional "@" after "=" and takes everything up to the last ")" as
      // the argument text, so nested calls stay inside group 2.
      var m = Regex.Match(formula, @"^\s*=@?\s*(\w+)\s*\((.*)\)$");
      // The formula is accepted when its function name maps to any one of the three requested
      // plugin families; an unmatched name maps to eNone in each family.
      if ((plugin != SetPluginType(m.Groups[1].Value))
        && (legacyPlugin == ELegacyPluginType.eNone || legacyPlugin != SetLegacyPluginType(m.Groups[1].Value))
        && (oldPlugin == EFsxlPluginType.eNone || oldPlugin != SetOldPluginType(m.Groups[1].Value)))
      {
        // Null, not an empty list, means the formula calls none of the requested plugins.
        return null;
      }

      // Arguments keep their surrounding quotes here; GetFunctionParams is the variant that strips
      // them.
      return SplitParameters(m.Groups[2].Value);
    }


    /// <summary>
    /// Get function params
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    public static List<string> GetFunctionParams(string formula)
    {
      // If the formula does not match, group 2 is empty and the result is a single empty argument.
      var m = Regex.Match(formula, @"^\s*=@?\s*(\w+)\s*\((.*)\)$");
      // Get inner params list
      var args = SplitParameters(m.Groups[2].Value);

      // Return by removing quote
      return args.Select(x => x.StartsWith("\"") && x.EndsWith("\"") ? x.Substring(1, x.Length - 2) : x)
        .ToList();
    }

    /// <summary>
    /// check whether parameter is number or not
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private static bool isNumber(ref string s)
    {
      // Any recognised decimal prefix counts, so the whole string need not be numeric.
      return StrUtil.RDecimal.Recognize(s) > 0;
    }

    /// <summary>
    /// compose date function
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string composeDateFn(Date value)
    {
      // Builds the formula text for an Excel DATE call; 2024-03-05 gives DATE(2024,3,5) with no
      // zero padding.
      return string.Format("DATE({0},{1},{2})", value.Year, value.Month, value.Day);
    }

    /// <summary>
    /// compose date time function
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string composeDateTimeFn(DateTime value)
    {
      // Seconds are whole numbers, so any fraction of a second in the value is dropped from the
      // TIME part.
      return string.Format("DATE({0},{1},{2})+TIME({3},{4},{5})", value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
    }

    /// <summary>
    /// try decode dt function
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private static bool tryDecodeDateTimeFn(ref string s)
    {
      // Turns a serial number read from a cell into DATE(...) or DATE(...)+TIME(...) formula text;
      // s is replaced only on success.
      StrView t = s;
      t = t.Trim();
      double validNum;

      // Parsing uses the invariant culture, so the decimal separator is always '.' regardless of
      // the user's regional settings.
      if (!Double.TryParse(t.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out validNum))
        return false;

      // Only a literal '.' in the text decides between date and date+time, so 45000 gives DATE
      // only and 45000.5 adds TIME(12,0,0).
      var dt = t.Contains('.', false);
      // FromOADate reads the value as an Excel/OLE serial day count.
      var dv = DateTime.FromOADate(validNum);

      if (dt)
        s = composeDateTimeFn(dv);
      else
      {
        var d = Date.From(dv);
        s = composeDateFn(d);
      }

      return true;
    }

    /// <summary>
    /// try resolve cell reference
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private static bool tryResolveCellReference(ref string s)
    {
      // Treats the input as a cell address; when it is not one, the input is left for
      // GetTimeParams to parse as literal text.
      var c = XLEasyCell.Parse(s);
      if (c == null) return false;
      try
      {
        string x = c.Formula as string;
        if (x != null)
        {
          // A cell holding a formula contributes that formula without its leading "=" so it can be
          // parsed inline.
          if (x.StartsWith("="))
          {
            s = x.TrimStart('=');
            return true;
          }
          // A plain numeric cell value is rewritten as DATE/TIME text, which the date and time
          // patterns below can match.
          if (tryDecodeDateTimeFn(ref x))
          {
            s = x;
            return true;
          }
        }
        return false;
      }
      catch(Exception e)
      {
        // Failures reading the cell are reported and treated as "not a reference", so parsing
        // falls back to the raw text.
        DebugUtil.ReportException(e);
        return false;
      }
    }

    /// <summary>
    /// Get time params such as H1, M1, TODAY(), NOW() + H1 => then convert to H1, M1, NOW()
    /// </summary>
    /// <returns></returns>
    public static IBaseNode GetTimeParams(string input)
    {
      // The reference is resolved first, so a cell address is replaced by its formula or date text
      // before tokenising.
      tryResolveCellReference(ref input);
      List<IBaseNode> lstMain = new List<IBaseNode>();
      List<IBaseNode> subList = new List<IBaseNode>();
      StringNode prevNode = null;
      ListNode sn = new ListNode(lstMain);
      
      var isPureValue = true;
      // Each pass consumes one token from the front of the input; a pass that consumes nothing
      // returns null, which ends the loop.
      while (input.Trim() != "")
      {
        Match m;
        var txtLeft = "";
        var externalFormula = "";
        var par = new List<string>();

        // Is Pure value
        m = Regex.Match(input, "^\\s*([0-9]+)\\s*");
        if (m.Success)
        {
          // A bare number is kept in prevNode so a lone number can be returned as a single node
          // rather than a list.
          prevNode = new StringNode(m.Groups[1].Value);
          lstMain.Add(new StringNode(m.Groups[1].Value));
          txtLeft = m.Groups[0].Value;
        }

        // Is plus minus
        m = Regex.Match(input, "^\\s*([+-])\\s*");
        if (m.Success)
        {
          // An operator makes the expression compound, so the list is returned instead of the last
          // value.
          isPureValue = false;
          lstMain.Add(new StringNode(m.Groups[1].Value));
          txtLeft = m.Groups[0].Value;
        }

        // Is now today
        m = Regex.Match(input, @"^\s*((NOW\(\)|TODAY\(\)))\s*");
        if (m.Success)
        {
          prevNode = new StringNode(m.Groups[1].Value);
          lstMain.Add(new StringNode(m.Groups[1].Value));
          txtLeft = m.Groups[0].Value;
        }

        // Is date
        m = Regex.Match(input, @"(?i)^\s*DATE\s*\((\s*[0-9]*\s*),(\s*[0-9]*\s*),(\s*[0-9]*\s*)\)\s*(?-i)");
        if (m.Success)
        {
          isPureValue = false;
          subList = new List<IBaseNode>();
          subList.Add(new StringNode("DATE"));
          subList.Add(new StringNode(m.Groups[1].Value));
          subList.Add(new StringNode(m.Groups[2].Value));
          subList.Add(new StringNode(m.Groups[3].Value));
          lstMain.Add(new ListNode(subList));
          txtLeft = m.Groups[0].Value;
        }

        // Is time
        m = Regex.Match(input,  @"(?i)^\s*TIME\s*\((\s*[0-9]*\s*),(\s*[0-9]*\s*),(\s*[0-9]*\s*)\)\s*(?-i)");
        if (m.Success)
        {
          isPureValue = false;
          subList = new List<IBaseNode>();
          subList.Add(new StringNode("TIME"));
          subList.Add(new StringNode(m.Groups[1].Value));
          subList.Add(new StringNode(m.Groups[2].Value));
          subList.Add(new StringNode(m.Groups[3].Value));
          lstMain.Add(new ListNode(subList));
          txtLeft = m.Groups[0].Value;
        }

        // Is EDATE
        m = Regex.Match(input, "(?i)^\\s*EDATE\\s*(?-i)");
        if (m.Success)
        {
          isPureValue = false;
          lstMain.Add(new StringNode("EDATE"));
          // GetFirstDelimiter returns 0 when no character follows the closing bracket, so the
          // whole rest of the input is taken as the EDATE call.
          var delmIdx = GetFirstDelimiter(input);
          var edate = input.Substring(0, delmIdx == 0 ? input.Length : delmIdx);
          ParseFunction(edate, ref externalFormula, ref par);
          // The first EDATE argument is itself a time expression and is parsed recursively; the
          // second is kept as text. Fewer than two arguments throw.
          lstMain.Add(GetTimeParams(par[0]));
          lstMain.Add(new StringNode(par[1]));
          txtLeft = edate;
        }

        // Is Rangedef
        m = Regex.Match(input, "(?i)^\\s*" + Helpers.GetEnumDescription(EExcelFunction.eRangeDef) + @"\s*(?-i)");
        if (m.Success)
        {
          isPureValue = false;
          lstMain.Add(new StringNode(Helpers.GetEnumDescription(EExcelFunction.eRangeDef).ToUpper()));

          var delmIdx = GetFirstDelimiter(input);
          var rgDef = input.Substring(0, delmIdx == 0 ? input.Length : delmIdx);
          ParseFunction(rgDef, ref externalFormula, ref par);
          for (int pIdx = 0; pIdx < par.Count(); pIdx++)
          {
            lstMain.Add(new StringNode(par[pIdx]));
          }

          txtLeft = rgDef;
        }
        // Same handling for the Flow Services range-def name; both forms produce the same node
        // layout.
        m = Regex.Match(input, "(?i)^\\s*" + Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef) + @"\s*(?-i)");
        if (m.Success)
        {
          isPureValue = false;
          lstMain.Add(new StringNode(Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef).ToUpper()));

          var delmIdx = GetFirstDelimiter(input);
          var rgDef = input.Substring(0, delmIdx == 0 ? input.Length : delmIdx);
          ParseFunction(rgDef, ref externalFormula, ref par);
          for (int pIdx = 0; pIdx < par.Count(); pIdx++)
          {
            lstMain.Add(new StringNode(par[pIdx]));
          }

          txtLeft = rgDef;
        }

        // Any unrecognised token makes the whole input invalid, which is what IsTime relies on.
        if (txtLeft.Trim() == "")
          return null;

        // Leading whitespace was part of the match, so cutting txtLeft.Length characters stays
        // aligned with the input.
        input = input.Substring(txtLeft.Length);
      }

      // If pure value => get the last add
      if (isPureValue)
      {
        // With only numbers seen, the last number wins; an empty input returns null here because
        // prevNode was never set.
        return prevNode;
      }

      // A single DATE, TIME or range-def node is returned unwrapped; everything else is returned
      // as a list.
      return (lstMain.Count == 1 && (lstMain[0].IsDate || lstMain[0].IsTime || lstMain[0].IsRangeDef)) ? lstMain[0] : new ListNode(lstMain);
    }

    /// <summary>
    /// Get string params such as "D=1, M=1" 
    /// </summary>
    /// <returns></returns>
    public static KeyValuePair<string, string> GetStringParams(string input)
    {
      // Expects a quoted key=value such as "D=1"; with no match both key and value are empty
      // strings.
      var m = Regex.Match(input.Trim(), "^\"\\s*(\\w+)\\s*=(.*)\"$");
      return new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value?.Trim());
    }

    /// <summary>
    /// Get string params such as "D1=1, M1=1" 
    /// </summary>
    /// <returns></returns>
    public static KeyValuePair<string, string> GetRefStringParams(string input)
    {
      // Same as GetStringParams but without quotes, for text read from a referenced cell such as
      // D=1.
      var m = Regex.Match(input.Trim(), @"^\s*(\w+)\s*=(.*)$");
      return new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value?.Trim());
    }

    /// <summary>
    /// Get function name
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    public static string GetFuncName(string formula)
    {
      // Unlike the other patterns, this one does not allow "@" after "=", so =@NAME(...) returns
      // an empty name.
      var m = Regex.Match(formula, @"^\s*=\s*(\w+)\s*\((.*)\)$");
      if (m.Success) return m.Groups[1].Value;
      return "";
    }

    /// <summary>
    /// Convert format to precision (number of digits)
    /// </summary>
    /// <param name="format">String format to convert</param>
    /// <returns></returns>
    public static int GetPrecisionFromFormat(string format)
    {
      // Accepts only "0" or "0." followed by zeros: "0" gives 0, "0.000" gives 3, and anything
      // else gives -1. The separator is always '.' because the invariant culture is used.
      var m = Regex.Match(format, $@"^0({System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator}([0]+))?$");
      if (m.Success)
      {
        return m.Groups[2].Value.Length;
      }
      return -1;
    }

    /// <summary>
    /// Parse root function
    /// </summary>
    /// <param name="name"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public static bool ParseRootFunction(string input, ref string name, ref string args)
    {
      // Recognize = + formula + ( + list parameters + )
      var m = Regex.Match(input.Trim(), @"\s*(\w+)\s*\((.*)\)$");
      if (m.Success)
      {
        name = m.Groups[1].Value;
        args = m.Groups[2].Value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Check range whether it`s valid or not
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsValidExcelRange(this string input)
    {
      var r = new CellAddressRange(input);
      return r.IsValid;
    }

    /// <summary>
    /// Check param is time or not
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsTime(string input)
    {
      // parse time
      return XLGenParser.GetTimeParams(input) != null;
    }
    #endregion

    #region Custom Functions
    /// <summary>
    /// Check param is string params or not
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsStringParams(string input)
    {
      return Regex.Match(input.Trim(), "^\"\\s*(\\w+)\\s*=(.*)\"$").Success;
    }

    /// <summary>
    /// Check that param is a cell reference with string params inside or not
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsRefStringParams(string input)
    {
      return Regex.Match(input.Trim(), @"^\s*(\w+)\s*=(.*)$").Success;
    }

    /// <summary>
    /// Check is pluginType or not
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static bool isName(string name1, string name2)
    {
      return string.Equals(name1, name2, StringComparison.InvariantCultureIgnoreCase);
    }
    public static bool IsPluginType(EPluginType pluginType, string formulaName)
    {
      formulaName = formulaName.Trim();
      // ICEExpression is also accepted for eFormula, matching any case.
      if ((pluginType == EPluginType.eFormula) && isName(formulaName, "ICEExpression"))
        return true;
      return isName(formulaName.Trim(), Helpers.GetEnumDescription(pluginType));
    }
    public static bool IsPluginType(ELegacyPluginType pluginType, string formulaName)
    {
      return isName(formulaName.Trim(), Helpers.GetEnumDescription(pluginType));
    }
    public static bool IsPluginType(EFsxlPluginType pluginType, string formulaName)
    {
      return isName(formulaName.Trim(), Helpers.GetEnumDescription(pluginType));
    }

    /// <summary>
    /// Set plugin type
    /// </summary>
    /// <param name="formulaName"></param>
    /// <returns></returns>
    private static EPluginType SetPluginType(string formulaName)
    {
      formulaName = formulaName.Trim();
      // This check is case-sensitive, unlike IsPluginType; the enum loop below also matches
      // exactly.
      if (string.Equals(formulaName, "ICEExpression"))
        return EPluginType.eFormula;
      // RTD is the Description of several enums, so the first matching value in declaration order
      // is returned.
      foreach (EPluginType pt in Enum.GetValues(typeof(EPluginType)))
      {
        if (formulaName.Trim() == Helpers.GetEnumDescription(pt))
        {
          return pt;
        }
      }
      return EPluginType.eNone;
    }

    private static ELegacyPluginType SetLegacyPluginType(string formulaName)
    {
      foreach (ELegacyPluginType pt in Enum.GetValues(typeof(ELegacyPluginType)))
      {
        if (formulaName.Trim() == Helpers.GetEnumDescription(pt))
        {
          return pt;
        }
      }

      return ELegacyPluginType.eNone;
    }

    private static EFsxlPluginType SetOldPluginType(string formulaName)
    {
      foreach (EFsxlPluginType pt in Enum.GetValues(typeof(EFsxlPluginType)))
      {
        if (formulaName.Trim() == Helpers.GetEnumDescription(pt))
        {
          return pt;
        }
      }

      return EFsxlPluginType.eNone;
    }
    #endregion

    #region Common
    /// <summary>
    /// Split list of parameters
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static List<string> SplitParameters(string input)
    {
      // Only commas outside brackets and quotes split arguments, so f(a,b),"x,y" gives two parts.
      List<int> position = GetDelimiter(input);
      List<string> lst = new List<string>();
      for (int i = 0; i < position.Count; i++)
      {
        int start = (i == 0) ? 0 : position[i - 1] + 1;
        int len = position[i] - start;
        string s = input.Substring(start, len);
        lst.Add(s.Trim());
      }
      // The text after the last comma is always added, so an empty input gives one empty argument.
      string last = input.Substring((position.Count > 0) ? position.Last() + 1 : 0);
      lst.Add(last.Trim());
      return lst;
    }
    #endregion Common

    #region Local Help Functions
    /// <summary>
    /// Get position of , on base of closing brackets
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static List<int> GetDelimiter(string input)
    {
      List<int> position = new List<int>();
      int opened = 0;
      int enquote = 0;
      for (int i = 0; i < input.Length; i++)
      {
        switch (input[i])
        {
          // Brackets inside quotes are still counted, so a quoted "(" shifts the depth.
          case '(':
            opened++;
            break;

          case ')':
            opened--;
            break;

          case '\"':
            // Quotes are counted rather than paired, so an even count means "outside a string"; an
            // escaped "" toggles twice.
            enquote++;
            break;

          default:
            if (opened == 0 && input[i] == ',' && (enquote % 2 == 0))
            {
              position.Add(i);
            }
            break;
        }
      }
      return position;
    }

    /// <summary>
    /// return first delimiter idx
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static int GetFirstDelimiter(string input)
    {
      int position = 0;
      int opened = 0;
      bool closed = false;
      for (int i = 0; i < input.Length; i++)
      {
        switch (input[i])
        {
          case '(':
            opened++;
            // Ending the call is only possible after a bracket has opened, so characters before
            // the first "(" are skipped.
            closed = true;
            break;

          case ')':
            opened--;
            break;

         default:
            if (closed)
            {
              if (opened == 0)
              {
                return i;
              }
            }
            break;
        }
      }
      return position;
    }

    /// <summary>
    /// Evaluate simple broughter
    /// </summary>
    /// <param name="input"></param>
    /// <param name="name"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private static bool ParseFunction(string input, ref string name, ref List<string> parameters)
    {
      // An unmatched input yields an empty name and one empty parameter; the result is always
      // true.
      var m = Regex.Match(input.Trim(), @"\s*(\w+)\s*\((.*)\)$");
      name = m.Groups[1].Value;
      parameters = SplitParameters(m.Groups[2].Value);
      return true;
    }
    #endregion Local Help Functions
  }
}
