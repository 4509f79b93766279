/*
 * Defines a field that is derived from other fields of a Record, along with set operations on
 * groups of fields. The calculator names its output field and the set of inputs it reads.
 */
namespace DalleZo.Avalanche.RecordSuite
{
  public interface IRecordFieldCalculator
  {
    RecordField CalculatedField
    {
      get;
    }

    IRecordFieldSet InputFields
    {
      get;
    }

    object Calculate(Record rec);
	}

  public interface IRecordFieldSet
  {
    int Count { get;}

    bool Contains(RecordField fld);

    bool ContainsAny(RecordField[] flds);

    bool ContainsAll(RecordField[] flds);

    bool IsEqualTo(IRecordFieldSet other);

    /// <summary>
    /// Union, Difference and Intersection each return a set instead of changing this one.
    /// </summary>
    IRecordFieldSet Union(IRecordFieldSet other);

    IRecordFieldSet Difference(IRecordFieldSet other);

    IRecordFieldSet Intersection(IRecordFieldSet other);

    RecordField this[int index] { get; }

    RecordField[] AsArray { get; }
  }
}
