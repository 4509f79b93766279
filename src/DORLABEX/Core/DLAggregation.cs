/*
 * Immutable value that pairs an aggregation ID and a count with a name, which defaults to the ID's
 * enum name.
 */
namespace DORLABEX.Core;
public struct DLAggregation {
  public DLAggregation(EDLAggregationID id, int count) : this(id, id.ToString(), count) {}
  public DLAggregation(EDLAggregationID id, string name, int count) {
    ID = id; Name = name; Count = count;
  }
  public EDLAggregationID ID { get; private set; }
  public string Name { get; private set; }
  public int Count { get; private set; }
}
