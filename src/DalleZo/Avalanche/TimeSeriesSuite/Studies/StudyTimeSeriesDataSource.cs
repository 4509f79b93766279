// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
  /// <summary>
  /// Input source for a study: it gives field and function pairs for an iterator, validates its
  /// inputs, names the iterator's app domain, and says whether a field is a relevant input.
  /// </summary>
  public interface StudyTimeSeriesDataSource  {
    FieldAndFunctionPair[] GetFieldAndFunctionPairs(TimeSeriesIterator iterator);
    bool AreInputsValid();
    System.AppDomain GetIteratorAppDomain();
    bool IsRelevantInputField(TimeSeriesField field);
  }
}
