/*
 * Lookups keyed by a field name: one checks whether the name is an additional field, and the
 * others map that name to a record field and to a time-and-sales facet.
 */
using DalleZo.Avalanche.RecordSuite;

// ReSharper disable CheckNamespace

namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper restore CheckNamespace
  public interface AdditionalTimeAndSalesProvider {
    bool IsAdditionalField(string fieldName);
    RecordField GetAdditionalRecordFieldFor(string fieldName);
    TimeAndSalesFacet GetAdditionalFacetFor(string fieldName);
  }
}
