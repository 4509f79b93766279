/*
 * Names the four bar prices a field can read: open, high, low, close.
 */
namespace DORLABEX.Recognition.TimeSeries
{
    public enum FieldType
    {
        Open,
        High,
        Low,
        Close
    }
}
