/*
 * Exposes three groups of RecordField: overlapped, unique and sourced fields.
 */
namespace DalleZo.Avalanche.RecordSuite
{
  public interface AdditionalFieldsRecordFacet
  {
    RecordField[] GetOverlappedFields();

    RecordField[] GetUniqueFields();

    RecordField[] GetSourcedFields();
  }
}
