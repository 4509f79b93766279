/*
 * Holds either a plain time-series field or a range field with children, never both; the other
 * member is null, and SaveField tests field first to tell them apart.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter.liberator.objects
{
  class Fields
  {
    public readonly TimeSeriesField field;
    public readonly SpecialTimeSeriesField rangeField;

    public Fields(TimeSeriesField field)
    {
      this.field = field;
      this.rangeField = null;
    }

    public Fields(SpecialTimeSeriesField rangeField)
    {
      this.field = null;
      this.rangeField = rangeField;
    }
  }
}
