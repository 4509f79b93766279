/*
 * Holds the tooltip content for a season average series: a display name plus the month-year labels
 * of the expired and active contracts in the strip. The content is fixed at construction and does
 * not depend on time; the override properties report that none is set. ToDataPointInfoArray turns
 * it into rows, and the combining operations throw NotImplementedException.
 */
using System;
using System.Collections;
using System.Drawing;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
  public class SeasonAverageExtendedTimeSeriesInfoAtTime : ExtendedTimeSeriesInfoAtTime
  {
    public SeasonAverageExtendedTimeSeriesInfoAtTime(string name, string[] expiredSymbolsMYs, string[] activeSymbolsMYs)
    {
      myName = name;
      myExpiredSymbolsMYs = expiredSymbolsMYs;
      myActiveSymbolsMYs = activeSymbolsMYs;
    }

    #region ExtendedTimeSeriesInfoAtTime Members

    public bool HasTimeToTakeValuesFromOverride
    {
      get
      {
        return false;
      }
    }

    public DateTime TimeToTakeValuesFromOverride
    {
      get
      {
        return DateTime.MinValue;
      }
    }

    public ExtendedTimeSeriesInfoAtTime AddSufix(string s)
    {
      throw new NotImplementedException();
    }

    public ExtendedTimeSeriesInfoAtTime AddPrefix(string s)
    {
      throw new NotImplementedException();
    }

    public ExtendedTimeSeriesInfoAtTime Apply(char oper, ExtendedTimeSeriesInfoAtTime other)
    {
      throw new NotImplementedException();
    }
    #endregion

    #region ExtendedTimeSeriesInfo Members

    public DataPointInfo[] ToDataPointInfoArray(string val, System.Drawing.Color color)
    {
      ArrayList a = new ArrayList();
      a.Add(new DataPointInfo(myName, val, color));
      if(myExpiredSymbolsMYs.Length!=0)
      {
        // Fewer than seven expired labels are listed one by one, each followed by a space; seven
        // or more collapse to "first Thru last", so labels A through H give "A Thru H".
        if(myExpiredSymbolsMYs.Length<7)
        {
          string s="";
          for(int k=0;k<myExpiredSymbolsMYs.Length;k++)
          {
            s+= myExpiredSymbolsMYs[k]+" ";
          }
          a.Add(new DataPointInfo("Expired:", s, color));
        }
        else
        {
          string s = myExpiredSymbolsMYs[0] + " Thru " +myExpiredSymbolsMYs[myExpiredSymbolsMYs.Length-1];
          a.Add(new DataPointInfo("Expired:", s, color));
        }
      }
      // Active labels are always listed individually, however many there are.
      if(myActiveSymbolsMYs.Length!=0)
      {
        string s="";
        for(int k=0;k<myActiveSymbolsMYs.Length;k++)
        {
          s+= myActiveSymbolsMYs[k]+" ";
        }
        a.Add(new DataPointInfo("Active:", s, color));
      }
      // The final row counts both lists: 3 expired and 2 active give "5 Symbol Strip" with an
      // empty value.
      a.Add(new DataPointInfo((myExpiredSymbolsMYs.Length+myActiveSymbolsMYs.Length).ToString()+" Symbol Strip", "", color));
      return (DataPointInfo[])a.ToArray(typeof(DataPointInfo));
    }

    public DataPointInfo[] ToDataPointInfoArray(TimeSeriesField fld, string val, System.Drawing.Color color, bool withHeader)
    {
      // The field and the header flag are ignored; the output matches the two-argument overload.
      return ToDataPointInfoArray(val, color);
    }

    public readonly string myName;
    public readonly string[] myExpiredSymbolsMYs, myActiveSymbolsMYs;
    #endregion

  }
}
